/*
 * Readiness of an adapter. NotReady comes first, so it is the enum's default value.
 */
using UnityEngine;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum AdapterState
    {
      NotReady,
      Ready
    }
}
