/*
 * Outcomes an ad display can report: failed, skipped or finished.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Ads
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }
}
