/*
 * Plays a list of sprites on an Image as a frame animation, each frame shown for a random time
 * between its min and max. Enabling resets to the first frame at full white and starts a chain of
 * one-shot timers, each of which schedules the next; disabling disposes the pending timer. With a
 * nonzero loopCount, the image fades out and the object deactivates after that many passes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;
using System;

public class VAnimator : MonoBehaviour
{
    /// <summary>
    /// Zero loops forever; 2 with three frames stops after the sixth frame ends.
    /// </summary>
    public int loopCount;
    [HideInInspector]
    public UnityEngine.UI.Image image;
    public List<Frame> frameList;
    [HideInInspector]
    public int currentFrame;
    [HideInInspector]
    public int currentLoopCount;
    CompositeDisposable dis;

    void OnEnable()
    {
        dis = new CompositeDisposable();
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        currentFrame = 0;
        currentLoopCount = 0;
        image.color = Color.white;
        PlayAnima();
    }

    void OnDisable()
    {
        StopAnima();
    }

    public void StopAnima()
    {
        dis.Clear();
    }

    /// <summary>
    /// Needs a non-empty frameList; each call shows the current frame and arms one timer, which
    /// advances the frame and calls this again.
    /// </summary>
    public void PlayAnima()
    {
        image.sprite = frameList[currentFrame].sprite;
        Observable.Timer(System.TimeSpan.FromSeconds(UnityEngine.Random.Range(frameList[currentFrame].timeMin, frameList[currentFrame].timeMax)))
            .Subscribe(_ =>
            {
                currentFrame++;
                if (currentFrame >= frameList.Count)
                {
                    currentFrame = 0;
                    currentLoopCount++;
                    if (loopCount != 0)
                    {
                        if (currentLoopCount >= loopCount)
                        {
                            image.DOFade(0, 0.2f);
                            Observable
                                .Timer(System.TimeSpan.FromSeconds(0.2f))
                                .Subscribe(__ =>
                                {
                                    gameObject.SetActive(false);
                                });
                            return;
                        }
                    }
                }
                PlayAnima();

            })
            .AddTo(dis);

    }

    [Serializable]
    public class Frame
    {
        public Sprite sprite;
        public float timeMin;
        public float timeMax;
    }
}
