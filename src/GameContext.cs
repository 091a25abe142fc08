/*
 * Keeps a scene-wide context object that runs an Android package check on wake and can trigger an
 * automatic friend invite. Instance searches the scene on every access and creates a
 * "[GameContext]" object only when none exists.
 */
using UnityEngine;

public class GameContext : MonoBehaviour {

    static GameContext mGameContext;
    public GameConfig gameConfig;

    public static GameContext Instance {
        get {
            mGameContext = FindObjectOfType<GameContext>();
            if (mGameContext == null) {
                GameObject go = new GameObject("[GameContext]");
                mGameContext = go.AddComponent<GameContext>();
            }
            return mGameContext;
        }
    }

    void Awake() {
        CheckSignaturePackage();
    }

    public void LoadConfig() {
        // The date check runs only when the invite count is at most 5, because && short-circuits;
        // this matters since the date check also stamps the current time.
        if (PrefManager.GetInt(PrefKey.AutoInviteCount, 0) <= 5 && MinDayUtilNexAutoInvitePassed(1)) // 1 day later
        {
            BPAutoFacebook.Instance.InviteFriend((action, state, message) => {
                GoogleAnalyticManager.Instance.ReportEvent(action.ToString(), message);
                BPDebug.LogMessage(message);
            });
        }
    }

    private bool MinDayUtilNexAutoInvitePassed(float cycleDay) {
        // Passes once the saved last-invite time plus cycleDay days lies in the past, and then
        // saves now as the new last-invite time, so two calls in a row give true then false.
        if (DateUtils.DateTimeToMillis(PrefManager.GetDate(PrefKey.LastAutoInviteFacebook)) + cycleDay * DateUtils.DayInMiliSeconds < DateUtils.CurrentTimeMilliseconds) {
            PrefManager.SetDate(PrefKey.LastAutoInviteFacebook, System.DateTime.UtcNow);
            return true;
        }
        return false;
    }

    public void CheckSignaturePackage() {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        var packageName = activity.Call<string>("getPackageName");
        if (packageName != Const.PACKAGE_NAME)
            Application.Quit();

        var PackageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        var flag = 64;
        AndroidJavaObject pkgInfo = PackageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, flag);
        AndroidJavaObject[] signatures = pkgInfo.Get<AndroidJavaObject[]>("signatures");
        var signatureHashCode = string.Empty;
        // Each pass overwrites the result, so only the last signature's hash, in uppercase hex, is
        // compared.
        for (var i = 0; i < signatures.Length; i++) {
            signatureHashCode = signatures[i].Call<int>("hashCode").ToString("X");
        }

        if (signatureHashCode != Const.SIGNATURE_HASHCODE)
            Application.Quit();
    }
}
