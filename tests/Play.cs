using System;
using UnityEngine;
using Xunit;

// The tests share the engine stand-in's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a level as the example does, with fresh saved prefs, and types commands into it.
/// </summary>
public static class Play
{
    // Level 1: sword taken, bagger done, the player standing back (about 11 m) when the enemy shows.
    public static readonly string[] PastBagger = { "start", "pick", "wait 1", "move 0 1", "wait 2", "move 0 0", "wait 3.5" };
    // Level 1: sword in hand, about 1.7 m before the enemy, which fires.
    public static readonly string[] ToEnemy = { "start", "pick", "wait 1", "move 0 1", "wait 6.8", "move 0 0" };
    public static readonly string[] Win1 = { "start", "pick", "wait 1", "move 0 1", "wait 6.8", "move 0 0", "action", "action", "wait 10" };
    public static readonly string[] Win2 = { "start", "move 0 1", "wait 2", "move 0 0", "wait 13" };

    public static GamePlayScene Level(int level)
    {
        PlayerPrefs.DeleteAll();
        HudController.CheckRemoveAds = false;
        GamePlayScene.Execute("level " + level);
        return GamePlayScene.Current;
    }

    public static string Do(params string[] commands)
    {
        string status = null;
        foreach (string command in commands)
            status = GamePlayScene.Execute(command);
        return status;
    }

    public static void Until(Func<bool> done, float seconds = 20)
    {
        for (float t = 0; t < seconds && !done(); t += GamePlayScene.FrameTime)
            Do("wait 0.05");
        Assert.True(done());
    }

    public static int Count(string clone)
    {
        int count = 0;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.name == clone + "(Clone)")
                count++;
        return count;
    }
}
