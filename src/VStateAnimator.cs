/*
 * Moves its transform between keyframes in stateList by a float stateValue: the integer part picks
 * two neighbouring states and the fraction blends their local position, Euler rotation and scale.
 * Change runs on each stateValue change while enabled and once more on disable; TweenAnimator
 * drives stateValue with a DOTween float tween. The static helpers search all loaded
 * VStateAnimator objects, inactive ones and assets included, keeping those with isScene, and match
 * them by nameObj.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;

public class VStateAnimator : MonoBehaviour
{
    [System.Serializable]
    public struct State
    {
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;
        
        public State(Vector3 pos, Vector3 rot, Vector3 scale)
        {
            this.pos = pos;
            this.rot = rot;
            this.scale = scale;
        }
    }

    public bool isScene = true;
    public string nameObj;
    public List<State> stateList;
    public FloatReactiveProperty stateValue;

    private Tween mainTween;

    void OnEnable()
    {
        // TakeUntilDisable ends the subscription on disable, so re-enabling adds one fresh
        // subscription; its first emission applies the pose at once.
        stateValue.TakeUntilDisable(this).Subscribe(x => { Change(); });
    }

    void OnDisable()
    {
        Change();
    }

    public void Change()
    {
        var tmpState = Mathf.FloorToInt(stateValue.Value);
        // At exactly the last index the pair would run past the list, so it steps back one: with 3
        // states and value 2.0, tmpState becomes 1, sub1 0, sub2 1, giving state 2.
        if (tmpState > 0 && tmpState == stateList.Count - 1 && stateValue.Value == tmpState) tmpState--;

        // Values above the last index, negatives, or fewer than two states leave the transform
        // unchanged.
        if (stateList.Count <= tmpState + 1 || stateValue.Value < 0)
        {
            return;
        }

        // Weights sum to 1: value 1.25 gives sub1 0.75, sub2 0.25. Rotation blends Euler angles
        // numerically, not along the shortest arc.
        var sub1 = (1 - stateValue.Value) + tmpState;
        var sub2 = stateValue.Value - tmpState;

        transform.localPosition =
            stateList[tmpState].pos * sub1 + stateList[tmpState + 1].pos * sub2;

        transform.localRotation = Quaternion.Euler(
            stateList[tmpState].rot * sub1 + stateList[tmpState + 1].rot * sub2);

        transform.localScale =
            stateList[tmpState].scale * sub1 + stateList[tmpState + 1].scale * sub2;
    }

    public void TweenAnimator(float time, float start, float end, Ease easy, bool isCurrentPos)
    {
        // A running tween is killed first so two never write stateValue together; isCurrentPos
        // starts from the present value, ignoring start.
        if (mainTween != null) mainTween.Kill();
        mainTween = DOVirtual.Float(isCurrentPos ? stateValue.Value : start, end, time, val => { stateValue.Value = val; })
                             .SetEase(easy);
    }

    public static void SetStateValue(string nameAnim, float valueAnim)
    {
        var tmpList =
            Resources.FindObjectsOfTypeAll<VStateAnimator>()
                     .Where(x => x.isScene)
                     .ToList();

        // Only animators active in the hierarchy are set here, while PlayAnima also tweens
        // inactive ones.
        var findList = tmpList.FindAll(x => x.nameObj == nameAnim && x.gameObject.activeInHierarchy);

        foreach (var state in findList)
        {
            state.stateValue.Value = valueAnim;
        }
    }

    public static void PlayAnima(string nameAnim, float time, float start, float end, Ease easy = Ease.Linear, bool isCurrentPos = true)
    {
        var tmpList =
            Resources.FindObjectsOfTypeAll<VStateAnimator>()
                     .Where(x => x.isScene)
                     .ToList();

        var findList = tmpList.FindAll(x => x.nameObj == nameAnim);

        foreach (var state in findList)
        {
            state.TweenAnimator(time, start, end, easy, isCurrentPos);
        }
    }

    public static VStateAnimator FindAnimator(string nameAnim)
    {
        var tmpList =
            Resources.FindObjectsOfTypeAll<VStateAnimator>()
                     .Where(x => x.isScene)
                     .ToList();


        VStateAnimator find = tmpList.FirstOrDefault(x => x.nameObj == nameAnim);

        return find;
    }
}
