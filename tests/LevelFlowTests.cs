/*
 * Plays the level scenes end to end. Covered are movement by keys and HUD touch handlers, camera
 * following, fire balls, power-ups, death and the save-me and invite flow, winning, the
 * level-complete and pause popups, and the HUD's replay. LevelTest adds helpers on top of
 * GameTest: Saved reads stored progress, Tap holds a key for one frame, Die brings up the save-me
 * popup and WinAt brings up the level-complete popup. Tests start a level, act, advance time with
 * Run and check prefs, labels, the loaded scene name and the sound sources. Many checks bracket a
 * delay, such as a win landing between 0.4 and 0.7 seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LevelFlow;

/// <summary>Level scenes driven as the host would: keys, touch handlers, triggers, popup answers.</summary>
public abstract class LevelTest : GameTest
{
    /// <summary>
    /// The order is level, lives, coins, score, matching the arrays tests compare against, such as
    /// {1, 6, 0, 0} after a reset.
    /// </summary>
    protected static int[] Saved => new[] { PrefManager.GetCurrentLevel(), PrefManager.CurrentLife(), PrefManager.CurrentCoin(), PrefManager.CurrentScore() };

    /// <summary>
    /// The key is down for exactly one frame and released after it, so a handler that acts on a
    /// press sees it once.
    /// </summary>
    protected static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Frame();
        Host.Release(key);
    }

    /// <summary>The last life lost by a hit: the save-me popup is up.</summary>
    protected static SaveManager Die()
    {
        // One life left makes this hit the last. The tenth of a second lets the level settle
        // before the hit, and the second after it lets the popup tween in.
        PrefManager.SaveCurrentLife(1);
        Run(0.1f);
        Scenes.Player.OnDangerousCollide();
        Run(1);
        return Shown<SaveManager>();
    }

    /// <summary>The hero put on the win flag; the level-complete popup is up with its labels.</summary>
    protected static LevelComplete WinAt(int level, int coins = 0)
    {
        Player hero = StartLevel(level);
        TouchCoins(coins);
        // A y of 0.34 is where the small hero stands. Three seconds cover the half-second win
        // delay and the popup showing.
        hero.transform.position = new Vector3(Scenes.FlagX, 0.34f, 0);
        Run(3);
        return Shown<LevelComplete>();
    }
}

public class LevelStartTests : LevelTest
{
    [Fact]
    public void StartShowsSavedProgressMusicAndMissionOnce()
    {
        PrefManager.SaveCurrentLife(4);
        PrefManager.SaveCurrentCoin(37);
        PrefManager.SaveCurrentScore(1200);
        Scenes.Open("LevelNew2");
        HudManager hud = Scenes.Hud;
        // On load the HUD shows the saved lives, coins and score, the fade starts and the main
        // music plays.
        Assert.Equal(new[] { "4", "37", "Score 1200" }, new[] { hud.life.text, hud.coin.text, hud.score.text });
        Assert.NotNull(Scenes.Find<FadeEffect>());
        Assert.Equal("music_main", Source(0).clip.name);
        Assert.True(Source(0).isPlaying);
        Run(0.6f);
        // The mission popup is up within 0.6 s and marks itself shown in prefs, so reopening the
        // level shows none.
        Assert.Equal("5", Shown<MissionManager>().coinReward.text);
        Assert.True(PrefManager.MissionShowed());

        Scenes.Open("LevelNew2");
        Run(0.6f);
        Assert.Null(Scenes.Find<MissionManager>());
    }
}

public class MovingTests : LevelTest
{
    [Fact]
    public void ArrowKeysRunSkidCrouchAndJump()
    {
        Player hero = StartLevel();
        CharacterController2D body = hero.Controller;
        Host.Press(KeyCode.RightArrow);
        Run(0.1f);
        float early = body.velocity.x;
        Run(0.4f);
        // Speed builds while the key is held: positive after 0.1 s, and more than 2 higher after
        // another 0.4 s.
        Assert.True(early > 0 && body.velocity.x > early + 2);

        Host.Release(KeyCode.RightArrow);
        Host.Press(KeyCode.LeftArrow);
        Run(0.1f);
        // Reversing while still moving right plays the skid clip first. A second later the hero
        // faces left at under -2.
        Assert.Equal("slide_left", hero.animator.CurrentClip.name);
        Assert.True(body.velocity.x > 0);
        Run(1);
        Assert.True(hero.FaceLeft && body.velocity.x < -2);

        Host.Release(KeyCode.LeftArrow);
        Host.Press(KeyCode.DownArrow);
        Run(0.5f);
        // Holding Down crouches and brings horizontal speed to 0, to one decimal place.
        Assert.Equal(CharacterState.SHITDOWN, hero.State);
        Assert.Equal(0, body.velocity.x, 1);

        Host.Release(KeyCode.DownArrow);
        // A one-frame Space tap is enough for a jump above 1.5 within 0.2 s.
        Tap(KeyCode.Space);
        Run(0.2f);
        Assert.True(hero.IsJumping && hero.transform.position.y > 1.5f);
    }

    [Fact]
    public void TouchButtonsRunCrouchAndJump()
    {
        Player hero = StartLevel();
        HudManager hud = Scenes.Hud;
        Run(0.1f);
        // The HUD handlers replace the arrow keys and jump. Each Down is paired with its Release
        // before the next Down, as with keys.
        hud.OnRightDown();
        Run(0.5f);
        Assert.True(hero.Controller.velocity.x > 3);
        hud.OnRightRelease();
        hud.OnDownDown();
        Run(0.5f);
        Assert.Equal(CharacterState.SHITDOWN, hero.State);
        hud.OnDownRelease();
        hud.OnLeftDown();
        Run(0.4f);
        Assert.True(hero.FaceLeft && hero.Controller.velocity.x < -3);
        hud.OnLeftRelease();
        hud.OnCtrl1Down();
        Run(0.2f);
        Assert.True(hero.IsJumping && hero.transform.position.y > 1.5f);
    }

    [Fact]
    public void CameraFollowsBeyondItsMarginsInsideItsBounds()
    {
        Player hero = StartLevel();
        Transform cam = Scenes.Find<CameraFollow>().transform;
        hero.transform.position = new Vector3(0.8f, 0.34f, 0);
        Run(0.5f);
        // At 0.8 the hero is inside the camera's margin, so the camera stays at 0.
        Assert.Equal(0f, cam.position.x);

        hero.transform.position = new Vector3(10, 0.34f, 0);
        Run(2);
        // At x 10 the camera follows to between 9 and 9.2 within two seconds. At 29 it stops at
        // its right bound of 24, and at -7 at its left bound of (0, 2, -10).
        Assert.InRange(cam.position.x, 9f, 9.2f);
        hero.transform.position = new Vector3(29, 0.34f, 0);
        Run(2);
        Assert.Equal(24f, cam.position.x);
        hero.transform.position = new Vector3(-7, 0.34f, 0);
        Run(2);
        Assert.Equal(new Vector3(0, 2, -10), cam.position);
    }
}

public class FireTests : LevelTest
{
    [Fact]
    public void FlowerShootsFromTheRightSpawnPointAtMostEvery02s()
    {
        Player hero = StartLevel();
        HudManager hud = Scenes.Hud;
        Run(0.1f);
        Tap(KeyCode.A);
        // Before the flower is taken, A fires nothing.
        Assert.Empty(Scenes.All<FireBall>());

        Take("FlowerBonus");
        Vector3 spawn = hero.fireBallPosRight.position;
        Tap(KeyCode.A);
        Transform ball = Assert.Single(Scenes.All<FireBall>()).transform;
        // The ball starts at the right spawn point's height and at most 0.2 ahead of it after its
        // first frame.
        Assert.Equal(spawn.y, ball.position.y, 3);
        Assert.InRange(ball.position.x, spawn.x, spawn.x + 0.2f);
        hud.OnCtrl2Down();
        Run(0.1f);
        // About 0.1 s after the first shot a second press is ignored. At about 0.2 s a press
        // fires, giving two balls.
        Assert.Single(Scenes.All<FireBall>());
        Run(0.1f);
        hud.OnCtrl2Down();
        Run(0.05f);
        Assert.Equal(2, Scenes.All<FireBall>().Length);
    }
}

public class PowerUpTests : LevelTest
{
    [Fact]
    public void MushroomGrowsThenHitsTakeFlowerThenSizeThenLife()
    {
        Player hero = StartLevel();
        Run(0.1f);
        Take("MushRoom");
        hero.OnDangerousCollide();
        Run(0.9f);
        // A hit during the mushroom's growth costs nothing: at 0.9 s the hero is still small, and
        // at 1.1 s large with the larger collider.
        Assert.Equal(BodyState.SMALL, hero.bodyState);
        Run(0.2f);
        Assert.Equal(BodyState.LARGE, hero.bodyState);
        Assert.Equal(new Vector2(0.48f, 0.96f), hero.GetComponent<BoxCollider2D>().size);

        Take("FlowerBonus");
        Assert.True(hero.IsFlowerBonus);
        // With the flower, a hit takes only the flower.
        hero.OnDangerousCollide();
        Assert.False(hero.IsFlowerBonus);
        Assert.Equal(BodyState.LARGE, hero.bodyState);
        hero.OnDangerousCollide();
        hero.OnDangerousCollide();
        Run(1.1f);
        // Two quick hits cost a single size step: the hero is small again, with the small collider
        // and standing height, and no life is lost.
        Assert.Equal(BodyState.SMALL, hero.bodyState);
        Assert.Equal(0.34f, hero.transform.position.y, 2);
        Assert.Equal(new Vector2(0.34f, 0.672f), hero.GetComponent<BoxCollider2D>().size);
        Assert.Equal(6, PrefManager.CurrentLife());
        // Only a hit while small and without a bonus costs a life, taking 6 to 5.
        hero.OnDangerousCollide();
        Assert.Equal(5, PrefManager.CurrentLife());
    }

    [Fact]
    public void StarPlaysItsMusicForItsTimeAndAHitTakesIt()
    {
        Player hero = StartLevel();
        Run(0.1f);
        Take("StarBonus", 3);
        // A 3 s star swaps the music. After 3.1 s the main music is back but the star is still on,
        // and it is gone within two more seconds.
        Assert.Equal("17_hurry_starman", Source(0).clip.name);
        Run(3.1f);
        Assert.Equal("music_main", Source(0).clip.name);
        Assert.True(hero.IsStarBonus);
        Run(2);
        Assert.False(hero.IsStarBonus);

        Take("StarBonus", 3);
        // A hit while starred ends the star and its music and costs no life.
        hero.OnDangerousCollide();
        Assert.False(hero.IsStarBonus);
        Assert.Equal("music_main", Source(0).clip.name);
        Assert.Equal(6, PrefManager.CurrentLife());
    }
}

public class DeathTests : LevelTest
{
    [Fact]
    public void DeathCostsALifeAndRestartsAfter15sWithAnAd()
    {
        Player hero = StartLevel(2);
        Run(0.1f);
        hero.OnDangerousCollide();
        // The life is taken at the hit, 6 to 5.
        Assert.Equal(5, PrefManager.CurrentLife());
        Run(1.4f);
        // 1.4 s after the hit nothing has reloaded and no ad has shown. By 1.6 s the level has
        // reloaded, destroying the old hero, and one interstitial was shown.
        Assert.True(hero != null);
        Assert.Empty(Ads.InterstitialAd.Shown);
        Run(0.2f);
        Assert.True(hero == null);
        Assert.Equal("LevelNew2", Application.loadedLevelName);
        Assert.Equal("5", Scenes.Hud.life.text);
        Assert.Single(Ads.InterstitialAd.Shown);
    }

    [Fact]
    public void DeathWithNoLifeLeftStaysAtZeroAndAsksToSave()
    {
        Player hero = StartLevel();
        // Zero lives saved after the load: the hit leaves 0, no reload happens and the save-me
        // popup asks instead.
        PrefManager.SaveCurrentLife(0);
        Run(0.1f);
        hero.OnDangerousCollide();
        Run(2);
        Assert.Equal(0, PrefManager.CurrentLife());
        Assert.True(hero != null);
        Assert.StartsWith("By Invite at least 3 friends", Shown<SaveManager>().content.text);
    }
}

public class GameOverTests : LevelTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NoOrYesOfflineResetsProgressAndShowsGameOver(bool yesOffline)
    {
        StartLevel(3);
        SaveManager saveMe = Die();
        // Yes without internet shows a network popup and keeps level 3 until that popup is
        // answered; No goes straight on.
        if (yesOffline) {
            saveMe.OnYesClick();
            Run(1);
            PopupManager popup = Shown<PopupManager>();
            Assert.Equal("Network is not available", popup.content.text);
            Assert.Equal(3, PrefManager.GetCurrentLevel());
            popup.OnYesClick();
        } else {
            saveMe.OnNoClick();
        }
        Run(1);
        // Either way, progress is reset to level 1 with six lives and no coins or score, and game
        // over shows.
        Assert.Equal(new[] { 1, 6, 0, 0 }, Saved);
        Assert.NotNull(Shown<GameOver>());
    }

    [Fact]
    public void InviteErrorRetriedThenSucceedsRestoresTheLevelDiedAt()
    {
        // Online, so Yes starts an invite, which errors under the default outcome.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        StartLevel(4, 28, 700);
        // Two touched coins on top of the 28 carried make 30.
        TouchCoins(2);
        Die().OnYesClick();
        Run(1);
        Assert.NotNull(Scenes.Find<LoadingSystem>());
        // Progress is already reset while the invite is pending.
        Assert.Equal(new[] { 1, 6, 0, 0 }, Saved);
        PopupManager retry = Shown<PopupManager>();
        Assert.Equal("Error. Do you want to try again", retry.content.text);

        FB.Outcome = FBOutcome.Success;
        retry.OnYesClick();
        Run(1);
        // A successful retry restores level 4 with 3 lives, the 30 coins and the 700 score, then
        // reloads that level.
        Assert.Equal(new[] { 4, 3, 30, 700 }, Saved);
        Assert.Equal("LevelNew4", Application.loadedLevelName);
        Assert.Equal("3", Scenes.Hud.life.text);
    }

    [Theory]
    [InlineData(FBOutcome.Cancel)]
    [InlineData(FBOutcome.Error)]
    public void InviteCancelledOrRetryRefusedShowsGameOver(FBOutcome outcome)
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        FB.Outcome = outcome;
        StartLevel(2);
        Die().OnYesClick();
        Run(1);
        PopupManager retry = Shown<PopupManager>();
        // A cancel shows no retry popup; an error shows one, which is refused here. Both end at
        // game over without leaving the level scene.
        Assert.Equal(outcome == FBOutcome.Error, retry != null);
        retry?.OnNoClick();
        Run(1);
        Assert.NotNull(Shown<GameOver>());
        Assert.Equal("LevelNew2", Application.loadedLevelName);
    }

    [Fact]
    public void GameOverReplayShowsTheMissionAgainAndHomeLoadsHome()
    {
        StartLevel(3);
        Die().OnNoClick();
        Run(1);
        // Replay after game over starts at level 1 and shows the mission again.
        Shown<GameOver>().OnReplayClick();
        Run(1);
        Assert.Equal("LevelNew1", Application.loadedLevelName);
        Assert.NotNull(Shown<MissionManager>());

        Die().OnNoClick();
        Run(1);
        Shown<GameOver>().OnHomeClick();
        Run(1);
        Assert.Equal("HomeScene", Application.loadedLevelName);
    }
}

public class WinTests : LevelTest
{
    [Fact]
    public void FlagWinsAfterHalfASecondAndTurnsCoinsAndScoreIntoLives()
    {
        Player hero = StartLevel(2, 250, 25300);
        hero.transform.position = new Vector3(Scenes.FlagX, 0.34f, 0);
        // The win lands between 0.4 and 0.7 s after the hero reaches the flag.
        Run(0.4f);
        Assert.False(GameManager.Instance.IsWin);
        Run(0.3f);
        Assert.True(GameManager.Instance.IsWin);
        Run(3);
        LevelComplete complete = Shown<LevelComplete>();
        Assert.Equal(3, complete.stars.Count(s => s.gameObject.activeSelf));
        Assert.Equal("250 coins : 2 lifes", complete.coinReward.text);
        Assert.Equal("25300 score : 2 lifes", complete.scoreLabel.text);
        Assert.Equal("Level 2", complete.level.text);
        // Every 100 coins and every 10000 score become a life. 250 coins give 2 with 50 left,
        // 25300 score give 2 with 5300 left, so 6 lives become 10. The level stays 2 until the
        // next one loads.
        Assert.Equal(new[] { 2, 10, 50, 5300 }, Saved);
        Assert.Equal("music_level_complete", Source(0).clip.name);
    }

    [Theory]
    [InlineData(4, 2)]
    [InlineData(3, 1)]
    public void StarsNeedMoreThan80Or70PercentOfTheLevelCoins(int coins, int stars)
    {
        // Four touched coins earn two stars; three earn one.
        LevelComplete complete = WinAt(2, coins);
        Assert.Equal(stars, complete.stars.Count(s => s.gameObject.activeSelf));
    }

    [Fact]
    public void LastLevelShowsTheFinalPopupThenQuits()
    {
        StartLevel(Const.MAX_LEVEL);
        Scenes.Player.transform.position = new Vector3(Scenes.FlagX, 0.34f, 0);
        // On the last level a final popup replaces level complete within 1.5 s, and Yes quits
        // once.
        Run(1.5f);
        PopupManager popup = Shown<PopupManager>();
        Assert.StartsWith("Excellent! You're best game player", popup.content.text);
        Assert.Null(Scenes.Find<LevelComplete>());
        popup.OnYesClick();
        Run(1);
        Assert.Equal(1, Host.QuitCount);
    }
}

public class LevelCompleteTests : LevelTest
{
    [Fact]
    public void ShareSuccessPopupThenNextLevel()
    {
        FB.Outcome = FBOutcome.Success;
        // The share succeeds and shows a popup, staying on level 2 until it is answered. 1.5 s
        // after Yes, the next level is loaded and saved.
        WinAt(2).OnFacebookClick();
        Run(1);
        Assert.Single(FB.Posts);
        PopupManager popup = Shown<PopupManager>();
        Assert.Equal("Share facebook success", popup.content.text);
        Assert.Equal("LevelNew2", Application.loadedLevelName);
        popup.OnYesClick();
        Run(1.5f);
        Assert.Equal("LevelNew3", Application.loadedLevelName);
        Assert.Equal(3, PrefManager.GetCurrentLevel());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ContinueAsksToRateWhenDueAndOnlineThenNextLevel(bool online)
    {
        // Three days since the first check is past the prompt's first wait, so reachability
        // decides. Online, the prompt holds back the next level until it is answered; offline, the
        // next level loads directly.
        PrefManager.SetDate(PrefKey.RateFirstCheck, DateTime.UtcNow.AddDays(-3));
        if (online) Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        WinAt(2).OnContinousClick();
        Run(1);
        RateManager rate = Shown<RateManager>();
        Assert.Equal(online, rate != null);
        if (online) {
            Assert.Equal("LevelNew2", Application.loadedLevelName);
            rate.OnRemindLaterClick();
            Run(1);
        }
        Assert.Equal("LevelNew3", Application.loadedLevelName);
    }

    [Fact]
    public void RateOpensTheStorePageThenNextLevel()
    {
        WinAt(2).OnRateClick();
        Run(1);
        Assert.Equal(new[] { "market://details?id=com.example.platformer" }, Host.OpenedUrls);
        Assert.Equal("LevelNew3", Application.loadedLevelName);
    }
}

public class PauseTests : LevelTest
{
    [Fact]
    public void PauseStopsTimeOnceShownThenResumeReplayHome()
    {
        Player hero = StartLevel(2);
        Tap(KeyCode.Escape);
        // The pause popup stops time only once shown: scale is still 1 right after the tap and 0 a
        // second later. Resume restores 1 and destroys the popup.
        Assert.Equal(1f, Time.timeScale);
        Run(1);
        Assert.Equal(0f, Time.timeScale);
        Shown<PauseManager>().OnClickResume();
        Run(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Scenes.Find<PauseManager>());

        Scenes.Hud.OnPauseClick();
        Run(1);
        Assert.Equal(0f, Time.timeScale);
        // Replay reloads the same level and destroys the old hero; Scenes.Player now gives the new
        // one.
        Shown<PauseManager>().OnClickReplay();
        Run(1);
        Assert.True(hero == null);
        Assert.Equal("LevelNew2", Application.loadedLevelName);

        // Home also while a death's reload is pending.
        Scenes.Player.OnDangerousCollide();
        // At 0.7 s the death's reload is still pending; Home still loads the home scene and lets
        // time run again.
        Run(0.7f);
        Scenes.Hud.OnPauseClick();
        Run(1);
        Shown<PauseManager>().OnClickHome();
        Run(1);
        Assert.Equal("HomeScene", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
    }
}

public class HudTests : LevelTest
{
    [Fact]
    public void TouchedCoinsCountAndTheFlowerBlinksTheHand()
    {
        StartLevel();
        HudManager hud = Scenes.Hud;
        TouchCoins(2);
        // Touched coins are counted and removed, leaving three of the level's coins.
        Assert.Equal(new[] { "6", "2", "Score 0" }, new[] { hud.life.text, hud.coin.text, hud.score.text });
        Assert.Equal(3, Scenes.All<CoinSwing>().Length);

        Take("FlowerBonus");
        // With the flower the hand blinks: on at 0.6 s, off at 1.1, on at 1.6 and off by 3.1.
        Run(0.6f);
        Assert.True(hud.hand.activeSelf);
        Run(0.5f);
        Assert.False(hud.hand.activeSelf);
        Run(0.5f);
        Assert.True(hud.hand.activeSelf);
        Run(1.5f);
        Assert.False(hud.hand.activeSelf);
    }

    [Fact]
    public void ReplayAfterGameOverStartsFromLevel1()
    {
        StartLevel(3);
        Die();
        // Replay from the HUD while the save-me popup is up starts over at level 1.
        Scenes.Hud.OnReplayClick();
        Run(0.1f);
        Assert.Equal(1, PrefManager.GetCurrentLevel());
        Assert.Equal("LevelNew1", Application.loadedLevelName);
    }

    [Fact]
    public void ReplayAfterWinLoadsTheNextLevelWithLivesRefilled()
    {
        WinAt(2);
        PrefManager.SaveCurrentLife(2);
        // After a win the HUD replay loads the next level and refills lives to 6, even with 2
        // saved.
        Scenes.Hud.OnReplayClick();
        Run(0.1f);
        Assert.Equal(new[] { 3, 6 }, Saved.Take(2));
        Assert.Equal("LevelNew3", Application.loadedLevelName);
    }
}
