using System;
using UnityEngine;

/// <summary>
/// One entry of the cross ads list: shows the ad's icon and reports its index when clicked.
/// </summary>
public class CrossAdsItem : MonoBehaviour {
	public UITexture icon;

	Action<int> onClickItem;
	int index;

	public void SetAdapter(CrossAd ad, Action<int> onClickItem, int index) {
		this.onClickItem = onClickItem;
		this.index = index;
		StartCoroutine(BPNetworkUtils.DownloadImage(icon, ad.floatAdsImageUrl, null));
	}

	/// <summary>
	/// NGUI's click on the item.
	/// </summary>
	public void OnClick() {
		if (onClickItem != null) {
			onClickItem(index);
		}
	}
}
