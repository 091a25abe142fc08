using UnityEngine;

/// <summary>
/// The host's part: the resources, prefabs and scenes that the Unity editor holds for the game,
/// made in code. Register() once after start (or after Host.Reset), then Application.LoadLevel.
/// </summary>
public static class Scenes
{
    /// <summary>Where a level's win flag stands; the hero starts at x 0 on flat ground (top y 0).</summary>
    public const float FlagX = 15f;

    static Transform[] prefabs;

    /// <summary>The scene's objects, for a test to drive after a level or the home scene loaded.</summary>
    public static Player Player { get { return Object.FindObjectOfType<Player>(); } }
    public static HudManager Hud { get { return Object.FindObjectOfType<HudManager>(); } }
    public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
    public static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

    /// <summary>Loads a registered scene as the game does and runs the frame that builds it.</summary>
    public static void Open(string scene)
    {
        Application.LoadLevel(scene);
        Host.Frame();
    }

    /// <summary>Every popup resource, the pooled prefabs and the home and level scenes.</summary>
    public static void Register()
    {
        // A new player process holds no prefab of an earlier run (the registry is static).
        PrefabManager.Prefabs.Clear();

        Popup<PopupManager>().content = Label(Last, "Content");
        Popup<QuitManager>();
        Popup<SaveManager>().content = Label(Last, "Content");
        Popup<GameOver>();
        Popup<PauseManager>();
        Popup<RateManager>().rateContent = Label(Last, "RateContent");
        MissionManager mission = Popup<MissionManager>();
        mission.content = Label(Last, "Content");
        mission.coinReward = Label(Last, "CoinReward");
        LevelComplete complete = Popup<LevelComplete>();
        complete.level = Label(Last, "Level");
        complete.coinReward = Label(Last, "CoinReward", false);
        complete.scoreLabel = Label(Last, "ScoreLabel", false);
        complete.stars = new UITweener[3];
        for (int i = 0; i < 3; i++) {
            GameObject star = Part(Last, "Star" + (i + 1), i - 1, 1);
            star.SetActive(false);
            complete.stars[i] = Tween(star, 0.3f);
        }
        CrossAds();

        prefabs = new Transform[] {
            Pooled<CoinNumber>("CoinNumber", "Untagged", false).gameObject.AddComponent<tk2dTextMesh>().transform,
            Pooled<Bonus>("MushRoom", Const.MUSHROOM_TAG, true),
            Pooled<BlackBox>("CoinBox", Const.BLACKBOX_TAG, false),
            Body(Pooled<FireBall>("FireBall", Const.FIREBALL_TAG, true)),
            Pooled<Bonus>("FlowerBonus", Const.FLOWER_TAG, true),
            Pooled<BlackBox>("FlowerBox", Const.BLACKBOX_TAG, false),
            Enemy<KoopaRoot>("KoopaRoot", Const.KOOPA_ROOT_TAG, 0.7f),
            Pooled<BrickBreaker>("BrickBreaker", "Untagged", false),
            Pooled<Coin>("Coin", Const.COIN_TAG, true),
            Pooled<Bomb>("Bomb", Const.BOMB_TAG, true),
            Enemy<KoopaNormal>("KoopaNormal", Const.KOOPA_NORMAL_TAG, 0.5f),
            Pooled<BlackBox>("MushRoomBox", Const.BLACKBOX_TAG, false),
            Body(Pooled<ShotItem>("ShotItem", Const.SHOT_TAG, true)),
            Pooled<Bonus>("StarBonus", Const.STAR_TAG, true),
            Pooled<BlackBox>("StarBox", Const.BLACKBOX_TAG, false),
        };
        prefabs[12].GetComponent<ShotItem>().speed = 4f;

        Host.RegisterLevel(Const.SCENE_HOME, BuildHome);
        for (int n = 1; n <= Const.MAX_LEVEL; n++) {
            int level = n;
            Host.RegisterLevel(Const.SCENE_LEVEL + n, () => BuildLevel(level));
        }
    }

    /// <summary>The home screen: its popup with the two toggles and the level picker, and the UI camera.</summary>
    public static void BuildHome()
    {
        UICamera();
        HomeManager home = Obj("HomeManager", 0, 0).AddComponent<HomeManager>();
        Dress(home);
        home.toggleMusic = Part(home.gameObject, "ToggleMusic", -1, -2).AddComponent<UIToggle>();
        home.toggleSound = Part(home.gameObject, "ToggleSound", 1, -2).AddComponent<UIToggle>();
        home.startLevel = Label(home.gameObject, "StartLevel");
        home.startLevel.text = "1";
    }

    /// <summary>
    /// A level: flat ground from x -8 to 30, the hero at x 0, five coins, the flag at FlagX, a pipe
    /// behind the start that leads to a bonus room below (x 35..55, floor y -20), HUD, cameras;
    /// the GameManager last, as its Awake reads the rest.
    /// </summary>
    public static void BuildLevel(int level)
    {
        Obj("PrefabManager", 0, 0).AddComponent<PrefabManager>().prefabReferences = prefabs;
        Ground("Ground", -8, 30, 0);
        Ground("BonusFloor", 35, 55, -20);
        GameObject background = Obj("Background", 10, 4);
        background.AddComponent<tk2dSprite>();

        GameObject hero = Obj("Player", 0, 0.34f, Const.PLAYER_TAG);
        hero.AddComponent<tk2dSprite>();
        hero.AddComponent<tk2dSpriteAnimator>();
        hero.AddComponent<MeshRenderer>();
        Box(hero, 0.34f, 0.672f, false);
        hero.AddComponent<Rigidbody2D>().gravityScale = 0;
        hero.AddComponent<CharacterController2D>();
        hero.AddComponent<Scaler>().heigh = 0.672f;
        hero.AddComponent<PipeMovement>();
        Player player = hero.AddComponent<Player>();
        player.fireBallPosRight = Part(hero, "FireBallRight", 0.3f, 0.1f).transform;
        player.fireBallPosJumpRight = Part(hero, "FireBallJumpRight", 0.3f, 0.3f).transform;
        player.fireBallPosLeft = Part(hero, "FireBallLeft", -0.3f, 0.1f).transform;
        player.fireBallPosJumpLeft = Part(hero, "FireBallJumpLeft", -0.3f, 0.3f).transform;

        HudManager hud = Obj("HudManager", 0, 0).AddComponent<HudManager>();
        hud.score = Part(hud.gameObject, "Score", -3, 4).AddComponent<tk2dTextMesh>();
        hud.coin = Part(hud.gameObject, "Coin", 0, 4).AddComponent<tk2dTextMesh>();
        hud.life = Part(hud.gameObject, "Life", 3, 4).AddComponent<tk2dTextMesh>();
        hud.hand = Part(hud.gameObject, "Hand", 4, -3);
        hud.hand.SetActive(false);

        GameObject camera = Obj("tk2dCamera", 0, 2, "MainCamera");
        camera.transform.position = new Vector3(0, 2, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<tk2dCamera>();
        CameraFollow follow = camera.AddComponent<CameraFollow>();
        follow.minXAndY = new Vector2(0, 2);
        follow.maxXAndY = new Vector2(24, 6);
        follow.xMargin = 1f;
        follow.yMargin = 1f;
        UICamera();

        MapManager map = Obj("MapManager", 0, 0).AddComponent<MapManager>();
        map.background = background;
        map.cameraMinXAndY = new Vector2(40, -17);
        map.cameraMaxXAndY = new Vector2(50, -17);
        map.returnOutEntry = Pipe("MainPipe", -4, 0.6f);
        map.startInEntry = Pipe("BonusPipe", 40, -15.4f);

        for (int i = 0; i < 5; i++) {
            GameObject coin = Obj("CoinSwing" + i, 3 + 2 * i, 1.5f, Const.COIN_TAG);
            coin.AddComponent<tk2dSprite>();
            Box(coin, 0.4f, 0.4f, true);
            coin.AddComponent<CoinSwing>();
        }

        GameObject flag = Obj("WinFlag", FlagX, 3);
        flag.AddComponent<tk2dSprite>();
        Box(flag, 0.4f, 6f, true);
        flag.AddComponent<WinFlag>();

        Obj("GameManager", 0, 0).AddComponent<GameManager>();
    }

    // ---- popups ----

    static GameObject Last;

    /// <summary>A popup prefab registered under its class name, with its show tweens.</summary>
    static T Popup<T>() where T : BaseUIManager
    {
        Last = Host.NewAsset(typeof(T).Name);
        T popup = Last.AddComponent<T>();
        Dress(popup);
        Host.RegisterResource(typeof(T).Name, Last);
        return popup;
    }

    /// <summary>A scale tween of 0.3 s and a fade of 0.5 s, and the dark backdrop shown behind.</summary>
    static void Dress(BaseUIManager popup)
    {
        popup.tweens = new UITweener[] {
            Tween(Part(popup.gameObject, "Window", 0, 0), 0.3f),
            Tween(Part(popup.gameObject, "Fade", 0, 0), 0.5f),
        };
        popup.transparent = Part(popup.gameObject, "Transparent", 0, 0);
        popup.transparent.SetActive(false);
    }

    static UITweener Tween(GameObject go, float duration)
    {
        UITweener tween = go.AddComponent<UITweener>();
        tween.duration = duration;
        return tween;
    }

    static UILabel Label(GameObject parent, string name, bool active = true)
    {
        GameObject go = Part(parent, name, 0, 0);
        go.SetActive(active);
        return go.AddComponent<UILabel>();
    }

    static void CrossAds()
    {
        GameObject itemRoot = Host.NewAsset("CrossAdsItem");
        CrossAdsItem item = itemRoot.AddComponent<CrossAdsItem>();
        item.icon = Part(itemRoot, "Icon", 0, 0).AddComponent<UITexture>();

        GameObject root = Host.NewAsset("CrossAdsManager");
        CrossAdsManager ads = root.AddComponent<CrossAdsManager>();
        ads.crossAdsItemPrefab = item;
        ads.background = Part(root, "Background", 0, 0);
        ads.adsScroolView = Part(root, "ScrollView", 0, 0);
        ads.crossAdsGrid = Part(ads.adsScroolView, "Grid", 0, 0).AddComponent<UIGrid>();
        ads.floatAdsBg = Part(root, "FloatAds", 3, 2);
        ads.adsIcon = Part(ads.floatAdsBg, "Icon", 0, 0).AddComponent<UITexture>();
        Host.RegisterResource("CrossAdsManager", root);
    }

    // ---- pooled prefabs ----

    static Transform Pooled<T>(string name, string tag, bool trigger) where T : Component
    {
        GameObject go = Host.NewAsset(name);
        go.tag = tag;
        go.AddComponent<tk2dSprite>();
        go.AddComponent<tk2dSpriteAnimator>();
        Box(go, 0.5f, 0.5f, trigger);
        go.AddComponent<T>();
        return go.transform;
    }

    /// <summary>A flying body: no gravity, as nothing here bounces it off the ground.</summary>
    static Transform Body(Transform prefab)
    {
        prefab.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        return prefab;
    }

    static Transform Enemy<T>(string name, string tag, float heigh) where T : BaseEnemy
    {
        GameObject go = Host.NewAsset(name);
        go.tag = tag;
        go.AddComponent<tk2dSprite>();
        go.AddComponent<tk2dSpriteAnimator>();
        Box(go, 0.5f, heigh, true);
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        go.AddComponent<Movement>();
        T enemy = go.AddComponent<T>();
        enemy.width = 0.5f;
        enemy.heigh = heigh;
        enemy.raycastWidth = 0.4f;
        enemy.raycastHeigh = heigh - 0.1f;
        return go.transform;
    }

    // ---- scene parts ----

    public static GameObject Obj(string name, float x, float y, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>A child object at a local position (made out of the scene, then parented).</summary>
    static GameObject Part(GameObject parent, string name, float x, float y)
    {
        GameObject go = Host.NewAsset(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static void Ground(string name, float fromX, float toX, float topY)
    {
        GameObject go = Obj(name, (fromX + toX) / 2, topY - 0.5f, Const.BACKGROUND_TAG);
        Box(go, toX - fromX, 1f, false);
    }

    static void UICamera()
    {
        GameObject go = Obj("UICamera", 0, 0);
        go.AddComponent<Camera>();
        go.AddComponent<tk2dUICamera>().AssignRaycastLayerMask(~0);
    }

    /// <summary>A vertical pipe: a solid box and a slightly larger trigger that tells the hero he touches it.</summary>
    static EntryPipe Pipe(string name, float x, float y)
    {
        GameObject go = Obj(name, x, y, Const.ENTRYPIPE_TAG);
        go.AddComponent<tk2dSprite>();
        Box(go, 1f, 1.2f, false);
        Box(go, 1.1f, 1.3f, true);
        EntryPipe pipe = go.AddComponent<EntryPipe>();
        pipe.entry = IEntry.Vertical;
        return pipe;
    }
}
