/*
 * Base for the game tests. Before each test it resets the host, captures its output in log and
 * clears the pause flag. After each test it fails the test if the host recorded errors. Start
 * registers scenes for a mode, connects pads and loads a scene.
 */
using System.IO;
using NUnit.Framework;
using UnityEngine;

// Each test starts the game afresh from the example's scene builders, as the start does.
public abstract class GameTest
{
    protected StringWriter log;

    [SetUp]
    public void Begin()
    {
        Host.Reset();
        Host.Out = log = new StringWriter();
        PauseMenu.paused = false;
    }

    [TearDown]
    public void End()
    {
        Assert.That(Host.Errors, Is.Empty, "the game threw");
    }

    protected static void Start(string scene, GameType mode = GameType.SINGLEPLAYER, int pads = 0)
    {
        Scenes.Register(mode);
        for (int i = 0; i < pads; i++) Host.ConnectPad();
        Host.Load(scene);
    }

    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

    protected static void Press(KeyCode key)
    {
        // The key is held for exactly one step, then released.
        Host.Key(key, true);
        Host.Step();
        Host.Key(key, false);
    }
}
