using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads the game config shipped in StreamingAssets.
/// </summary>
public class GameConfigLoader {
    const string CONFIG_FILE = "game_config.json";

    /// <summary>
    /// A relative float icon url points to a file beside the config. On failure onLoaded is not called.
    /// </summary>
    public static IEnumerator LoadConfig(Action<GameConfig> onLoaded) {
        Uri configUri = new Uri(Path.Combine(Application.streamingAssetsPath, CONFIG_FILE));
        return BPNetworkUtils.DownloadTxt<GameConfig>(configUri.AbsoluteUri, (GameConfig config) => {
            foreach (CrossAd ad in config.crossAdConfig.adsList) {
                ad.floatAdsImageUrl = new Uri(configUri, ad.floatAdsImageUrl).AbsoluteUri;
            }
            if (onLoaded != null) {
                onLoaded(config);
            }
        }, BPDebug.LogMessage);
    }
}
