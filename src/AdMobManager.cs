using Ads;
using UnityEngine;

/// <summary>
/// Loads an interstitial ad and shows it between levels; kept over level loads.
/// </summary>
public class AdMobManager : MonoBehaviour {
    const string INTERSTITIAL_ID = "ca-app-pub-0000000000000000/0000000000";

    static AdMobManager instance;
    InterstitialAd interstitial;

    public static AdMobManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<AdMobManager>();
                if (instance == null) {
                    instance = new GameObject("AdMobManager").AddComponent<AdMobManager>();
                }
            }
            return instance;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// An ad already loaded and not shown yet is kept.
    /// </summary>
    public void RequestInterstitial() {
        if (interstitial == null || !interstitial.IsLoaded) {
            interstitial = new InterstitialAd(INTERSTITIAL_ID);
            interstitial.Load();
        }
    }

    /// <summary>
    /// Shows the loaded ad, if any; the next one is requested by the next level.
    /// </summary>
    public void ShowInterstitial() {
        if (interstitial != null && interstitial.IsLoaded) {
            interstitial.Show();
        }
    }
}
