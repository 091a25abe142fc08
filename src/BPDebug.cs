using UnityEngine;

/// <summary>
/// The game's log.
/// </summary>
public class BPDebug {
    public static void LogMessage(string message) {
        Debug.Log(message);
    }
}
