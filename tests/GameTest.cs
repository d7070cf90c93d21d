using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a fresh engine with its own prefs file, and plays it by input.</summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.GetTempFileName(), service = Path.GetTempFileName();
    protected StringWriter output;

    protected GameTest() => Launch();

    /// <summary>A (re)start: Loader, then the Game scene; seed runs on the fresh engine before anything loads.</summary>
    protected void Launch(Action seed = null, float seconds = 3)
    {
        Scenes.Register();
        Engine.Reset(prefs, service);
        Engine.Out = output = new StringWriter();
        Engine.Log = TextWriter.Null;
        seed?.Invoke();
        SceneManager.LoadScene("Loader");
        Wait(seconds);
    }

    public void Dispose()
    {
        File.Delete(prefs);
        File.Delete(service);
        Assert.Empty(Engine.Errors);
    }

    protected static GameManager Game => GameManager.Instance;
    protected static UIController UI => UIController.Instance;
    protected static void Wait(float seconds) => Engine.Run(seconds);
    protected static void Press(string button) { Engine.Press(button); Engine.Frame(); }
    protected static void Back() { Engine.Back(); Engine.Frame(); }
    protected static void Tap(bool right) { Engine.Tap(right); Engine.Frame(); }
    protected static bool Shown(string name) => Engine.Find(name).activeInHierarchy;
    protected static string TextOf(string name) => Engine.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    protected static string SpriteOf(string name) => Engine.Find(name).GetComponent<SpriteRenderer>().sprite.name;
    protected static string Heard(string sound) => "sound: " + sound;
    protected int TimesHeard(string sound) => TimesSaid(Heard(sound));
    protected int TimesSaid(string line) => output.ToString().Split('\n').Count(l => l == line);

    /// <summary>Press Play and wait until the queue is loaded.</summary>
    protected static void Play()
    {
        Press("Play");
        Wait(2);
    }

    /// <summary>Taps the side that lets the front of the queue through rightly (or wrongly), then waits out JumpInterval.</summary>
    protected static void TapFront(bool rightly = true)
    {
        Tap(QueueController.Instance.Characters.Peek().IsMonster != rightly);
        Wait(.2f);
    }

    /// <summary>Loses the round by a wrong tap and waits the 1.5 s until the countdown offer or game over.</summary>
    protected static void Lose()
    {
        TapFront(false);
        Wait(.4f);
    }
}
