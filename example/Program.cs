/*
 * Plays the game without a player: it registers the scenes, resets the saved game, loads level 1
 * and then advances the host one frame of 1/60 s at a time. Before each frame, Keys applies the
 * scripted input. After each frame, the loop logs level loads, each popup the first time it shows,
 * reaching the flag and a hero/HUD report. It also taps Agree on the mission popup. The loop stops
 * early only once the level-complete popup shows with its level label filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts a new game at LevelNew1 and plays it with scripted keys (run right, jump, fire) until the
/// level-complete popup shows or 60 s of game time pass, printing what happens.
/// Exit code 0 when the popup showed, 1 otherwise.
/// </summary>
public static class Program
{
    const float Step = 1f / 60f;

    public static int Main()
    {
        Scenes.Register();
        HomeManager.ResetAllGame();
        Application.LoadLevel(Const.SCENE_LEVEL + 1);

        string level = "";
        // HashSet.Add returns false for a popup already logged, so each popup instance is printed
        // only once even while it stays up.
        var shown = new HashSet<BaseUIManager>();
        bool flagReached = false;
        // missionShownAt of -1 means no Agree tap is pending.
        float missionShownAt = -1, nextReport = 0, t = 0;
        LevelComplete complete = null;

        for (int frame = 0; t < 60f; frame++) {
            Keys(t);
            Host.Frame(Step);
            t += Step;

            if (Application.loadedLevelName != level) {
                level = Application.loadedLevelName;
                Console.WriteLine($"[{t,5:0.00}s] level loaded: {level}");
            }
            foreach (BaseUIManager popup in Scenes.All<BaseUIManager>()) {
                if (popup.IsShowed && shown.Add(popup)) {
                    Console.WriteLine($"[{t,5:0.00}s] popup shown: {popup.GetType().Name} {Labels(popup)}");
                    if (popup is MissionManager) missionShownAt = t;
                }
            }
            // The player taps Agree on the mission popup once it is up, as NGUI would call it.
            MissionManager mission = Scenes.Find<MissionManager>();
            // Waits more than 1 s after the popup was logged: shown at 2.00 s, the tap comes on
            // the first frame past 3.00 s. Resetting missionShownAt keeps it to one tap.
            if (mission != null && mission.IsShowed && missionShownAt >= 0 && t - missionShownAt > 1f) {
                Console.WriteLine($"[{t,5:0.00}s] tap Agree on the mission popup");
                mission.OnAgreeClick();
                missionShownAt = -1;
            }

            Player hero = Scenes.Player;
            WinFlag flag = Scenes.Find<WinFlag>();
            // The flag counts as reached when its Collider2D has been turned off; flagReached
            // latches so this prints once.
            if (!flagReached && flag != null && !flag.GetComponent<Collider2D>().enabled) {
                flagReached = true;
                Console.WriteLine($"[{t,5:0.00}s] hero reached the flag at {Position(hero)}");
            }
            if (t >= nextReport) {
                // Stepping by a fixed 0.5 s keeps reports on a 0.5 s grid rather than drifting
                // with frame times.
                nextReport += 0.5f;
                HudManager hud = Scenes.Hud;
                if (hero != null && hud != null)
                    Console.WriteLine($"[{t,5:0.00}s] hero {Position(hero)} {hero.State,-9} HUD: {hud.score.text} | coins {hud.coin.text} | lives {hud.life.text}");
            }

            complete = Scenes.Find<LevelComplete>();
            // Its labels are filled once the stars have come in, after the show tween.
            if (complete != null && complete.IsShowed && !string.IsNullOrEmpty(complete.level.text)) break;
        }

        if (complete != null && complete.IsShowed) {
            // Earned stars are the star objects left active.
            int stars = complete.stars.Count(s => s.gameObject.activeSelf);
            Console.WriteLine($"[{t,5:0.00}s] Level complete popup shown: {complete.level.text}, {stars} star(s), "
                + $"\"{complete.coinReward.text}\", \"{complete.scoreLabel.text}\"");
            Console.WriteLine($"saved: level {PrefManager.GetCurrentLevel()}, lives {PrefManager.CurrentLife()}, coins {PrefManager.CurrentCoin()}, score {PrefManager.CurrentScore()}");
            return 0;
        }
        Console.WriteLine($"[{t,5:0.00}s] no level complete popup within 60 s");
        return 1;
    }

    /// <summary>Hold Right from 0.5 s; Space at 0.8 s and 1.85 s; A at 1.2 s.</summary>
    static void Keys(float t)
    {
        // Nothing releases RightArrow, so it stays held from 0.5 s to the end.
        At(t, 0.5f, () => { Say(t, "hold RightArrow"); Host.Press(KeyCode.RightArrow); });
        Tap(t, 0.8f, KeyCode.Space);
        Tap(t, 1.2f, KeyCode.A);
        Tap(t, 1.85f, KeyCode.Space);
    }

    static void Tap(float t, float at, KeyCode key)
    {
        At(t, at, () => { Say(t, "press " + key); Host.Press(key); });
        // Releasing one Step after the press holds the key for exactly one frame.
        At(t, at + Step, () => Host.Release(key));
    }

    static void At(float t, float at, Action action)
    {
        // Fires in the frame whose window [t, t + Step) holds the moment, so the windows of
        // consecutive frames meet and each scripted moment is hit in one frame.
        if (t <= at && at < t + Step) action();
    }

    static void Say(float t, string what)
    {
        Console.WriteLine($"[{t,5:0.00}s] {what}");
    }

    static string Position(Player hero)
    {
        Vector3 p = hero.transform.position;
        return $"({p.x:0.00}, {p.y:0.00})";
    }

    static string Labels(Component popup)
    {
        var texts = new List<string>();
        Collect(popup.transform, texts);
        // Gives "" when no label has text, otherwise each text in quotes, separated by spaces.
        return texts.Count == 0 ? "" : "\"" + string.Join("\" \"", texts) + "\"";
    }

    static void Collect(Transform t, List<string> texts)
    {
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(label.text)) texts.Add(label.text);
        // Depth first: a parent's text comes before its children's.
        foreach (Transform child in t) Collect(child, texts);
    }
}
