/*
 * Keeps one instance that survives level loads, found in the scene or created on first use. It
 * counts each invite the home screen sends by itself, then hands the invite to BPFacebook.
 */
using System;
using UnityEngine;

/// <summary>
/// The invite the home screen sends by itself; each one is counted in PrefKey.AutoInviteCount.
/// </summary>
public class BPAutoFacebook : MonoBehaviour {
    static BPAutoFacebook instance;

    public static BPAutoFacebook Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<BPAutoFacebook>();
                if (instance == null) {
                    instance = new GameObject("BPAutoFacebook").AddComponent<BPAutoFacebook>();
                }
            }
            return instance;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    public void InviteFriend(Action<FacebookAction, TaskState, string> callback) {
        // The count is raised before the invite runs, so cancelled or failed invites count too; a
        // missing key starts from 0.
        PrefManager.SetInt(PrefKey.AutoInviteCount, PrefManager.GetInt(PrefKey.AutoInviteCount, 0) + 1);
        BPFacebook.Instance.InviteFriend(callback);
    }
}
