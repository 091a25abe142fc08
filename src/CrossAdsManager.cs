/*
 * Shows cross-promotion ads from a config in two ways: a floating icon that cycles through the ad
 * list on a repeating timer, and a grid with one item per ad. ShowCrossAds stores the config that
 * the timer, the list builder and both click handlers read. adsIndex and adsUrl carry the floating
 * icon's position and link between timer ticks.
 */
using DG.Tweening;
using JsonFx.Json;
using System;
using UnityEngine;

public class CrossAdsManager : MonoBehaviour
{
	public UIGrid crossAdsGrid;
	public CrossAdsItem crossAdsItemPrefab;
	public UITexture adsIcon;
	public GameObject adsScroolView;
	public GameObject floatAdsBg;
	public GameObject background;

	string adsUrl;
	int adsIndex;

	CrossAdsConfig crossAdsConfig;

	public void ShowCrossAds(CrossAdsConfig result, bool showFloatAdsIcon, bool showAdsList)
	{
		crossAdsConfig = result;
		adsScroolView.SetActive(false);
		background.SetActive(false);
		floatAdsBg.SetActive(false);
		if (showFloatAdsIcon)
		{
			// First tick runs at once, then every changeAdsDuration seconds.
			InvokeRepeating("SequenceShowFloatAds", 0, result.changeAdsDuration);
		}
		if (showAdsList)
		{
			adsScroolView.SetActive(true);
			background.SetActive(true);
			ShowCrossAdsList();
		}
	}

	public void LoadCrossAds(string configFileUrl, bool showFloatAdsIcon, bool showAdsList)
	{
		LoadConfig(configFileUrl, (result) =>
		{
			ShowCrossAds(result, showFloatAdsIcon, showAdsList);
		});
	}

	public void LoadConfig(string configFileUrl, Action<CrossAdsConfig> onAdsLoaded)
	{
		// LoadConfig never stores the result itself, so the download is skipped only after
		// ShowCrossAds has stored a config.
		if (crossAdsConfig == null)
		{
			StartCoroutine(BPNetworkUtils.DownloadTxt<CrossAdsConfig>(configFileUrl, 
			(result) =>
			{
				if (onAdsLoaded != null)
					onAdsLoaded(result);
			},
			(error)=>
			{
				BPDebug.LogMessage(error);
			}));
		}
		else
		{
			if (onAdsLoaded != null) 
				onAdsLoaded(crossAdsConfig);
		}
	}

	public void SequenceShowFloatAds()
	{
		if (crossAdsConfig != null)
		{
			var ad = crossAdsConfig.adsList[adsIndex];
			StartCoroutine(BPNetworkUtils.DownloadImage(adsIcon, ad.floatAdsImageUrl, () =>
			{
				// The background appears only once the icon image finishes downloading.
				floatAdsBg.SetActive(true);
			}));
			// The link switches right away, before the new image arrives.
			adsUrl = ad.adsUrl;
			adsIndex++;
			// Wraps the index, so with three ads it runs 0, 1, 2, 0.
			if (adsIndex >= crossAdsConfig.adsList.Length)
			{
				adsIndex = 0;
			}
		}
	}

	public void ShowCrossAdsList()
	{
		for (int i = 0; i < crossAdsConfig.adsList.Length; i++)
		{
			var ad = crossAdsConfig.adsList[i];
			var instance = Instantiate(crossAdsItemPrefab, Vector3.zero, Quaternion.identity) as CrossAdsItem;
			instance.gameObject.name = i.ToString();
			instance.transform.parent = crossAdsGrid.transform;
			// The index i is what OnClickAdsItem later uses to find the link.
			instance.SetAdapter(ad, OnClickAdsItem, i);
			// Reset after reparenting so items keep their prefab size.
			instance.transform.localScale = Vector3.one;
		}
		crossAdsGrid.repositionNow = true;
	}

	public void OnClickAdsItem(int index)
	{
		Application.OpenURL(crossAdsConfig.adsList[index].adsUrl);
	}

	public void OnClickFloatAds()
	{
		if (!string.IsNullOrEmpty(adsUrl))
		{
			Application.OpenURL(adsUrl);
		}
	}
}
