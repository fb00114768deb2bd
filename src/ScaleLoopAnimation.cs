/*
 * Sets the start scale, then tweens to endScale and back indefinitely with sine easing, taking
 * loopTime seconds for each direction.
 */
using DG.Tweening;
using UnityEngine;
using CymeFen;

[Note(NoteAttribute.NoteType.Update, "Update_02")]
public class ScaleLoopAnimation : MonoBehaviour {
    public Vector3 startScale;
    public Vector3 endScale;
    public float loopTime;
    
    void Start() {
        transform.localScale = startScale;
        transform.DOScale(endScale, loopTime).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
}
