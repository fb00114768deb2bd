/*
 * Returns a colour with the same RGB and the given alpha.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static Color WithAlpha(this Color col, float value)
    {
        return new Color(col.r, col.g, col.b, value);
    }
}
