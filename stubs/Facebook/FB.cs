// Stand-in for the Facebook SDK (FB): a plain sign-in stand-in answering every call at once with the outcome set in FB.Outcome (an offline error by default).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>How the next Facebook calls end.</summary>
public enum FBOutcome
{
    Error,
    Cancel,
    Success
}

/// <summary>The answer of a call: an error text, a cancelled dialog, or the answer's JSON text.</summary>
public class FBResult
{
    public string Error;
    public bool Cancelled;
    public string Text;
}

public static class FB
{
    const string OfflineError = "Network error: no internet connection";

    /// <summary>The outcome of every call from now on (Init excepted); Error by default.</summary>
    public static FBOutcome Outcome = FBOutcome.Error;

    /// <summary>The friends a succeeded app request invited; listed under "to" in its answer.</summary>
    public static List<string> InvitedFriends = DefaultFriends();

    /// <summary>The messages of the posts that succeeded, oldest first.</summary>
    public static readonly List<string> Posts = new List<string>();

    public static bool IsInitialized { get; private set; }

    /// <summary>True only after a login that succeeded.</summary>
    public static bool IsLoggedIn { get; private set; }

    static FB()
    {
        Host.Resetting += () =>
        {
            Outcome = FBOutcome.Error;
            InvitedFriends = DefaultFriends();
            Posts.Clear();
            IsInitialized = false;
            IsLoggedIn = false;
        };
    }

    static List<string> DefaultFriends() { return new List<string> { "friend_1", "friend_2", "friend_3" }; }

    public static void Init(Action onInitComplete)
    {
        IsInitialized = true;
        if (onInitComplete != null) onInitComplete();
    }

    public static void Login(string scope, Action<FBResult> callback)
    {
        if (Outcome == FBOutcome.Success) IsLoggedIn = true;
        Answer(callback, "{\"user_id\":\"stand_in_user\"}");
    }

    /// <summary>Posts a message (with the game's screenshot) to the user's feed.</summary>
    public static void Feed(string message, Action<FBResult> callback)
    {
        if (Outcome == FBOutcome.Success) Posts.Add(message);
        Answer(callback, "{\"post_id\":\"post_" + Posts.Count + "\"}");
    }

    /// <summary>Opens the invite dialog; a success lists InvitedFriends under "to".</summary>
    public static void AppRequest(string message, Action<FBResult> callback)
    {
        Answer(callback, "{\"request\":\"request_1\",\"to\":[" + string.Join(",", InvitedFriends.Select(f => "\"" + f + "\"")) + "]}");
    }

    static void Answer(Action<FBResult> callback, string successText)
    {
        FBResult result = new FBResult();
        if (Outcome == FBOutcome.Error) result.Error = OfflineError;
        else if (Outcome == FBOutcome.Cancel) result.Cancelled = true;
        else result.Text = successText;
        if (callback != null) callback(result);
    }
}
