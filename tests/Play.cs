using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state (time, saved prefs, the scene) is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes as the program does: a fresh start, frames, taps and clicks.
/// </summary>
static class Play
{
    /// <summary>
    /// A fresh start of the program at the scene; with firstLaunch false, the defaults are saved
    /// already and these values over them.
    /// </summary>
    public static void Load(string scene, bool firstLaunch = false, params (string key, int value)[] saved)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        if (!firstLaunch) PrefsController.LoadPreset();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Loads the game with the tutorial done, presses start and runs until Playing.
    /// </summary>
    public static void StartRun(params (string key, int value)[] saved)
    {
        Load("Game", false, saved);
        PlayerPrefs.SetInt(PrefsController.TUTORIAL_KEY, 1);
        Engine.Frame();
        Scenes.Click("GameManager", "StartGameBtn");
        Engine.Run(2.35f);
        Assert.Equal(GameManager.State.Playing, Gm.state);
    }

    public static bool RunUntil(Func<bool> done, float maxSeconds = 15)
    {
        for (int frame = 0; frame < maxSeconds / Engine.FrameStep; frame++)
        {
            if (done()) return true;
            Engine.Frame();
        }
        return done();
    }

    /// <summary>
    /// Runs as a player who jumps each gap where the ground ends just ahead of the runner.
    /// </summary>
    public static bool RunJumpingGaps(Func<bool> done, float maxSeconds)
    {
        return RunUntil(() =>
        {
            Vector3 ahead = Player.transform.position + Vector3.forward * 0.3f;
            if (ahead.y < 0.6f && !Physics.Raycast(ahead, Vector3.down, out RaycastHit hit, 1, 1 << Scenes.GroundLayer)) Engine.Tap(540, 960);
            return done();
        }, maxSeconds);
    }

    public static void Tap(float x = 540, float y = 960)
    {
        Engine.Tap(x, y);
        Engine.Frame();
    }

    /// <summary>
    /// What the action writes to the log.
    /// </summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static GameManager Gm
    {
        get { return Find("GameManager").GetComponent<GameManager>(); }
    }

    public static PlayerController Player
    {
        get { return Find("Player").GetComponent<PlayerController>(); }
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }
}
