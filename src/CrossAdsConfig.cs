/// <summary>
/// The cross ads: the float ad changes every changeAdsDuration seconds.
/// </summary>
public class CrossAdsConfig {
	public float changeAdsDuration;
	public CrossAd[] adsList;
}
