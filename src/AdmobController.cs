/*
 * Shows the account's ads: an interstitial (the account's interId) at the events the game names,
 * and the rewarded ad (the account's unityId) that VAdsPopup offers, reporting its result.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobController : MonoBehaviour
{
	private static AdmobController m_instance;
	public static AdmobController Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = FindObjectOfType<AdmobController>();

			return m_instance;
		}
	}

	public enum AdsEvent
	{
		SceneAndPopup
	}

	public void ShowEvent(AdsEvent adsEvent)
	{
		new InterstitialAd(Setting.Instance.ab.interId).Show();
	}

	/// <summary>
	/// Shows the rewarded ad; result gets Finished once the ad has run to its end.
	/// </summary>
	public void ShowRewarded(IObserver<Ads.ShowResult> result)
	{
		var ad = new RewardedAd(Setting.Instance.ab.unityId);
		ad.OnUserEarnedReward += (sender, args) => result.OnNext(Ads.ShowResult.Finished);
		ad.Show();
	}
}
