/*
 * Base for the game tests. The constructor starts the program, tests drive it with text commands
 * through Do, and helpers read state back by object name from EngineHost.AllObjects. Dispose tears
 * the host down. A test can call Start again to reopen the program on the same DataPath, so
 * whatever was saved there carries over. The engine host is used as shared static state, which is
 * why the assembly attribute below runs tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program as examples/Play does, on a fresh data folder, and drives it with
/// the same commands.
/// </summary>
public abstract class Game : IDisposable
{
    /// <summary>
    /// A new folder name for each instance, so no test sees files saved by another.
    /// </summary>
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();

    protected Game()
    {
        Start();
    }

    /// <summary>Starts (or restarts) the program on the same data folder.</summary>
    protected void Start(bool touch = false, bool online = true)
    {
        Scenes.Touch = touch;
        // WeaponIndex is static, so it is reset on every start to keep an earlier test's choice
        // from carrying in.
        TPSShooter.SaveLoad.WeaponIndex = -1;
        EngineHost.LogSink = Log.Add;
        Scenes.Start(DataPath, 1);
        EngineHost.SetOnline(online);
        EngineHost.LoadScene("Home");
    }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands) Program.Command(c);
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static bool Active(string name)
    {
        foreach (GameObject g in EngineHost.AllObjects())
        {
            if (g.name == name && g.activeInHierarchy) return true;
        }
        return false;
    }

    protected static T Ui<T>(string name) where T : Component
    {
        foreach (GameObject g in EngineHost.AllObjects())
        {
            // Returns the first object with that name that has the component, skipping same-named
            // objects without it.
            if (g.name == name && g.GetComponent<T>() != null) return g.GetComponent<T>();
        }
        return null;
    }

    protected static string TextOf(string name)
    {
        foreach (GameObject g in EngineHost.AllObjects())
        {
            if (g.name == name && g.GetComponent<UnityEngine.UI.Text>() != null) return g.GetComponent<UnityEngine.UI.Text>().text;
        }
        return null;
    }

    public void Dispose()
    {
        EngineHost.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }
}
