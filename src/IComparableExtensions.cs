/*
 * Adds range and membership tests for any IComparable, with flags choosing which range borders
 * count as inside.
 */
using System;

public static class IComparableExtensions
{
    public enum CompareMode
    {
        ExcludeBorders = 0,
        /// <summary>
        /// Bits 4 and 0 are separate, so the two borders combine into IncludeBorders.
        /// </summary>
        IncludeLeftBorder = 1 << 4,
        IncludeRightBorder = 1 << 0,
        IncludeBorders = (1 << 4) | (1 << 0)
    }

    public static bool InBetween<T>(this T x, T a, T b, CompareMode compareMode = CompareMode.ExcludeBorders) where T: IComparable
    {
        // Each border is tested by masking its own bit. Example: 5.InBetween(5, 10) is false by
        // default and true with IncludeLeftBorder.
        var leftCheck = ((int) CompareMode.IncludeLeftBorder & (int) compareMode) == (int) CompareMode.IncludeLeftBorder
            ? x.CompareTo(a) >= 0
            : x.CompareTo(a) > 0;
        var rightCheck = ((int) CompareMode.IncludeRightBorder & (int) compareMode) == (int) CompareMode.IncludeRightBorder
            ? x.CompareTo(b) <= 0
            : x.CompareTo(b) < 0;

        return leftCheck && rightCheck;
    }

    /// <summary>
    /// Returns true at the first element that compares equal, and false for an empty list.
    /// </summary>
    public static bool In<T>(this T x, params T[] elements) where T: IComparable
    {
        foreach (var e in elements)
        {
            if (x.CompareTo(e) == 0)
            {
                return true;
            }
        }

        return false;
    }
}
