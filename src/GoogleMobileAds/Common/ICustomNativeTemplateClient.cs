/*
 * Contract for a platform object that wraps one loaded custom native template ad. It gives the
 * template id and the ad's text and image assets by key, and reports clicks and impressions back.
 */
#region

using System.Collections.Generic;

#endregion

namespace GoogleMobileAds.Common {
    public interface ICustomNativeTemplateClient {
        string GetTemplateId();

        // Returns image associated with key.
        byte[] GetImageByteArray(string key);

        // Returns a list of available asset keys.
        List<string> GetAvailableAssetNames();

        // Get the text asset associated with key.
        string GetText(string key);

        // Performs a click in the underlying native ad view.
        void PerformClick(string assetName);

        // Invoked when an impression has been recorded in the ad.
        void RecordImpression();
    }
}
