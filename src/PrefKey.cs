/// <summary>
/// PlayerPrefs keys read and written through PrefManager.GetInt/SetInt/GetDate/SetDate; the key is the name.
/// </summary>
public enum PrefKey {
    AutoInviteCount,
    BeforeSaveCurrentLevel,
    LastAutoInviteFacebook,
    RateClicked,
    RateFirstCheck,
    RateFistLaunch,
    RateLastShow,
    RateNeverShow
}
