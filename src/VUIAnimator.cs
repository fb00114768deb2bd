/*
 * Tweens a UI Image between preset states of anchored position, scale and color, chosen by an
 * integer state index. Each enable subscribes to the index until disable, and the property replays
 * its current value, so enabling also animates to the current state. Static helpers find animators
 * by name, including inactive ones, to switch state or snap to state 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using System.Linq;

public class VUIAnimator : MonoBehaviour
{
    public string nameAnimator;
    public bool isScene = true;
    /// <summary>
    /// Duration used when the index has no entry in stateList.
    /// </summary>
    public static float TIME_DEFAULT = 0.5f;
    public List<State> stateList;
    [HideInInspector]
    public UniRx.IntReactiveProperty state;
    [HideInInspector]
    public Image image;
    [HideInInspector]
    public RectTransform rectTrans;
    public Tween posTween;
    public Tween scaleTween;
    public Tween colorTween;

    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        // The first Init caches the Image and its RectTransform and resets the index to 0.
        if (image == null)
        {
            image = GetComponent<Image>();
            rectTrans = image.rectTransform;
            state.SetValueAndForceNotify(0);
        }
        state
            .TakeUntilDisable(gameObject)
            .Subscribe(Animation)
            .AddTo(this);
    }

    public void Animation(int x)
    {
        // An out-of-range index still stops running tweens but starts no new ones.
        if (stateList.Count > x && stateList[x].active) { gameObject.SetActive(true); }
        if (posTween != null && posTween.IsPlaying()) { posTween.Kill(); }
        if (scaleTween != null && scaleTween.IsPlaying()) { scaleTween.Kill(); }
        if (colorTween != null && colorTween.IsPlaying()) { colorTween.Kill(); }

        Ease ease = stateList.Count > x ? stateList[x].ease : DOTween.defaultEaseType;
        var time = stateList.Count > x ? stateList[x].time : TIME_DEFAULT;

        if (stateList.Count > x)
        {
            // A pos of (-1,-1), a scale of (-1,-1,-1) or a fully transparent black color marks a
            // channel the state leaves untouched.
            if (stateList[x].pos != Vector2.one * -1f)
            {
                posTween = rectTrans
                    .DOAnchorPos(stateList[x].pos, time)
                    .SetEase(ease);
            }
        }
        if (stateList.Count > x)
        {
            if (stateList[x].scale != Vector3.one * -1f)
            {
                scaleTween = rectTrans
                    .DOScale(stateList[x].scale, time)
                    .SetEase(ease);
            }
        }
        if (stateList.Count > x)
        {
            if (stateList[x].color != default(Color))
            {
                colorTween = image
                    .DOColor(stateList[x].color, time)
                    .SetEase(ease);
            }
        }

        // The hide check runs when the position tween completes and reads the index at that
        // moment, so a state switched to active meanwhile keeps the object shown; outside play
        // mode nothing is hidden.
        posTween?.OnComplete(() =>
        {
            if (stateList.Count > state.Value && !stateList[state.Value].active && Application.isPlaying)
            {
                gameObject.SetActive(false);
            }
        });
    }
    public static void SetState(string nameAnimator, int stateAnimator)
    {
        var All = Resources.FindObjectsOfTypeAll<VUIAnimator>()
            .Where(x => x.isScene).ToList();
        var list = All.FindAll(x => x.nameAnimator == nameAnimator);
        // Activating first runs OnEnable, whose subscription animates to the old index; the
        // assignment then animates to the new one, and assigning an equal value emits nothing
        // more.
        foreach (var l in list)
        {
            l.gameObject.SetActive(true);
            l.state.Value = stateAnimator;
        }
    }

    public static void SetDefault(string nameAnim)
    {
        // Only animators whose rectTrans is cached, that is ones already initialized, are snapped
        // to state 0 without tweening; isScene is not checked here.
        var All = Resources.FindObjectsOfTypeAll<VUIAnimator>()
            .Where(x => x.nameAnimator == nameAnim && x.stateList.Count > 0 && x.rectTrans != null)
            .ToList();

        foreach (var A in All)
        {
            if (A.stateList[0].pos != Vector2.one * -1f) A.rectTrans.anchoredPosition = A.stateList[0].pos;
            if (A.stateList[0].scale != Vector3.one * -1f) A.rectTrans.localScale = A.stateList[0].scale;
            if (A.stateList[0].color != default(Color)) A.image.color = A.stateList[0].color;
            A.state.Value = 0;
        }
    }
    [Serializable]
    public struct State
    {
        [SerializeField]
        public float time;
        public Vector2 pos;
        public Vector3 scale;
        public Color color;
        public Ease ease;
        public bool active;
        [HideInInspector]
        public Vector3 posWorld;

        public State(float time, Vector2 pos, Vector3 scale, Color color, Ease ease, bool active, Vector3 posWorld)
        {
            this.time = time;
            this.pos = pos;
            this.scale = scale;
            this.color = color;
            this.ease = ease;
            this.active = active;
            this.posWorld = posWorld;
        }
    }
}
