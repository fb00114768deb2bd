/*
 * Removes its own game object as soon as it wakes.
 */
using UnityEngine;

public class AdsBannerDestroy : MonoBehaviour
{
    public bool isDestroy;

    void Awake()
    {
        Destroy(gameObject);
    }
}
