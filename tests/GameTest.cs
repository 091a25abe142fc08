using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world (scene, prefs, time, stand-ins) with the host's resources,
/// prefabs and scenes registered, as a fresh player process would.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        Scenes.Register();
    }

    protected static void Run(float seconds, float frame = 1f / 60f)
    {
        for (float t = 0; t < seconds; t += frame) Host.Frame(frame);
    }

    /// <summary>A new game's progress at the given level, then that level loaded as the game loads it.</summary>
    protected static Player StartLevel(int level = 1)
    {
        HomeManager.ResetAllGame();
        PrefManager.SaveCurrentLevel(level);
        Scenes.Open(Const.SCENE_LEVEL + level);
        return Scenes.Player;
    }
}
