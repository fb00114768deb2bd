/*
 * Kinds of native ad; a custom template is the only kind defined.
 */
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum NativeAdType {
        CustomTemplate,
    }

}
