// Stand-in for Google Mobile Ads' AdRequest (GoogleMobileAds.Api): an ad request, named by the ad loader interface.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}
}
