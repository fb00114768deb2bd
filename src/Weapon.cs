/*
 * Holds a weapon's tuning values and scene references and drives its shot visuals and animator
 * switching. SetFree reparents the weapon, copies independentTransformRef's local pose and uses
 * animCtrlOne, while SetHandAnimator swaps in animCtrlHand. GetAimCameraTransform reads the camera
 * inside the scope part with id 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [System.Serializable]
    public struct Parts
    {
        public GameMode.GroupPart groupPart;
        public int id;
        public GameObject mainObj;
        public List<GameObject> dopObjList;
    }

    public enum TypeWeapon
    {
        pistol,
        smg,
        rifl,
        Laser
    }

    [Header("Настройки")] public int ammo;
    public int ammoPlus;
    public TypeWeapon typeWeapon;
    public bool isHammer;

    [Header("Тир")] public float timeShot = 0.2f;
    public Vector3 fireModeCamPositon;
    public Vector3 fireModeCamAimPositon;

    public List<Vector3> offsetAim;
    public List<Vector3> offsetCamAim;
    public GameObject aimCanvasObj;

    [Header("Объекты")] public Animator animator;
    public List<ParticleSystem> particleList;
    public Transform shellPath;
    public GameObject magazineObj;
    public List<Parts> partsList;

    [Header("Update 02")] public Transform independentTransformRef;
    public RuntimeAnimatorController animCtrlOne;
    public RuntimeAnimatorController animCtrlHand;
    public GameObject fieryShotEffect;
    public GameObject particleSmokePreset;

    public void SetHandAnimator()
    {
        animator.runtimeAnimatorController = animCtrlHand;
    }

    public void SetFree(Transform parent)
    {
        transform.parent = parent;
        // Copied after reparenting, so the pose is taken in the new parent's space.
        transform.localPosition = independentTransformRef.localPosition;
        transform.localRotation = independentTransformRef.localRotation;
        animator.runtimeAnimatorController = animCtrlOne;
    }

    public Transform GetAimCameraTransform()
    {
        // Parts is a struct, so without a scope part of id 1 this yields a default entry with null
        // mainObj.
        var scope = partsList.FirstOrDefault(p => p.groupPart == GameMode.GroupPart.scope && p.id == 1);
        return scope.mainObj.GetComponentInChildren<Camera>().transform;
    }

    public void PlayShotEffects(bool withFire)
    {
        if (withFire)
        {
            StartCoroutine(FireEffect());
        }
        // Each shot clones the smoke preset under the preset's parent and activates the clone,
        // leaving the preset itself unchanged.
        var smoke = Instantiate(particleSmokePreset, particleSmokePreset.transform.parent);
        smoke.SetActive(true);
    }

    private IEnumerator FireEffect()
    {
        fieryShotEffect.SetActive(true);
        // Two yields keep the flash shown for two frames before hiding it.
        yield return null;
        yield return null;
        fieryShotEffect.SetActive(false);
    }
}
