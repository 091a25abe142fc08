using System;
using UnityEngine;

/// <summary>
/// Opens the game's popups. Each popup is the resource named after its class (the scene's own one
/// when it has it); a button answer reaches the caller once the popup has hidden.
/// </summary>
public class Utils {
    /// <summary>
    /// First wait before the rate prompt, then the wait between prompts, in days.
    /// </summary>
    const float RATE_FIRST_WAIT_DAYS = 2f;
    const float RATE_INTERVAL_DAYS = 1f;

    public static void RegisterTweenFinishListener(UITweener tween, Action callback) {
        tween.onFinished += callback;
    }

    public static void ShowPopup(string content, Action<ButtonName> onButtonClick = null) {
        PopupManager popup = BPUtils.FindOrLoadResource<PopupManager>("PopupManager");
        popup.RegisterTweenForButtonFinish(onButtonClick);
        popup.ShowPopup(content);
    }

    public static void ShowGameOver() {
        BPUtils.FindOrLoadResource<GameOver>("GameOver").Show(null);
    }

    public static void ShowLevelComplete(int rank, int coins, int score, int lifeByCoin, int lifeByScore) {
        BPUtils.FindOrLoadResource<LevelComplete>("LevelComplete").ShowStars(rank, coins, score, lifeByCoin, lifeByScore);
    }

    public static void ShowPause() {
        BPUtils.FindOrLoadResource<PauseManager>("PauseManager").Show(null);
    }

    /// <summary>
    /// Yes quits the game; No only closes the popup.
    /// </summary>
    public static void ShowQuit() {
        QuitManager quit = BPUtils.FindOrLoadResource<QuitManager>("QuitManager");
        quit.RegisterTweenForButtonFinish((ButtonName button) => {
            if (button == ButtonName.Yes) {
                Application.Quit();
            }
        });
        quit.Show(null);
    }

    /// <summary>
    /// onClose runs when the prompt has closed, whatever was answered, or at once when no prompt
    /// is due (RateManager then only hides itself).
    /// </summary>
    public static void ShowRate(Action onClose) {
        RateManager rate = BPUtils.FindOrLoadResource<RateManager>("RateManager");
        rate.ConfigRate(RATE_FIRST_WAIT_DAYS, RATE_INTERVAL_DAYS, Const.PACKAGE_NAME, null);
        rate.RegisterTweenForButtonFinish((ButtonName button) => {
            if (onClose != null) {
                onClose();
            }
        });
        rate.Show(null);
        if (!rate.IsShowed && onClose != null) {
            onClose();
        }
    }

    public static void ShowSaveme(Action<ButtonName> onButtonClick) {
        SaveManager saveme = BPUtils.FindOrLoadResource<SaveManager>("SaveManager");
        saveme.RegisterTweenForButtonFinish(onButtonClick);
        saveme.Show(null);
    }

    public static void ReloadCurrentScence() {
        Application.LoadLevel(Const.SCENE_LEVEL + PrefManager.GetCurrentLevel());
    }
}
