/// <summary>
/// The game's config as shipped in StreamingAssets (see GameConfigLoader).
/// </summary>
public class GameConfig {
    public CrossAdsConfig crossAdConfig;
}
