/*
 * Shows a short text message that fades in, stays for showTime seconds and fades out, and can be
 * triggered from anywhere through the static Show. Each new message cancels the previous hide
 * timer, so the latest message gets its full time.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class VToast : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private Text uiText;
    [SerializeField] float showTime = 1;
    float animaTime = .2f;
    
    private CompositeDisposable disTimer;
    private void Start()
    {
        // Hides the toast at scene start unless a message has already been shown.
        if (disTimer==null)
        {
            this.gameObject.SetActive(false);
        }
    }

    void SetStart()
    {
        if (canvasGroup==null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        if (disTimer==null)
        {
            disTimer = new CompositeDisposable();
        }

        if (uiText==null)
        {
            uiText = GetComponentInChildren<Text>();
        }

        canvasGroup.alpha = 0;
    }
    
    private void ShowToast(string msg)
    {

        this.gameObject.SetActive(true);
        SetStart();
        disTimer.Clear();
        uiText.text = msg;

        // SetUpdate(true) makes the fades run on unscaled time, so they still play while the game
        // is paused.
        canvasGroup.DOFade(1, animaTime).SetUpdate(true);
        
        // TakeUntilDisable drops the pending fade-out if the object is disabled first.
        Observable.Timer(TimeSpan.FromSeconds( showTime), Scheduler.MainThreadIgnoreTimeScale)
            .TakeUntilDisable(this)
            .Subscribe(_ =>
            {
                canvasGroup.DOFade(0, animaTime).SetUpdate(true);
            }).AddTo(disTimer);
        
    }
    
    public static void Show(string message)
    {
        // FindObjectsOfTypeAll also finds inactive objects. Requiring a scene name skips prefab
        // assets, which belong to no scene.
        var vToast = Resources.FindObjectsOfTypeAll<VToast>().FirstOrDefault(x => x.gameObject.scene.name != null);
        if (vToast)
            vToast.ShowToast(message);
        else
            Debug.LogError("Не могу найти toast");
    }
}
