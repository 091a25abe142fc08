/*
 * Runs one level. On wake it starts a fade, finds the player, HUD, pipe mover and camera, loads
 * life, coin and score from saved prefs into the HUD, and counts CoinSwing objects as the mission
 * coin total. GameWin converts the totals into lives and shows the result, GameOver offers a
 * save-me through a friend invite, and GameRestart reloads the level scene after a delay.
 */
using UnityEngine;
using DG.Tweening;

public class GameManager : MonoBehaviour {

    bool isWin;
    bool isGameOver;

    int collectedScore;
    int collectedCoin;
    int maxMissionCoin;

    Player player;
    HudManager hudManager;
    Transform playerTrans;
    Transform cameraTransform;

    private static GameManager instance = null;

    public static GameManager Instance {
        get {
            // Searches the scene on every access and creates a new GameManager object only when
            // none is found, so the static field just holds the last result.
            instance = FindObjectOfType<GameManager>();
            if (instance == null) {
                instance = new GameObject("GameManager").AddComponent<GameManager>();
            }

            return instance;
        }
    }

    private PipeMovement pipeMovement;

    /// <summary>
    /// Player, HudManager and a tk2dCamera must be present in the scene, because each search result
    /// is used straight away.
    /// </summary>
    void Awake() {
        FadeEffect.FadeIn();
        player = FindObjectOfType<Player>();
        playerTrans = player.gameObject.transform;
        pipeMovement = FindObjectOfType<PipeMovement>();
        hudManager = FindObjectOfType<HudManager>();

        hudManager.UpdateLife(PrefManager.CurrentLife());
        collectedCoin = PrefManager.CurrentCoin();
        hudManager.UpdateCoin(collectedCoin);
        collectedScore = PrefManager.CurrentScore();
        hudManager.UpdateScore(collectedScore);
        cameraTransform = FindObjectOfType<tk2dCamera>().transform;
        maxMissionCoin = FindObjectsOfType<CoinSwing>().Length;
        // The mission popup appears only once; the saved flag suppresses it on later loads.
        if (!PrefManager.MissionShowed()) {
            BPUtils.FindOrLoadResource<MissionManager>("MissionManager").ShowMission(maxMissionCoin);
            PrefManager.MissionShowed(true);
        }

        AdMobManager.Instance.RequestInterstitial();

        Init();
    }

    public void Init() {
        DOTween.Init(true, true, LogBehaviour.Verbose);
        // Spawns one of each pooled prefab at (-50, 0, 0) and despawns it straight after, so each
        // pool has made an instance before gameplay first asks for one.
        var position = new Vector3(-50, 0, 0);
        var coinNumber = PoolUtil.Spawn<CoinNumber>("CoinNumber", position);
        coinNumber.SpinUp(0);

        var mushRoom = PoolUtil.Spawn<Bonus>("MushRoom", position);
        var coinBox = PoolUtil.Spawn<BlackBox>("CoinBox", position);
        var fireBall = PoolUtil.Spawn<FireBall>("FireBall", position);
        var flowerBonus = PoolUtil.Spawn<Bonus>("FlowerBonus", position);
        var flowerBox = PoolUtil.Spawn<BlackBox>("FlowerBox", position);
        var koopaRoot = PoolUtil.Spawn<KoopaRoot>("KoopaRoot", position);
        var brickBreaker = PoolUtil.Spawn<BrickBreaker>("BrickBreaker", position);
        var coin = PoolUtil.Spawn<Coin>("Coin", position);
        var bomb = PoolUtil.Spawn<Bomb>("Bomb", position);
        var normalKoopa = PoolUtil.Spawn<KoopaNormal>("KoopaNormal", position);
        var mushRoomBox = PoolUtil.Spawn<BlackBox>("MushRoomBox", position);
        var shot = PoolUtil.Spawn<ShotItem>("ShotItem", position);
        var starBonus = PoolUtil.Spawn<Bonus>("StarBonus", position);
        var starBox = PoolUtil.Spawn<BlackBox>("StarBox", position);

        PoolUtil.Despawn(coinNumber.transform);
        PoolUtil.Despawn(mushRoom.transform);
        PoolUtil.Despawn(coinBox.transform);
        PoolUtil.Despawn(fireBall.transform);
        PoolUtil.Despawn(flowerBonus.transform);
        PoolUtil.Despawn(flowerBox.transform);
        PoolUtil.Despawn(koopaRoot.transform);
        PoolUtil.Despawn(brickBreaker.transform);
        PoolUtil.Despawn(coin.transform);
        PoolUtil.Despawn(bomb.transform);
        PoolUtil.Despawn(normalKoopa.transform);
        PoolUtil.Despawn(mushRoomBox.transform);
        PoolUtil.Despawn(shot.transform);
        PoolUtil.Despawn(starBonus.transform);
        PoolUtil.Despawn(starBox.transform);
        SoundManager.Instance.playMusic(Const.MUSIC_MAIN);
    }

    /// <summary>
    /// Score and coin changes update only the HUD and these fields; prefs are written in GameWin or
    /// after a successful invite.
    /// </summary>
    public void AddScore(int addition) {
        collectedScore += addition;
        hudManager.UpdateScore(collectedScore);
    }

    public void AddCoin(int addition) {
        collectedCoin += addition;
        hudManager.UpdateCoin(collectedCoin);
    }

    public void GameWin() {
        GoogleAnalyticManager.Instance.ReportEvent("Level" + PrefManager.GetCurrentLevel(), "Passed");
        isWin = true;
        player.IsWin = true;
        // On the last level nothing is saved, and the popup's button quits the application.
        if (PrefManager.GetCurrentLevel() == Const.MAX_LEVEL) {
            Utils.ShowPopup("Excellent! You're best game player, I'm sure that :). New world is coming soon. Please wait. Thank you for playing game", delegate (ButtonName button) {
                Application.Quit();
            });
        } else {
            int rank = 1;
            // Rank uses integer maths on the scene's mission coins: with 50 mission coins the
            // thresholds are 40 and 35, so 41 coins give rank 3, 36 give rank 2 and 35 give rank
            // 1. collectedCoin also includes coins carried in from earlier levels.
            if (collectedCoin > 80 * maxMissionCoin / 100) {
                rank = 3;
            } else if (collectedCoin > 70 * maxMissionCoin / 100) {
                rank = 2;
            }
            // Every 100 coins become a life and only the remainder is saved; 250 coins give 2
            // lives and keep 50.
            int lifeByCoin = collectedCoin / 100;
            PrefManager.SaveCurrentCoin(collectedCoin - (lifeByCoin * 100));
            // Each 10000 score adds a life, and the remainder is saved.
            // Example: 25000 gives 2 lives and keeps 5000.
            int lifeByScore = collectedScore / 10000;
            PrefManager.SaveCurrentLife(PrefManager.CurrentLife() + lifeByScore + lifeByCoin);
            PrefManager.SaveCurrentScore(collectedScore - (lifeByScore * 10000));
            Utils.ShowLevelComplete(rank, collectedCoin, collectedScore, lifeByCoin, lifeByScore);
        }
        SoundManager.Instance.playMusic("music_level_complete");
    }

    private void ShowAd() {
    }

    public void GameOver() {
        isGameOver = true;
        GoogleAnalyticManager.Instance.ReportEvent("Level" + PrefManager.GetCurrentLevel(), "GameOver");
        // Yes without a network resets all progress and shows game over; Yes with a network first
        // clears the saved progress and then tries the invite; any other button resets and shows
        // game over.
        Utils.ShowSaveme(delegate (ButtonName button) {
            if (button == ButtonName.Yes) {
                if (!BPNetworkUtils.IsNetworkAvailable) {
                    Utils.ShowPopup("Network is not available", delegate (ButtonName name) {
                        HomeManager.ResetAllGame();
                        Utils.ShowGameOver();
                    });
                } else {
                    RememberBeforDieState();
                    ProccessInviteFacebook();
                    GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "InviteClickAtLevel: " + PrefManager.GetCurrentLevel());
                }
            } else {
                HomeManager.ResetAllGame();
                Utils.ShowGameOver();
            }
        });
    }

    void RememberBeforDieState() {
        // The current level must be stored before it is overwritten with 1, because a successful
        // invite restores it from this key.
        PrefManager.SetInt(PrefKey.BeforeSaveCurrentLevel, PrefManager.GetCurrentLevel());
        PrefManager.ResetLife();
        PrefManager.SaveCurrentCoin(0);
        PrefManager.SaveCurrentScore(0);
        PrefManager.SaveCurrentLevel(1);
    }

    public void ProccessInviteFacebook() {
        LoadingSystem.Instance.ShowLoading();
        BPFacebook.Instance.InviteFriend(delegate (FacebookAction action, TaskState state, string message) {
            // Cancel is checked before the action, so a cancelled task of any action shows game
            // over; actions other than InviteFriend are otherwise ignored.
            if (state == TaskState.Cancel) {
                Utils.ShowGameOver();
                return;
            }
            if (action == FacebookAction.InviteFriend) {
                if (state == TaskState.Success) {
                    // Restores progress from the in-memory totals rather than from prefs, because
                    // RememberBeforDieState has already zeroed the saved coin and score; the life
                    // count becomes 3.
                    PrefManager.SaveCurrentLife(3);
                    PrefManager.SaveCurrentCoin(collectedCoin);
                    PrefManager.SaveCurrentScore(collectedScore);
                    PrefManager.SaveCurrentLevel(PrefManager.GetInt(PrefKey.BeforeSaveCurrentLevel, 1));
                    Utils.ReloadCurrentScence();
                    GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "InviteSuccessLevel: " + PrefManager.GetCurrentLevel());
                } else if (state == TaskState.Error) {
                    // Asks to retry on error; Yes runs the invite again, keeping the saved level.
                    Utils.ShowPopup("Error. Do you want to try again", delegate (ButtonName button) {
                        if (button == ButtonName.Yes) {
                            ProccessInviteFacebook();
                        } else {
                            Utils.ShowGameOver();
                        }
                    });
                } else {
                    // Any state that is neither success nor error ends in game over.
                    Utils.ShowGameOver();
                }
            }
        });
    }

    public void GameRestart() {
        isWin = false;
        // ReloadScene is invoked by name after 1.5 seconds, so renaming that method breaks the
        // restart.
        Invoke("ReloadScene", 1.5f);
    }

    public void ReloadScene() {
        AdMobManager.Instance.ShowInterstitial();
        PrefManager.StartingState(false);
        // The scene name joins the level prefix with the level number, so level 3 loads
        // "LevelNew3".
        Application.LoadLevel(Const.SCENE_LEVEL + PrefManager.GetCurrentLevel());
    }

    public Player Player {
        get {
            return player;
        }
    }

    public Transform PlayerTrans {
        get {
            return playerTrans;
        }
    }

    public bool IsGameOver {
        get {
            return isGameOver;
        }
    }

    public bool IsWin {
        get {
            return isWin;
        }
    }

    public PipeMovement PlayerTween {
        get {
            return pipeMovement;
        }
    }
}
