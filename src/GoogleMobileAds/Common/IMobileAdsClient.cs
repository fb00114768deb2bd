/*
 * Contract for platform setup of the ads library: initialization with an app id, plus app volume,
 * mute and iOS background pause settings.
 */
namespace GoogleMobileAds.Common {
    public interface IMobileAdsClient {
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
