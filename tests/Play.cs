/*
 * Runs the game from tests in simulated time. Start clears saved prefs unless told to keep them,
 * sends the engine's screen and log output to in-memory writers, seeds Random and starts the game.
 * Do hands a text command to the game, Run and RunUntil advance it by fixed engine frames, and Saw
 * checks the recorded screen lines.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's game and runs its frames without waiting.</summary>
static class Play
{
    static StringWriter screen, log;
    static Tumbleweed_Roll tapped;

    public static string Log => log.ToString();

    public static void Start(bool keepPrefs = false, int seed = 1)
    {
        if (!keepPrefs) File.Delete(PlayerPrefs.FileName);
        Engine.Screen = screen = new StringWriter();
        Engine.Log = log = new StringWriter();
        UnityEngine.Random.InitState(seed);
        Game.Start();
        Run(0.1f);
    }

    public static void Do(string command) => Game.Apply(command);

    public static void Run(float seconds)
    {
        // Only whole fixed steps are run, so the time covered can pass seconds by part of one
        // step.
        for (var t = 0f; t < seconds; t += Engine.FixedStep) Engine.Frame(Engine.FixedStep);
    }

    public static void RunUntil(Func<bool> done, float limit = 60)
    {
        for (var t = 0f; !done(); t += Engine.FixedStep)
        {
            // Fails the test after limit seconds of game time, so a wait whose condition never
            // comes true still ends.
            Assert.True(t < limit, "timed out");
            Engine.Frame(Engine.FixedStep);
        }
    }

    /// <summary>
    /// Matches whole lines only, among everything written since Start or ClearScreen.
    /// </summary>
    public static bool Saw(string line) => screen.ToString().Split(Environment.NewLine).Contains(line);

    public static void ClearScreen() => screen.GetStringBuilder().Clear();

    public static Tumbleweed_Roll Tumbleweed() => GameObject.Find("Tumbleweed(Clone)")?.GetComponent<Tumbleweed_Roll>();

    /// <summary>Taps once the next untapped roll's tumbleweed is inside the -9..9 window.</summary>
    public static void TapInWindow()
    {
        RunUntil(() => Tumbleweed() is Tumbleweed_Roll t && t != tapped && t.getX() < 0);
        tapped = Tumbleweed();
        Do("tap");
    }

    public static void RunUntilShown(string name) => RunUntil(() => GameObject.Find(name) != null);
}
