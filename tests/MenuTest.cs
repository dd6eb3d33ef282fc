// What the menu job tests share: the menu up and connected, a restart after quitting, the objects of a closed menu,
// and what the game printed.
using System;
using System.IO;
using UnityEngine;

public abstract class MenuTest : GameTest, IDisposable
{
    /// <summary>
    /// The game's Debug.Log and OpenURL lines are caught here. The real console is kept so it can
    /// be put back.
    /// </summary>
    readonly StringWriter printed = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected MenuTest() { Console.SetOut(printed); }

    // The menu of a new launch, after its ID, version and Photon steps.
    protected static void StartMenu()
    {
        Load("MainMenu");
        // 10 s lets the launch steps finish before the test goes on.
        Wait(10);
    }

    // The player quits (saved data written) and starts the game again: a new process, the same saved data.
    protected static void Restart()
    {
        // Saved first, so the prefs outlive the reset that follows.
        PlayerPrefs.Save();
        Engine.Reset();
        ResetGameStatics();
        StartMenu();
    }

    // The scene's object of that type, shown or hidden (a closed menu).
    protected static T Any<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T), true); }

    // Debug.Log and OpenURL lines so far.
    protected string Printed { get { return printed.ToString(); } }

    /// <summary>
    /// MenuTest lists IDisposable again, so this method, not the base one, answers the interface's
    /// Dispose. It puts the console back, then runs the base exception check.
    /// </summary>
    public new void Dispose()
    {
        Console.SetOut(console);
        base.Dispose();
    }
}
