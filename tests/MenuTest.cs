// What the menu job tests share: a fresh game process (PlayerInformation's statics as at launch), the menu up and
// connected, a restart after quitting, and what the game printed.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public abstract class MenuTest : GameTest, IDisposable
{
    readonly StringWriter printed = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected MenuTest()
    {
        Launch();
        Console.SetOut(printed);
    }

    // The menu of a new launch, after its ID, version and Photon steps.
    protected static void StartMenu()
    {
        Load("MainMenu");
        Wait(10);
    }

    // The player quits (saved data written) and starts the game again.
    protected static void Restart()
    {
        PlayerPrefs.Save();
        Engine.Reset();
        Launch();
        StartMenu();
    }

    // The scene's object of that type, shown or hidden (a closed menu).
    protected static T Any<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T), true); }

    // Debug.Log and OpenURL lines so far.
    protected string Printed { get { return printed.ToString(); } }

    // A new process: the saved-data class's statics back to their launch values.
    static void Launch()
    {
        Type t = typeof(PlayerInformation);
        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        Set("playerNetworkID", string.Empty);
        Set("ownCars", "1000000000000000000000000000000000000000");
        Set("nextFreeGiftNeedSecond", 10800);
        Set("isFirstEnterMainMenu", true);
    }

    static void Set(string field, object value)
    {
        typeof(PlayerInformation).GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    public new void Dispose()
    {
        Console.SetOut(console);
        base.Dispose();
    }
}
