/// <summary>
/// The button a popup reports once its hide finishes.
/// </summary>
public enum ButtonName {
    Yes,
    No,
    RateNow,
    RateLater
}
