using UnityEngine;
using Xunit;

// J26 Saved data: money, cars and stats round-trip through the encrypted store.
public class SavedDataTests : GameTest
{
    [Fact]
    public void MoneySavedThroughTheEncryptedStoreReadsBack()
    {
        Load("MainMenu");
        PlayerInformation.Money = 1234;
        PlayerPrefs.Save();
        Engine.Reset();
        Load("MainMenu");
        Assert.Equal(1234, PlayerInformation.Money);
    }
}
