/*
 * Round-trips saved player data through a restart and checks how the game treats stored values
 * that were changed outside its own code. The first test saves cars and stats through
 * PlayerInformation and reads them back. The second overwrites the stored Money and OwnCars keys
 * with plain PlayerPrefs strings. The third changes an obscured in-memory number and expects the
 * match to be left.
 */
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J26 Saved data: money, cars and stats round-trip through the encrypted store; what the code does with a value edited by hand.
public class SavedDataTests : MenuTest
{
    [Fact]
    public void CarsAndStatsReadBackAfterARestart()
    {
        StartMenu();
        PlayerInformation.BuyCar(2);
        PlayerInformation.ChooseCar(2, CarColor.Blue);
        PlayerInformation.AddSurviveQuantity(3);
        PlayerInformation.AddTotalKillsQuantity(4);
        PlayerInformation.SetTheBestSurviveScore(5);
        // The raw prefs value must not hold the plain ownership flags, which shows the cars are
        // stored encoded.
        Assert.DoesNotContain("101", PlayerPrefs.GetString("OwnCars"));

        Restart();
        // Ownership is one flag per car: car 0 is owned from the start, and BuyCar(2) sets index
        // 2, which gives 1010.
        Assert.StartsWith("1010", PlayerInformation.ownCars);
        Assert.Equal(2, PlayerInformation.usingCarIndex);
        Assert.Equal(CarColor.Blue, PlayerInformation.usingCarColor);
        // One survive count raises both the total and the weekly tally, which is why 3 appears
        // twice.
        Assert.Equal(new[] { 3, 3, 4, 5 }, new[] { PlayerInformation.surviveQuantity, PlayerInformation.weekSurviveQuantity,
            PlayerInformation.totalKillsQuantity, PlayerInformation.theBestSurviveScore });
    }

    [Fact]
    public void MoneyAndCarsEditedByHandAreLost()
    {
        StartMenu();
        PlayerInformation.Money = 500;
        PlayerInformation.BuyCar(1);
        // These plain writes replace the encoded values the game saved just before.
        PlayerPrefs.SetString("Money", "99999999999");
        PlayerPrefs.SetString("OwnCars", "1111111111111111111111111111111111111111");

        Restart();
        Assert.Equal(0, PlayerInformation.Money);
        // The edited values are not accepted: money reads 0, and the cars fall back to the 40-flag
        // default with only car 0 owned.
        Assert.Equal("1000000000000000000000000000000000000000", PlayerInformation.ownCars);
        Any<CarsStoreMenu>().OpenMenu();
        Engine.RunFrames(1);
        // Wrapping the screen text in newlines lets a line that is exactly 0 match even when it is
        // the first or last line.
        Assert.Contains("\n0\n", "\n" + Screen() + "\n");
    }

    [Fact]
    public void ANumberChangedInMemoryIsCaughtAndThePlayerLeavesTheRoom()
    {
        StartMenu();
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
        HumanProperty property = System.Array.Find(Object.FindObjectsOfType<Human>(), h => h.isMine).GetComponent<HumanProperty>();
        Wait(2);
        object maxHp = property.maxHp;
        // ObscuredInt is a struct, so the field is changed on a boxed copy and then unboxed back
        // into maxHp. Only the private fakeValue changes, while the encoded value stays as it was.
        typeof(ObscuredInt).GetField("fakeValue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(maxHp, 999);
        property.maxHp = (ObscuredInt)maxHp;
        Wait(10);
        // Within ten seconds the mismatch has been noticed and the player is back in the main
        // menu.
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
