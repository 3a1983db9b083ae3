using UnityEngine;
using Xunit;

// The tests share the engine stand-in's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a level as the example does, with fresh saved prefs, and types commands into it.
/// </summary>
public static class Play
{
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
}
