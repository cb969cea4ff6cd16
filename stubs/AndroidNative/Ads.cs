// Stand-in for the Android plugin's AdMob interstitials (not the plugin, no ad service behind it):
// an ad loads at once and "shows" by a printed line, then closes.
using System;
using System.Collections.Generic;

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
    public event Action OnInterstitialLoaded;
    public event Action OnInterstitialClosed;

    public string adUnitId;
    public readonly List<string> keywords = new List<string>();

    public void Init(string adUnitId) => this.adUnitId = adUnitId;

    public void AddKeyword(string keyword) => keywords.Add(keyword);

    public void LoadInterstitialAd() => OnInterstitialLoaded?.Invoke();

    public void ShowInterstitialAd()
    {
        Console.WriteLine("ad: interstitial");
        OnInterstitialClosed?.Invoke();
    }
}
