/*
 * Swizzle helpers: with no argument they keep the named components and zero the rest. With an
 * argument they keep the named components from the vector and fill the others from the
 * replacement.
 */
using UnityEngine;

public static class VectorExtensions
{
    public static Vector2 X(this Vector2 vec)
    {
        return new Vector2(vec.x, 0);
    }

    public static Vector2 Y(this Vector2 vec)
    {
        return new Vector2(0, vec.y);
    }

    /// <summary>
    /// Keeps x and puts the replacement in y. The Vector3 built here converts back to Vector2,
    /// dropping z.
    /// </summary>
    public static Vector2 X(this Vector2 vec, float replacement)
    {
        return new Vector3(vec.x, replacement);
    }

    /// <summary>
    /// Keeps y and puts the replacement in x.
    /// </summary>
    public static Vector2 Y(this Vector2 vec, float replacement)
    {
        return new Vector3(replacement, vec.y);
    }

    /// <summary>
    /// Returns a component-wise copy.
    /// </summary>
    public static Vector2 XY(this Vector2 vec)
    {
        return new Vector3(vec.x, vec.y);
    }

    public static Vector3 X(this Vector3 vec)
    {
        return new Vector3(vec.x, 0, 0);
    }

    public static Vector3 Y(this Vector3 vec)
    {
        return new Vector3(0, vec.y, 0);
    }

    public static Vector3 Z(this Vector3 vec)
    {
        return new Vector3(0, 0, vec.z);
    }

    public static Vector3 XY(this Vector3 vec)
    {
        return new Vector3(vec.x, vec.y, 0);
    }

    public static Vector3 XZ(this Vector3 vec)
    {
        return new Vector3(vec.x, 0, vec.z);
    }

    public static Vector3 YZ(this Vector3 vec)
    {
        return new Vector3(0, vec.y, vec.z);
    }

    /// <summary>
    /// Named components come from vec and the rest from replacement. Example: (1,2,3).X((7,8,9))
    /// gives (1,8,9).
    /// </summary>
    public static Vector3 X(this Vector3 vec, Vector3 replacement)
    {
        return new Vector3(vec.x, replacement.y, replacement.z);
    }

    public static Vector3 Y(this Vector3 vec, Vector3 replacement)
    {
        return new Vector3(replacement.x, vec.y, replacement.z);
    }

    public static Vector3 Z(this Vector3 vec, Vector3 replacement)
    {
        return new Vector3(replacement.x, replacement.y, vec.z);
    }

    /// <summary>
    /// Example: (1,2,3).XY((7,8,9)) gives (1,2,9).
    /// </summary>
    public static Vector3 XY(this Vector3 vec, Vector3 replacement)
    {
        return new Vector3(vec.x, vec.y, replacement.z);
    }

    public static Vector3 XZ(this Vector3 vec, Vector3 replacement)
    {
        return new Vector3(vec.x, replacement.y, vec.z);
    }

    public static Vector3 YZ(this Vector3 vec, Vector3 replacement)
    {
        return new Vector3(replacement.x, vec.y, vec.z);
    }

    /// <summary>
    /// The float fills the one component not named. Example: (1,2,3).XY(5) gives (1,2,5), and XZ(5)
    /// gives (1,5,3).
    /// </summary>
    public static Vector3 XY(this Vector3 vec, float replacement)
    {
        return new Vector3(vec.x, vec.y, replacement);
    }

    public static Vector3 XZ(this Vector3 vec, float replacement)
    {
        return new Vector3(vec.x, replacement, vec.z);
    }

    public static Vector3 YZ(this Vector3 vec, float replacement)
    {
        return new Vector3(replacement, vec.y, vec.z);
    }

    /// <summary>
    /// Returns a component-wise copy.
    /// </summary>
    public static Vector3 XYZ(this Vector3 vec)
    {
        return new Vector3(vec.x, vec.y, vec.z);
    }
}
