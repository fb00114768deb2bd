// Stand-in for Google Mobile Ads' CustomNativeEventArgs (GoogleMobileAds.Api): event arguments of a loaded custom native ad.
using System;

namespace GoogleMobileAds.Api
{
	public class CustomNativeEventArgs : EventArgs
	{
	}
}
