/*
 * Drives the car store through the same touch input the game reads. Swipe feeds a one-finger drag
 * over several frames, and Finger builds single touches for multi-finger sequences. Each test
 * opens the store from the main menu and checks the car names and button labels that Screen()
 * returns, the money, and the saved car choice after a Restart.
 */
using UnityEngine;
using Xunit;

// J8 Car store: CarsStoreMenu, CarInfo, CarChangeColor, LDrag (swiped through the engine's touches).
public class CarStoreTests : MenuTest
{
    /// <summary>
    /// Sends Began, a midpoint Moved, the end Moved and Ended, one frame each, so the drag is seen
    /// moving before it is released; the two-second wait lets the cars settle on their new place. A
    /// right-to-left swipe, 600 to 200, goes forward one car.
    /// </summary>
    static void Swipe(float fromX, float toX)
    {
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(fromX, 300), phase = TouchPhase.Began });
        Engine.RunFrames(1);
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2((fromX + toX) / 2, 300), phase = TouchPhase.Moved });
        Engine.RunFrames(1);
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(toX, 300), phase = TouchPhase.Moved });
        Engine.RunFrames(1);
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(toX, 300), phase = TouchPhase.Ended });
        Wait(2);
    }

    static Touch Finger(int id, float x, TouchPhase phase) { return new Touch { fingerId = id, position = new Vector2(x, 300), phase = phase }; }

    [Fact]
    public void ASecondFingerLiftedMidSwipeLeavesTheCarsFollowingTheFirst()
    {
        StartMenu();
        Any<CarsStoreMenu>().OpenMenu();
        Transform cars = (Transform)Blanks.Get(Find<LDrag>(), "movementTarget");
        // Finger 0 drags from 600 to 500, then finger 1 touches and lifts while finger 0 holds
        // still, then finger 0 moves to 200; the cars must end where finger 0 took them, not where
        // finger 1's end would leave them.
        foreach (Touch[] touches in new[] {
            new[] { Finger(0, 600, TouchPhase.Began) }, new[] { Finger(0, 500, TouchPhase.Moved) },
            new[] { Finger(0, 500, TouchPhase.Stationary), Finger(1, 100, TouchPhase.Began) },
            new[] { Finger(0, 500, TouchPhase.Stationary), Finger(1, 100, TouchPhase.Ended) }, new[] { Finger(0, 200, TouchPhase.Moved) } })
        {
            Input.SetTouches(touches);
            Engine.RunFrames(1);
        }
        Wait(1);
        Assert.InRange(cars.localPosition.x, -4.5f, -3.5f);   // held where the first finger took them
    }

    [Fact]
    public void SwipeBuyRecolourAndChooseAreSaved()
    {
        StartMenu();
        // 600 is enough for the second car: 100 is left after buying it, so it costs 500.
        PlayerInformation.Money = 600;
        CarsStoreMenu store = Any<CarsStoreMenu>();
        store.OpenMenu();
        Engine.RunFrames(1);
        Assert.Contains("Car2", Screen());
        Assert.Contains("Choose", Screen());

        Swipe(600, 200);
        Assert.Contains("Car18", Screen());
        Assert.Contains("Buy", Screen());
        store.BuyCarByMoney();
        Engine.RunFrames(1);
        Assert.Equal(100, PlayerInformation.Money);
        Assert.Contains("Choose", Screen());
        // carInfos[1] is the car one swipe reaches; two colour changes must leave it red, which is
        // read back after the restart.
        CarChangeColor colours = store.carInfos[1].GetComponent<CarChangeColor>();
        colours.ChangeColor();
        colours.ChangeColor();
        store.ChooseCar();

        // Restart reloads the game from saved data, so the asserts below read what the store
        // wrote: ownCars holds '1' at an owned car's index.
        Restart();
        Assert.Equal('1', PlayerInformation.ownCars[1]);
        Assert.Equal(1, PlayerPrefs.GetInt("UsingCarIndex"));
        Assert.Equal(CarColor.Red, (CarColor)PlayerPrefs.GetInt("UsingCarColor"));
        Any<CarsStoreMenu>().OpenMenu();
        Engine.RunFrames(1);
        Assert.Contains("Car18", Screen());
    }

    [Fact]
    public void NotEnoughMoneyBuysNothing()
    {
        StartMenu();
        // 999 does not cover the third car, Car24, reached after two swipes: buying must leave the
        // money, the '0' in ownCars and the Buy label as they were.
        PlayerInformation.Money = 999;
        CarsStoreMenu store = Any<CarsStoreMenu>();
        store.OpenMenu();
        Swipe(600, 200);
        Swipe(600, 200);
        Assert.Contains("Car24", Screen());
        store.BuyCarByMoney();
        Engine.RunFrames(1);
        Assert.Equal(999, PlayerInformation.Money);
        Assert.Equal('0', PlayerInformation.ownCars[2]);
        Assert.Contains("Buy", Screen());
    }

    [Fact]
    public void SwipeStopsAtTheLastCarAndGoesBack()
    {
        StartMenu();
        CarsStoreMenu store = Any<CarsStoreMenu>();
        store.OpenMenu();
        // Three forward swipes would pass the third car, but the store stops on Car24, the last
        // one; one backward swipe returns to Car18.
        for (int i = 0; i < 3; i++) Swipe(600, 200);
        Assert.Contains("Car24", Screen());
        Swipe(200, 600);
        Assert.Contains("Car18", Screen());
    }
}
