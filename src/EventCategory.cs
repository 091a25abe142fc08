/// <summary>
/// Analytics categories of the social buttons; GoogleAnalyticManager reports the name as the category.
/// </summary>
public enum EventCategory {
    Facebook,
    GooglePlus,
    Tweeter
}
