/*
 * Offers static calls that show or hide shooting targets through the operator enabled most
 * recently, acting by its range type. STANDARD plays 'target_<index>' animations, LIGHT switches
 * lights, and CANS does nothing. With no operator enabled, the calls return at once and GetTargets
 * gives a shared empty list.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class TargetsAnimatorOperator : MonoBehaviour
{
    private static TargetsAnimatorOperator activeOperator;
    
    [Header("Move Targets Animators")]
    public List<VStateAnimator> vStateAnimators;

    [Space]
    public RangeType rangeType;

    [Header("Light Range")]
    public Light mainLight;
    public Light[] targetLights;
    
    /// <summary>
    /// Returns the operator's own list rather than a copy.
    /// </summary>
    public static List<VStateAnimator> GetTargets => activeOperator != null ? activeOperator.vStateAnimators : emptyList;
    private static readonly List<VStateAnimator> emptyList = new List<VStateAnimator>();

    public static void EnableTarget(int index) {
        if (activeOperator == null) return;

        switch (activeOperator.rangeType) {
            case RangeType.STANDARD:
                VStateAnimator.PlayAnima("target_" + index, 0.3f, 1f, 0, Ease.Linear);
                break;
            case RangeType.LIGHT:
                for (var i = 0; i < activeOperator.targetLights.Length; i++) {
                    // Lights only the light at index; an index outside the array leaves every
                    // target light off.
                    activeOperator.targetLights[i].enabled = i == index;
                }
                break;
            case RangeType.CANS:
                
                break;
        }
    }
    public static void EnableAllTargets(bool flag = true) {
        if (activeOperator == null) return;

        var n = GetTargets.Count;
        
        switch (activeOperator.rangeType) {
            case RangeType.STANDARD:
                for (var i = 0; i < n; i++) {
                    VStateAnimator.PlayAnima("target_" + i, 0.3f, flag ? 1f : 0, flag ? 0f : 1f, Ease.Linear, true);
                }
                break;
            case RangeType.LIGHT:
                // Every target light is switched off either way; flag only controls the main
                // light.
                for (var i = 0; i < activeOperator.targetLights.Length; i++) {
                    activeOperator.targetLights[i].enabled = false;
                }

                activeOperator.mainLight.enabled = flag;

                break;
            case RangeType.CANS:
                
                break;
        }
    }
    
    void OnEnable() {
        // Each enable makes this the operator used by the static calls, and disabling does not
        // clear it.
        activeOperator = this;
    }
    
    [System.Serializable]
    public enum RangeType { STANDARD, LIGHT, CANS }
}
