/*
 * Drives the home screen, the rate prompt, the generic popups, cross ads, the fade and a bare test
 * hero through the scene host. Assertions read prefs, audio sources, analytics events, opened
 * pages and quit counts. Each class inherits the fresh world GameTest builds in its constructor.
 * Most tests open a scene, advance frames with Host.Frame or Run, call a handler and read state
 * back. Popups tween in and out, so tests let about a second pass between showing a popup,
 * clicking it and checking the answer.
 */
using System;
using System.Linq;
using System.Threading;
using Analytics;
using UnityEngine;
using Xunit;

namespace HomeAndPopup
{
    /// <summary>
    /// The home screen quits on the signature check in the frame its Start runs; after it the
    /// tests call the buttons' handlers, or call them before that frame when a level must load.
    /// </summary>
    public class HomeTests : GameTest
    {
        /// <summary>
        /// With frame true, one one-second frame runs the home screen's Start, including its check
        /// that quits. Callers that must load a level pass false and call a handler before that
        /// frame.
        /// </summary>
        static HomeManager Home(bool frame = true)
        {
            Scenes.Open(Const.SCENE_HOME);
            HomeManager home = Scenes.Find<HomeManager>();
            if (frame) Host.Frame(1f);
            return home;
        }

        /// <summary>
        /// The actions of the tracked analytics events in one category, in tracking order, so tests
        /// can check both which events fired and their sequence.
        /// </summary>
        static string[] Events(string category)
        {
            return AnalyticsTracker.Events.Where(e => e.Category == category).Select(e => e.Action).ToArray();
        }

        /// <summary>
        /// The text of the generic popup while one is shown, else null, so a test can tell "no
        /// popup" apart from a message.
        /// </summary>
        static string Popup()
        {
            PopupManager popup = Shown<PopupManager>();
            return popup == null ? null : popup.content.text;
        }

        [Fact]
        public void OpensShowsAndInvitesThenTheSignatureCheckQuits()
        {
            // A stored mute_music of 1 makes the music toggle start active and the music source
            // play muted. The sound toggle, with nothing stored, starts inactive.
            PlayerPrefs.SetInt("mute_music", 1);
            HomeManager home = Home();
            Assert.True(home.toggleMusic.startsActive);
            Assert.False(home.toggleSound.startsActive);
            Assert.NotNull(AnalyticsTracker.TrackingId);
            // The auto invite ran once on opening: with no internet it records one attempt and one
            // error event.
            Assert.Equal(1, PrefManager.GetInt(PrefKey.AutoInviteCount, 0));
            Assert.Equal(new[] { "Network error: no internet connection" }, Events("InviteFriend"));
            Assert.True(home.IsShowed && home.transparent.activeSelf);
            Assert.Equal("music_main", Source(0).clip.name);
            Assert.True(Source(0).isPlaying && Source(0).mute);
            // A QuitCount above zero shows the signature check quit in that same frame.
            Assert.True(Host.QuitCount > 0);
        }

        [Fact]
        public void AutoInviteRunsWhileTheCountIsAtMostFiveAndOnceADay()
        {
            // Each tuple is (stored invite count, days since the last invite, whether an invite
            // runs). Count 5 a day and a half ago invites and ends at 6. Count 6 is over the limit
            // even nine days on. Count 0 half a day ago is inside the one-day wait, so the count
            // stays.
            foreach (var (count, daysAgo, invites) in new[] { (5, 1.5, true), (6, 9.0, false), (0, 0.5, false) }) {
                // Rebuilds the empty world for each case, as the constructor does, so one case's
                // prefs and scene do not carry into the next.
                Host.Reset();
                Scenes.Register();
                PrefManager.SetInt(PrefKey.AutoInviteCount, count);
                PrefManager.SetDate(PrefKey.LastAutoInviteFacebook, DateTime.UtcNow.AddDays(-daysAgo));
                Home();
                Assert.Equal(invites ? count + 1 : count, PrefManager.GetInt(PrefKey.AutoInviteCount, 0));
            }
        }

        [Fact]
        public void NewGameSavesAFreshRunAndLoadsLevelOne()
        {
            PrefManager.SaveCurrentLife(2);
            PrefManager.SaveCurrentCoin(30);
            PrefManager.SaveCurrentScore(900);
            PrefManager.SaveCurrentLevel(4);
            // The handler runs before Start's frame, so the level load happens before the home
            // screen can quit.
            Home(false).OnNewGameClick();
            Host.Frame();
            // A new game keeps nothing of what was saved: six lives, zero coins and score, level
            // one.
            Assert.Equal(new[] { 6, 0, 0, 1 }, new[] { PrefManager.CurrentLife(), PrefManager.CurrentCoin(), PrefManager.CurrentScore(), PrefManager.GetCurrentLevel() });
            Assert.Equal("LevelNew1", Application.loadedLevelName);
        }

        [Fact]
        public void ContinueLoadsTheSavedLevelAndReports()
        {
            PrefManager.SaveCurrentLevel(3);
            Home(false).OnContinueClick();
            Host.Frame();
            Assert.Equal("LevelNew3", Application.loadedLevelName);
            Assert.Equal(new[] { "ContinueHomeClick" }, Events("HomeContinue"));
        }

        [Fact]
        public void RateOpensTheStorePage()
        {
            Home().OnRateClick();
            Assert.Equal(new[] { "market://details?id=com.example.platformgame" }, Host.OpenedUrls);
        }

        [Fact]
        public void SharePostsAScreenshotAndAlwaysReportsTheClick()
        {
            HomeManager home = Home();
            // With the default outcome the share posts nothing and shows no popup, yet the click
            // is still tracked.
            home.OnShareClick();
            Assert.Empty(FB.Posts);
            Assert.Null(Popup());
            FB.Outcome = FBOutcome.Success;
            home.OnShareClick();
            Assert.StartsWith("King of platform game", FB.Posts.Single());
            Assert.Equal("Successfully. Thank you for sharing!", Popup());
            // The second click tracks its success before its click, so the list reads click,
            // success, click.
            Assert.Equal(new[] { "ShareFBHomeClick", "ShareFBHomeSuccess", "ShareFBHomeClick" }, Events("Facebook"));
        }

        [Fact]
        public void FacebookLogsInOnceAndTellsTheOutcome()
        {
            HomeManager home = Home();
            home.OnFacebookClick();
            Assert.Equal("You login facebook fail. Please try again later", Popup());
            FB.Outcome = FBOutcome.Success;
            home.OnFacebookClick();
            Assert.Equal("You login facebook success", Popup());
            home.OnFacebookClick();
            Assert.Equal("You already login facebook", Popup());
            // Each attempt tracks its outcome before its click. The third click, already logged
            // in, only shows the popup and tracks nothing, so three clicks leave two click events.
            Assert.Equal(new[] { "Login: Error", "ClickLoginAtHome", "Login: Success", "ClickLoginAtHome" }, Events("Facebook"));
        }

        [Fact]
        public void GooglePlusAndTwitterReport()
        {
            HomeManager home = Home();
            // Each of these handlers tracks one event in its own category.
            home.OnGooglePlusClick();
            home.OnTweeterClick();
            Assert.Equal(new[] { "G+ClickAtHome" }, Events("GooglePlus"));
            Assert.Equal(new[] { "TweeterClickAtHome" }, Events("Tweeter"));
        }

        [Fact]
        public void TogglesFlipTheMuteFlagsAndMutedSoundIsNotPlayed()
        {
            HomeManager home = Home();
            home.OnToogleMusicClick();
            Assert.True(SoundManager.IsMusicMute && Source(0).mute);
            home.OnToogleMusicClick();
            Assert.False(SoundManager.IsMusicMute || Source(0).mute);
            // Effects play on source 1, so a muted sound toggle shows as that source not playing
            // after playSfx.
            home.OnToogleSoundClick();
            SoundManager.Instance.playSfx("jump_small");
            Assert.True(SoundManager.IsSoundMute && !Source(1).isPlaying);
            home.OnToogleSoundClick();
            SoundManager.Instance.playSfx("jump_small");
            Assert.True(!SoundManager.IsSoundMute && Source(1).isPlaying);
        }

        [Fact]
        public void EscapeAsksToQuit()
        {
            Scenes.Open(Const.SCENE_HOME);
            // Escape is pressed before the first frame, without the Home helper, so that single
            // one-second frame sees the key down and shows the quit popup.
            Host.Press(KeyCode.Escape);
            Host.Frame(1f);
            Assert.True(Scenes.Find<QuitManager>().IsShowed);
        }

        [Fact]
        public void LevelPickerCountsUpAndDownToOne()
        {
            // The picker starts at 1: two adds give 3, and three subs stop at 1 rather than going
            // below it.
            HomeManager home = Home();
            home.OnAddMore();
            home.OnAddMore();
            Assert.Equal("3", home.startLevel.text);
            home.OnSub();
            home.OnSub();
            home.OnSub();
            Assert.Equal("1", home.startLevel.text);
        }
    }

    public class RatePromptTests : GameTest
    {
        /// <summary>
        /// Counts calls of the prompt's closing callback. xUnit makes a new instance for each test,
        /// so it starts at 0.
        /// </summary>
        int closed;

        RateManager Prompt()
        {
            // Find yields null when no prompt was created, which is how tests see a refusal.
            Utils.ShowRate(() => closed++);
            return Scenes.Find<RateManager>();
        }

        static void Ago(PrefKey key, double days)
        {
            PrefManager.SetDate(key, DateTime.UtcNow.AddDays(-days));
        }

        /// <summary>
        /// Shows the prompt and waits a second so it finishes showing. It then clicks and waits
        /// another second so the prompt hides and the callback runs.
        /// </summary>
        void Answer(Action<RateManager> click)
        {
            RateManager rate = Prompt();
            Assert.True(rate.IsShowed);
            Run(1);
            click(rate);
            Run(1);
        }

        [Fact]
        public void PromptsAfterTheFirstWaitThenOncePerIntervalUntilRatedOrRefused()
        {
            StartLevel();
            // With no dates stored the prompt does not show. The backdated first checks then
            // bracket a first wait of about two days: 1.9 days is too early, while 2.1 days is
            // enough.
            Assert.Null(Prompt());
            Ago(PrefKey.RateFirstCheck, 1.9);
            Assert.Null(Prompt());
            Ago(PrefKey.RateFirstCheck, 2.1);
            Answer(rate => rate.OnRemindLaterClick());
            // Remind later records the showing, so an immediate retry is refused; 1.1 days later
            // passes the interval.
            Assert.Null(Prompt());
            Ago(PrefKey.RateLastShow, 1.1);
            Answer(rate => rate.OnRateClick());
            Assert.Equal("market://details?id=com.example.platformer", Host.OpenedUrls.Single());
            Ago(PrefKey.RateLastShow, 9);
            // Once rated, even nine days since the last showing is not enough; clearing
            // RateClicked lets it show again.
            Assert.Null(Prompt());
            PrefManager.SetInt(PrefKey.RateClicked, 0);
            Ago(PrefKey.RateLastShow, 9);
            Answer(rate => rate.OnNoClick());
            Ago(PrefKey.RateLastShow, 9);
            // No stops it for good. Each of the eight Prompt calls here invokes the callback once,
            // shown or not, so closed reaches 8.
            Assert.Null(Prompt());
            Assert.Equal(8, closed);
        }

        [Fact]
        public void FractionalDaysAreKept()
        {
            StartLevel();
            // Sets a first wait of 2.7 days and an interval of 1.5 days, so whole-day rounding
            // would fail. For the first check, 2.5 < 2.7 is refused and 2.8 allowed. Once a last
            // showing exists, 1.2 < 1.5 is refused and 1.6 allowed.
            RateManager rate = BPUtils.FindOrLoadResource<RateManager>("RateManager").ConfigRate(2.7f, 1.5f, Const.PACKAGE_NAME, null);
            Ago(PrefKey.RateFirstCheck, 2.5);
            Assert.False(rate.IsCanShow);
            Ago(PrefKey.RateFirstCheck, 2.8);
            Assert.True(rate.IsCanShow);
            Ago(PrefKey.RateLastShow, 1.2);
            Assert.False(rate.IsCanShow);
            Ago(PrefKey.RateLastShow, 1.6);
            Assert.True(rate.IsCanShow);
        }

        [Fact]
        public void ResetPrefrenceKeepsRateAndMuteSettings()
        {
            // A fixed UTC date, so the read-back can be compared exactly.
            DateTime first = new DateTime(2020, 1, 2, 0, 0, 0, DateTimeKind.Utc);
            PrefManager.SetDate(PrefKey.RateFirstCheck, first);
            PrefManager.SetDate(PrefKey.RateLastShow, first.AddDays(3));
            PrefManager.SetInt(PrefKey.RateClicked, 1);
            PrefManager.SetInt(PrefKey.RateNeverShow, 1);
            PrefManager.SetInt(PrefKey.RateFistLaunch, 0);
            PrefManager.SetInt(PrefKey.AutoInviteCount, 3);
            PrefManager.SaveCurrentLevel(4);
            SoundManager.ToggleMusic();
            SoundManager.ToggleSound();
            RateManager.ResetPrefrence();
            Assert.Equal(first, PrefManager.GetDate(PrefKey.RateFirstCheck));
            Assert.Equal(first.AddDays(3), PrefManager.GetDate(PrefKey.RateLastShow));
            // The rate flags stay 1, 1 and 0; RateFistLaunch is read with a default of 1, so 0
            // means it was kept. The invite count returns to 0 and the level to 1.
            Assert.Equal(new[] { 1, 1, 0, 0, 1 }, new[] { PrefManager.GetInt(PrefKey.RateClicked, 0), PrefManager.GetInt(PrefKey.RateNeverShow, 0),
                PrefManager.GetInt(PrefKey.RateFistLaunch, 1), PrefManager.GetInt(PrefKey.AutoInviteCount, 0), PrefManager.GetCurrentLevel() });
            Assert.True(SoundManager.IsMusicMute && SoundManager.IsSoundMute);
        }
    }

    public class PopupTests : GameTest
    {
        [Fact]
        public void PopupTweensInAnswersAfterItsHideThenGoesOrIsKept()
        {
            // Nullable, so an answer not yet given is told apart from any button.
            ButtonName? answer = null;
            Utils.ShowPopup("Hello", b => answer = b);
            PopupManager popup = Scenes.Find<PopupManager>();
            Run(0.2f);
            // Two tenths of a second in, every tween is part way and the transparent backdrop is
            // still off.
            Assert.True(popup.tweens.All(t => t.tweenFactor > 0 && t.tweenFactor < 1) && !popup.transparent.activeSelf);
            Run(1);
            Assert.True(popup.tweens.All(t => t.tweenFactor == 1) && popup.transparent.activeSelf);
            Assert.Equal("Hello", popup.content.text);
            // The answer arrives only after the hide tween ends, not at the click.
            popup.OnNoClick();
            Run(0.2f);
            Assert.Null(answer);
            Run(1);
            Assert.Equal(ButtonName.No, answer);
            // Unity's equality makes a destroyed object compare equal to null, so this checks that
            // the popup was destroyed.
            Assert.True(popup == null);

            Utils.ShowSaveme(b => answer = b);
            SaveManager save = Scenes.Find<SaveManager>();
            // With destroy-on-hide off, the object is only deactivated, as the last assertion
            // checks.
            save.detroyOnHide = false;
            Run(1);
            Assert.StartsWith("By Invite at least 3 friends", save.content.text);
            save.OnYesClick();
            Run(1);
            Assert.Equal(ButtonName.Yes, answer);
            Assert.True(save != null && !save.gameObject.activeSelf && !save.IsShowed);
        }

        [Fact]
        public void QuitPopupYesQuitsNoCloses()
        {
            // A level scene is loaded, so the home screen's quitting check never runs and
            // QuitCount starts at 0.
            StartLevel();
            Utils.ShowQuit();
            Run(1);
            Scenes.Find<QuitManager>().OnNoClick();
            Run(1);
            // No destroys the popup without quitting; Yes quits exactly once.
            Assert.Null(Scenes.Find<QuitManager>());
            Assert.Equal(0, Host.QuitCount);
            Utils.ShowQuit();
            Run(1);
            Scenes.Find<QuitManager>().OnYesClick();
            Run(1);
            Assert.Equal(1, Host.QuitCount);
        }

        [Fact]
        public void MissionPopupTakesTouchesToTheNguiLayerWhileShown()
        {
            StartLevel();
            Run(1);
            MissionManager mission = Scenes.Find<MissionManager>();
            tk2dUICamera camera = Scenes.Find<tk2dUICamera>();
            Assert.True(mission.IsShowed);
            Assert.Equal("5", mission.coinReward.text);
            // Taken before the click. While the mission shows, the touch camera's filter is the
            // NGUI layer's bit alone; after Agree it is all bits again.
            int whileShown = camera.FilteredMask;
            mission.OnAgreeClick();
            Run(1);
            Assert.True(mission == null);
            Assert.Equal(~0, (int)camera.FilteredMask);
            Assert.Equal(1 << LayerMask.NameToLayer("NGUI"), whileShown);
        }
    }

    public class CrossAdsTests : GameTest
    {
        static void Until(Func<bool> done)
        {
            // Polls up to 200 times, sleeping 10 ms and running a frame each time, which gives
            // asynchronous loading about two seconds of wall time. It stops early when done and
            // does not fail on timeout, leaving that to the assertions.
            for (int i = 0; i < 200 && !done(); i++) {
                Thread.Sleep(10);
                Host.Frame();
            }
        }

        // CrossAdsTest.Start reaches GameContext.Instance, whose signature check quits on the
        // stand-in device (no frame runs after it), so this runs the chain Start goes on to.
        [Fact]
        public void CrossAdsLoadTheShippedConfigRotateAndOpenTheirPages()
        {
            CrossAdsManager ads = BPUtils.FindOrLoadResource<CrossAdsManager>("CrossAdsManager");
            GameConfig config = null;
            // The loader is a coroutine, so it runs on the ads object and advances only as Until
            // runs frames.
            ads.StartCoroutine(GameConfigLoader.LoadConfig(c => config = c));
            Until(() => config != null);
            ads.ShowCrossAds(config.crossAdConfig, true, true);
            Until(() => ads.floatAdsBg.activeSelf);
            Texture icon = ads.adsIcon.mainTexture;
            // The first icon comes from the StreamingAssets file that the shipped config names.
            Assert.EndsWith("/StreamingAssets/cross_ad_icon.png", icon.name);
            Assert.True(ads.adsScroolView.activeSelf && ads.background.activeSelf);
            // Five seconds of play, then waiting for a different texture, show that the ads
            // rotate.
            Run(5);
            Until(() => ads.adsIcon.mainTexture != icon);
            Assert.NotSame(icon, ads.adsIcon.mainTexture);
            // A grid item click and the floating ad click each open one page.
            ads.crossAdsGrid.GetComponentInChildren<CrossAdsItem>().OnClick();
            ads.OnClickFloatAds();
            Assert.Equal(new[] { "https://www.example.com/", "https://www.example.com/" }, Host.OpenedUrls);
        }
    }

    public class FadeTests : GameTest
    {
        [Fact]
        public void FadeInClearsOverTwoSecondsThenGoes()
        {
            FadeEffect.FadeIn();
            Host.Frame(1f);
            // After one of two seconds the overlay alpha is halfway, 0.5. At two seconds it is 0
            // and the effect object is gone, so the fade is linear.
            Assert.Equal(0.5f, GUI.color.a);
            Assert.NotNull(Scenes.Find<FadeEffect>());
            Host.Frame(1f);
            Assert.Equal(0f, GUI.color.a);
            Assert.Null(Scenes.Find<FadeEffect>());
        }
    }

    public class TesterHeroTests : GameTest
    {
        [Fact]
        public void ArrowsRunAndJumpWithAnimatorStates()
        {
            // Ground 40 wide and 1 high, centred at y -0.5, has its top at 0, so the 1x1 hero
            // centred at 0.5 rests on it.
            GameObject ground = new GameObject("Ground");
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
            GameObject hero = new GameObject("Hero");
            hero.transform.position = new Vector3(0, 0.5f, 0);
            hero.AddComponent<BoxCollider2D>().size = Vector2.one;
            hero.AddComponent<CharacterController2D>();
            Animator animator = hero.AddComponent<Animator>();
            hero.AddComponent<NonPhysicsPlayerTester>();
            // The first tenth of a second lets the hero settle into Idle.
            Run(0.1f);
            Assert.Equal(Animator.StringToHash("Idle"), animator.playedState);
            Host.Press(KeyCode.RightArrow);
            Run(0.5f);
            Assert.Equal(Animator.StringToHash("Run"), animator.playedState);
            Assert.True(hero.transform.position.x > 1f);
            // Two frames after Up is pressed, the Jump state has played and the hero has risen
            // above its resting height of 0.5.
            Host.Press(KeyCode.UpArrow);
            Host.Frame();
            Host.Frame();
            Assert.Equal(Animator.StringToHash("Jump"), animator.playedState);
            Assert.True(hero.transform.position.y > 0.6f);
        }
    }
}
