using Analytics;
using UnityEngine;

/// <summary>
/// Reports the game's events to the analytics service; kept over level loads.
/// </summary>
public class GoogleAnalyticManager : MonoBehaviour {
    const string TRACKING_ID = "UA-00000000-1";

    static GoogleAnalyticManager instance;

    public static GoogleAnalyticManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<GoogleAnalyticManager>();
                if (instance == null) {
                    instance = new GameObject("GoogleAnalyticManager").AddComponent<GoogleAnalyticManager>();
                }
            }
            return instance;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    public void Init() {
        AnalyticsTracker.Start(TRACKING_ID);
    }

    public void ReportEvent(string category, string action) {
        AnalyticsTracker.LogEvent(category, action);
    }

    /// <summary>
    /// The category's name is reported, e.g. "Facebook".
    /// </summary>
    public void ReportEvent(EventCategory category, string action) {
        ReportEvent(category.ToString(), action);
    }
}
