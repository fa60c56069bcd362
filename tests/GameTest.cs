using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as play/ does, in a fresh data folder, and fails the test if the game logged an
/// error or an exception.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "wordgame-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();
    readonly List<string> errors = new List<string>();

    protected GameTest()
    {
        Application.logMessageReceived += OnLog;
        Start();
    }

    void OnLog(string message, string stackTrace, LogType type)
    {
        log.Add(message);
        if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
    }

    protected void Start()
    {
        Host.Start(dir);
        Host.Wait(1);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Directory.Delete(dir, true);
        Assert.Empty(errors);
    }

    protected static GameObject Find(string name) => Host.Find(name);

    protected static void Tap(string name) => Assert.True(Host.Tap(name), "no active object " + name);

    protected static void Type(string word)
    {
        foreach (var c in word) Tap("Bullet " + c);
    }

    protected SaveData Saved()
    {
        var data = new SaveData();
        data.LoadJson(File.ReadAllText(Path.Combine(dir, G.savepath)));
        return data;
    }

    protected static string TextOf(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>
    /// The first level of the stage of that type, unlocked with a key by taps.
    /// </summary>
    protected static int Unlock(SaveData.ELevel type)
    {
        int i = SaveData.instance.levels.FindIndex(l => l.etype == type);
        Tap("Level " + (i + 1));
        Host.Wait(1);
        return i;
    }

    /// <summary>
    /// Opens the stage's first puzzle level by taps.
    /// </summary>
    protected static void OpenPuzzle()
    {
        Tap("Level " + (Unlock(SaveData.ELevel.Puzzle) + 1));
        Host.Wait(2);
    }

    protected static void LoadPuzzle(string letters)
    {
        Puzzle.instance.Load(G.savedPuzzles.First(p => p.letters == letters));
        Host.Wait(0.5f);
    }
}
