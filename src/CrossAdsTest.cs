/*
 * Shows the floating icon and ad list from the game config's cross-ad section, loading that config
 * first when it is not yet available.
 */
using UnityEngine;

public class CrossAdsTest : MonoBehaviour 
{
    // Use this for initialization
    void Start () 
    {  
        if(GameContext.Instance.gameConfig != null)
        {
            ShowAds(GameContext.Instance.gameConfig);
        }
        else
        {
            StartCoroutine(GameConfigLoader.LoadConfig((result)=>
            {
                ShowAds(result);
            }));
        }
    }

    private void ShowAds(GameConfig result)
    {
        // Finds or loads the manager by that resource name.
        CrossAdsManager adManager = BPUtils.FindOrLoadResource<CrossAdsManager>("CrossAdsManager");
        adManager.ShowCrossAds(result.crossAdConfig, true, true);
    }
}
