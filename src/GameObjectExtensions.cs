/*
 * Adds a DontDestroyOnLoad that can reject objects sharing a name with a tracked one, and a
 * Destroy that also drops the object from tracking.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameObjectExtensions
{
    private static List<GameObject> ddolObjects = new List<GameObject>();

    public static void DontDestroyOnLoad(this GameObject go, bool preventCopiesWithSameName = false)
    {
        // Tracked objects that were destroyed compare false and are skipped, and so is the incoming
        // object itself. When another live tracked object shares the name and the flag is set, the
        // incoming object is destroyed instead of kept.
        if (preventCopiesWithSameName &&
            ddolObjects.Any(o => o && o != go && o.name.Equals(go.name)))
        {
            Object.DestroyImmediate(go);
        }
        else
        {
            UnityEngine.Object.DontDestroyOnLoad(go);
            if (!ddolObjects.Contains(go))
            {
                ddolObjects.Add(go);
            }
        }
    }

    public static void Destroy(this GameObject go)
    {
        UnityEngine.Object.Destroy(go);
        bool wasRemoved = ddolObjects.Remove(go);
    }
}
