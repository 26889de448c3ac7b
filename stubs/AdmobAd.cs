// Stand-in for the ad plug-in: no ad service is reached. It remembers whether an interstitial is
// loaded; showing a loaded one writes one line to standard output and unloads it.
using System;

public class AdmobAd
{
	static readonly AdmobAd instance = new AdmobAd();
	bool interstitialLoaded;

	public static AdmobAd Instance() => instance;

	public void LoadInterstitialAd(bool isHidden) => interstitialLoaded = true;

	public void ShowInterstitialAd()
	{
		if (interstitialLoaded)
			Console.WriteLine("[ad] interstitial shown");
		interstitialLoaded = false;
	}
}
