// Stand-in for Google Mobile Ads' InterstitialAd (GoogleMobileAds.Api): prints that the ad shows; no ad network.
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		readonly string adUnitId;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void Show()
		{
			Console.Out.WriteLine("ad: interstitial " + adUnitId);
		}
	}
}
