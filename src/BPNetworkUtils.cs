using System;
using System.Collections;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Network state and downloads to run as coroutines.
/// </summary>
public class BPNetworkUtils {
    public static bool IsNetworkAvailable {
        get {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    /// <summary>
    /// Downloads a JSON text and hands on the object read from it; a failed download or an
    /// unreadable text goes to onError instead.
    /// </summary>
    public static IEnumerator DownloadTxt<T>(string url, Action<T> onResult, Action<string> onError) {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            if (onError != null) {
                onError(www.error);
            }
            yield break;
        }
        T result;
        try {
            result = JsonReader.Deserialize<T>(www.text);
        } catch (Exception e) {
            if (onError != null) {
                onError(url + ": " + e.Message);
            }
            yield break;
        }
        if (onResult != null) {
            onResult(result);
        }
    }

    /// <summary>
    /// Puts the downloaded image on the texture, then calls onDone; a failed download is only logged.
    /// </summary>
    public static IEnumerator DownloadImage(UITexture texture, string url, Action onDone) {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            BPDebug.LogMessage(www.error);
            yield break;
        }
        texture.mainTexture = www.texture;
        if (onDone != null) {
            onDone();
        }
    }
}
