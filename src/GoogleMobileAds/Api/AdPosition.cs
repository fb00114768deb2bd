/*
 * Explicit integer values keep each position's number fixed even if the members are reordered.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents an enumeration of an adaptive banner ad valid ad positions
    /// </summary>
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6
    }
}
