/*
 * Contract that passes the player's GDPR consent choice to the Unity Ads mediation client.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common.Mediation.UnityAds {
      public interface IUnityAdsClient {
        
    void SetGDPRConsentMetaData(bool consent);
    
  }
}
