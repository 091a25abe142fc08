using System.Linq;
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

    /// <summary>The popup of that type while it is shown, else null.</summary>
    protected static T Shown<T>() where T : BaseUIManager
    {
        T popup = Scenes.Find<T>();
        return popup != null && popup.IsShowed ? popup : null;
    }

    /// <summary>The sound manager's sources: 0 plays the music, 1 the effects.</summary>
    protected static AudioSource Source(int i)
    {
        return SoundManager.Instance.GetComponents<AudioSource>()[i];
    }

    /// <summary>
    /// A new game's progress at the given level with the coins and score carried from earlier
    /// levels, then that level loaded as the game loads it.
    /// </summary>
    protected static Player StartLevel(int level = 1, int coins = 0, int score = 0)
    {
        HomeManager.ResetAllGame();
        PrefManager.SaveCurrentLevel(level);
        PrefManager.SaveCurrentCoin(coins);
        PrefManager.SaveCurrentScore(score);
        Scenes.Open(Const.SCENE_LEVEL + level);
        return Scenes.Player;
    }

    /// <summary>The hero put on each of the first n level coins in turn.</summary>
    protected static void TouchCoins(int n)
    {
        foreach (CoinSwing coin in Scenes.All<CoinSwing>().Take(n)) {
            Scenes.Player.transform.position = coin.transform.position;
            Host.Frame();
        }
    }

    /// <summary>A pooled power-up (a star of starTime) spawned on the hero, who takes it in a frame.</summary>
    protected static void Take(string bonus, float starTime = 10)
    {
        PoolUtil.Spawn<Bonus>(bonus, Scenes.Player.transform.position).starTime = starTime;
        Host.Frame();
    }
}
