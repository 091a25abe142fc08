/*
 * Runs the home menu. Start sets the music and sound toggles from the saved mute flags, starts
 * analytics, loads the game config, and calls Show with a callback that starts the main music. A
 * new game first resets saved progress and then loads the level scene; Continue loads the saved
 * level without resetting anything. Each level scene's name is Const.SCENE_LEVEL followed by the
 * level number. The social buttons mostly report analytics events, and the plus and minus buttons
 * change a level counter shown in a label.
 */
using Facebook.MiniJSON;
using UnityEngine;

public class HomeManager : BaseUIManager
{
    public UIToggle toggleMusic;
    public UIToggle toggleSound;
    public UILabel startLevel;

    private int levelToPlay = 1;

    void Start()
    {
        // Each toggle starts active exactly when its mute flag is set, so an active toggle means
        // muted rather than playing.
        toggleMusic.startsActive = SoundManager.IsMusicMute;
        toggleSound.startsActive = SoundManager.IsSoundMute;
        GoogleAnalyticManager.Instance.Init();
        GameContext.Instance.LoadConfig();
        
        Show(() =>
        {
            SoundManager.Instance.playMusic(Const.MUSIC_MAIN);
        });
        
    }

    public void OnNewGameClick()
    {
        ResetAllGame();
        
        // ResetAllGame has just saved level 1, so this always loads the scene named
        // Const.SCENE_LEVEL followed by "1".
        Application.LoadLevel(Const.SCENE_LEVEL + PrefManager.GetCurrentLevel());
    }


    /// <summary>
    /// Static so it can be called without a HomeManager instance. It restores progress to 6 lives,
    /// 0 coins, 0 score and level 1.
    /// </summary>
    public static void ResetAllGame()
    {
        PrefManager.SaveCurrentLife(6);
        PrefManager.SaveCurrentCoin(0);
        PrefManager.SaveCurrentScore(0);
        PrefManager.SaveCurrentLevel(1);
        PrefManager.StartingState(true);
    }
    public void OnContinueClick()
    {
        // Progress is not reset here, so the player resumes at whichever level was last saved.
        Application.LoadLevel(Const.SCENE_LEVEL + PrefManager.GetCurrentLevel());
        GoogleAnalyticManager.Instance.ReportEvent("HomeContinue", "ContinueHomeClick");
    }

    void LoadGameScence()
    {
        Application.LoadLevel(Const.SCENE_LEVEL + PrefManager.GetCurrentLevel());
    }

    public void OnRateClick()
    {
        Application.OpenURL("market://details?id=com.example.platformgame");
        GoogleAnalyticManager.Instance.ReportEvent("HomeRate", "RateHomeClick");
    }

    public void OnShareClick()
    {
        // The callback reacts only to Success; any other state shows nothing. The click event
        // below is reported right away, before the outcome is known.
        BPFacebook.Instance.PostScreenShot("King of platform game (Old School game with new experience) Download for FREE https://play.google.com/store/apps/details?id=com.example.platformgame", (FacebookAction action, TaskState state, string message) =>
        {
            if (state == TaskState.Success)
            {
                Utils.ShowPopup("Successfully. Thank you for sharing!");
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "ShareFBHomeSuccess");
            }
        });
        GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "ShareFBHomeClick");
    }

    public void OnFacebookClick()
    {
        // Returning here keeps an already logged-in player from registering another login
        // callback.
        if (FB.IsLoggedIn)
        {
            Utils.ShowPopup("You already login facebook");
            return;
        }

        // The callback is registered before the login coroutine starts so the result is not
        // missed. It only handles Login actions, and the state goes into the event name, for
        // example "Login: Success".
        BPFacebook.Instance.RegisterLoginEvent((FacebookAction action, TaskState state, string message) =>
        {
            if (action == FacebookAction.Login)
            {
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "Login: " + state);
                if (state == TaskState.Success)
                {
                    Utils.ShowPopup("You login facebook success");
                }
                else
                {
                    Utils.ShowPopup("You login facebook fail. Please try again later");
                }
            }
        });

        StartCoroutine(BPFacebook.Instance.Login());

        GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "ClickLoginAtHome");
    }

    public void OnGooglePlusClick()
    {
        GoogleAnalyticManager.Instance.ReportEvent(EventCategory.GooglePlus, "G+ClickAtHome");
    }

    public void OnTweeterClick()
    {
        GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Tweeter, "TweeterClickAtHome");
    }

    public void OnToogleSoundClick()
    {
        SoundManager.ToggleSound();
    }

    public void OnToogleMusicClick()
    {
        SoundManager.ToggleMusic();
    }

    private void Update()
    {
       // Unity raises Escape for the Android back button too, so either one opens the quit prompt.
       if(Input.GetKeyDown(KeyCode.Escape))
       {
           Utils.ShowQuit();
       }
    }

    /// <summary>
    /// Writes the level counter into the label, and both plus and minus call it after each change.
    /// </summary>
    public void UpdateLevel()
    {
        startLevel.text = levelToPlay.ToString();
    }

    public void OnAddMore()
    {
        // No upper bound: starting from 1, two taps show 3.
        levelToPlay++;
        UpdateLevel();
    }

    /// <summary>
    /// The shown level stops at 1.
    /// </summary>
    public void OnSub()
    {
        if (levelToPlay > 1) levelToPlay--;
        UpdateLevel();
    }
}
