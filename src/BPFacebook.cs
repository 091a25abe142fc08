using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// The game's Facebook requests: login, sharing and inviting friends. Every answer is (action,
/// state, message); posting and inviting log in first when needed. Kept over level loads.
/// </summary>
public class BPFacebook : MonoBehaviour {
    const string PERMISSIONS = "public_profile,user_friends,publish_actions";
    const string INVITE_MESSAGE = "Come and play King of platform game with me!";

    /// <summary>
    /// An invite counts only when at least this many friends were invited.
    /// </summary>
    const int MIN_INVITED_FRIENDS = 3;

    static BPFacebook instance;
    Action<FacebookAction, TaskState, string> loginCallback;

    public static BPFacebook Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<BPFacebook>();
                if (instance == null) {
                    instance = new GameObject("BPFacebook").AddComponent<BPFacebook>();
                }
            }
            return instance;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The callback gets the answer of the next Login; it replaces the one registered before.
    /// </summary>
    public void RegisterLoginEvent(Action<FacebookAction, TaskState, string> callback) {
        loginCallback = callback;
    }

    /// <summary>
    /// Initializes Facebook when needed, logs in and ends once the answer reached the login callback.
    /// </summary>
    public IEnumerator Login() {
        bool answered = false;
        InitThen(() => {
            FB.Login(PERMISSIONS, (FBResult result) => {
                answered = true;
                if (loginCallback != null) {
                    loginCallback(FacebookAction.Login, StateOf(result), MessageOf(result, "Login success"));
                }
            });
        });
        while (!answered) {
            yield return null;
        }
    }

    public void PostScreenShot(string text, Action<FacebookAction, TaskState, string> callback) {
        LoggedInThen(FacebookAction.PostScreenShot, callback, () => {
            FB.Feed(text, (FBResult result) => {
                callback(FacebookAction.PostScreenShot, StateOf(result), MessageOf(result, "Post success"));
            });
        });
    }

    /// <summary>
    /// Success only when at least 3 friends were invited; fewer is an Error.
    /// </summary>
    public void InviteFriend(Action<FacebookAction, TaskState, string> callback) {
        LoggedInThen(FacebookAction.InviteFriend, callback, () => {
            FB.AppRequest(INVITE_MESSAGE, (FBResult result) => {
                TaskState state = StateOf(result);
                if (state != TaskState.Success) {
                    callback(FacebookAction.InviteFriend, state, MessageOf(result, null));
                    return;
                }
                int invited = InvitedCount(result.Text);
                if (invited < MIN_INVITED_FRIENDS) {
                    callback(FacebookAction.InviteFriend, TaskState.Error, "Invited " + invited + " friends, at least " + MIN_INVITED_FRIENDS + " are needed");
                } else {
                    callback(FacebookAction.InviteFriend, TaskState.Success, "Invited " + invited + " friends");
                }
            });
        });
    }

    void InitThen(Action next) {
        if (FB.IsInitialized) {
            next();
        } else {
            FB.Init(next);
        }
    }

    /// <summary>
    /// Runs the request when logged in; a login that does not succeed answers the request's
    /// callback with the login's state.
    /// </summary>
    void LoggedInThen(FacebookAction action, Action<FacebookAction, TaskState, string> callback, Action request) {
        InitThen(() => {
            if (FB.IsLoggedIn) {
                request();
                return;
            }
            FB.Login(PERMISSIONS, (FBResult result) => {
                TaskState state = StateOf(result);
                if (state == TaskState.Success) {
                    request();
                } else {
                    callback(action, state, MessageOf(result, null));
                }
            });
        });
    }

    static TaskState StateOf(FBResult result) {
        if (result.Cancelled) {
            return TaskState.Cancel;
        }
        if (!string.IsNullOrEmpty(result.Error)) {
            return TaskState.Error;
        }
        return TaskState.Success;
    }

    static string MessageOf(FBResult result, string successMessage) {
        if (result.Cancelled) {
            return "Cancelled";
        }
        if (!string.IsNullOrEmpty(result.Error)) {
            return result.Error;
        }
        return successMessage;
    }

    /// <summary>
    /// The app request's answer lists the invited friends under "to".
    /// </summary>
    static int InvitedCount(string answer) {
        Dictionary<string, object> fields = Json.Deserialize(answer) as Dictionary<string, object>;
        object to;
        if (fields == null || !fields.TryGetValue("to", out to)) {
            return 0;
        }
        List<object> friends = to as List<object>;
        return friends == null ? 0 : friends.Count;
    }
}
