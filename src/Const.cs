/// <summary>
/// Holds the game's shared string and number constants, so other classes refer to a single spelling
/// of each. The package name and signature hash are compared in GameContext.CheckSignaturePackage,
/// and the level scene prefix is joined with the level number in GameManager.ReloadScene. Tag
/// values must match the tags set on objects exactly, since CompareTag and FindGameObjectWithTag
/// compare them as given. Layer names, the click and music keys (MUSIC_MAIN is started in
/// GameManager.Init) and MAX_LEVEL, which GameWin treats as the last level, are also kept here.
/// </summary>
public class Const {
    public const string PACKAGE_NAME = "com.supersmash.bros";
    public const string PUBLISHER_NAME = "Northwind Studio";
    public const string SIGNATURE_HASHCODE = "8DC2A5C0";

    public const string SCENE_LEVEL = "LevelNew";
    public const string SCENE_HOME = "HomeScene";

    public const string LAYER_DEFAULT = "Default";

    public const string PLAYER_TAG = "Player";
    public const string GOOMBA_TAG = "Goomba";
    public const string KOOPA_ROOT_TAG = "KoopaRoot";
    public const string KOOPA_NORMAL_TAG = "KoopaNormal";
    public const string BACKGROUND_TAG = "Background";
    public const string ENEMY_TAG = "Enemy";
    public const string BOUNDARY_TAG = "Boundary";
    public const string FIREBALL_TAG = "FireBall";
    public const string MUSHROOM_TAG = "MushRoom";
    public const string STAR_TAG = "StarBonus";
    public const string FLOWER_TAG = "FlowerBonus";
    public const string COIN_TAG = "Coin";
    public const string BRICK_TAG = "Brick";
    public const string BLACKBOX_TAG = "BlackBox";
    public const string PIPE_TAG = "Pipe";
    public const string ENTRYPIPE_TAG = "EntryPipe";
    public const string BOMB_TAG = "Bomb";
    public const string FIREPIPE_TAG = "FirePipe";
    public const string FLYKOOPA_TAG = "FlyKoopa";
    public const string WHEEL_TAG = "Wheel";
    public const string SHOT_TAG = "Shot";
    public const string SPIKE_TAG = "Spike";


    public const string UI_LAYER = "UI";
    public const string BACKGROUND_LAYER = "Background";
    public const string BONUS_LAYER = "Bonus";
    public const string PLAYER_LAYER = "Player";
    public const string SHOT_LAYER = "Shot";
    public const string ENEMY_LAYER = "Enemy";
    public const string KOOPAROOT_LAYER = "KoopaRoot";
    public const string COIN_LAYER = "Coin";
    public const string FLAG_LAYER = "Flag";
    public const string POPUP_LAYER = "Popup";

    public const string SFX_CLICK = "click";
    public const string MUSIC_MAIN = "music_main";

    public const int MAX_LEVEL = 10;
}
