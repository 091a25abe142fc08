// Stand-in for the interstitial ads service (AdMob): a plain ad that loads at once and remembers each ad shown.
using System.Collections.Generic;
using UnityEngine;

namespace Ads
{
    public class InterstitialAd
    {
        /// <summary>The ad unit of every ad shown, oldest first; emptied by Host.Reset.</summary>
        public static readonly List<string> Shown = new List<string>();

        static InterstitialAd()
        {
            Host.Resetting += () => Shown.Clear();
        }

        readonly string adUnitId;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public bool IsLoaded { get; private set; }

        public void Load()
        {
            IsLoaded = true;
        }

        /// <summary>Shows the loaded ad once; an ad not loaded shows nothing.</summary>
        public void Show()
        {
            if (!IsLoaded) return;
            IsLoaded = false;
            Shown.Add(adUnitId);
        }
    }
}
