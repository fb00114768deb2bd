// Stand-in for Google Mobile Ads' RewardedAd (GoogleMobileAds.Api): prints that the ad shows and reports the reward once the ad's time has passed; no ad network.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class RewardedAd
	{
		// The ad's time in unscaled seconds: the game is paused (timeScale 0) while it offers the ad.
		public const float Duration = 1f;

		readonly string adUnitId;

		public event EventHandler<EventArgs> OnUserEarnedReward;

		public RewardedAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void Show()
		{
			Console.Out.WriteLine("ad: rewarded " + adUnitId);
			var left = Duration;
			Action tick = null;
			Action reset = null;
			tick = () =>
			{
				left -= Time.unscaledDeltaTime;
				if (left > 0f)
					return;
				reset();
				OnUserEarnedReward?.Invoke(this, EventArgs.Empty);
			};
			reset = () =>
			{
				Engine.OnUpdate -= tick;
				Engine.OnReset -= reset;
			};
			Engine.OnUpdate += tick;
			Engine.OnReset += reset;
		}
	}
}
