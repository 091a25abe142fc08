/// <summary>
/// One cross ad: the page it opens and its float icon.
/// </summary>
public class CrossAd {
	public string adsUrl;
	public string floatAdsImageUrl;
}
