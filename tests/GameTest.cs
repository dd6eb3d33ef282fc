// Starts each test as the host does: fresh saved data, the stand-ins reset, the web API running, a placeholder scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// One folder per process, so test runs in parallel processes never share a saved-data file.
    /// </summary>
    static readonly string prefsDir = Path.Combine(Path.GetTempPath(), "carsbattle-tests-" + Environment.ProcessId);
    static string url;

    // Exceptions a test expects the game to log (by message part).
    protected string[] expectedErrors = new string[0];

    protected GameTest()
    {
        // The folder must exist before the variable points the game at it, and File.Delete throws
        // if the folder is missing.
        Directory.CreateDirectory(prefsDir);
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", prefsDir);
        // Deleting the file gives every test empty saved data.
        File.Delete(Path.Combine(prefsDir, "PlayerPrefs.json"));
        // A fixed seed keeps random outcomes the same from run to run.
        UnityEngine.Random.pinnedSeed = 1;
        Engine.Reset();
        ResetGameStatics();
        PhotonServer.Reset();
        // The web API starts only once per process and its address is kept; later tests just reset
        // it.
        if (url == null) url = WebApiServer.Start();
        WebApiServer.Reset();
        // This is written after Start, so url is set, and after the file was deleted, so it
        // outlasts the wipe.
        ObscuredPrefs.SetString("SIs", "127.0.0.1|5055|" + url);
        PlaceholderScenes.Install();
    }

    // A new start of the game: its static fields as a fresh process has them (lists copied, so they stay as they were).
    static readonly Dictionary<FieldInfo, object> initialStatics = typeof(GameMainMenu).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));

    /// <summary>
    /// Lists are returned as fresh copies so a test that adds to a static list leaves the stored
    /// start value unchanged. Arrays and other values are returned as they are. The list's type
    /// needs a parameterless constructor.
    /// </summary>
    static object Copy(object value)
    {
        IList list = value as IList;
        if (list == null || value is Array) return value;
        IList copy = (IList)Activator.CreateInstance(value.GetType());
        foreach (object item in list) copy.Add(item);
        return copy;
    }

    protected static void ResetGameStatics()
    {
        // The stored value is copied again on every reset, so the first test's changes never reach
        // the second.
        foreach (KeyValuePair<FieldInfo, object> f in initialStatics) f.Key.SetValue(null, Copy(f.Value));
    }

    protected static void Load(string scene) { SceneManager.LoadScene(scene); Engine.RunFrames(1); }

    protected static void Wait(float seconds) { Engine.RunSeconds(seconds); }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    // The text of every active label, as the host's `show` prints it.
    protected static string Screen()
    {
        return string.Join("\n", UnityEngine.Object.FindObjectsOfType<UILabel>()
            .Where(l => l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text)).Select(l => l.text));
    }

    public void Dispose()
    {
        // Logged exceptions whose message contains any expected part are ignored. Any other
        // exception fails the test with its full text.
        Exception[] unexpected = Engine.exceptions.Where(e => !expectedErrors.Any(m => e.Message.Contains(m))).ToArray();
        Assert.True(unexpected.Length == 0, string.Join("\n", unexpected.Select(e => e.ToString())));
    }
}
