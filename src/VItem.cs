/*
 * Gathers RectTransform, Image, Text and Button references from an object and all of its
 * descendants, including inactive ones, and serves them by object name. Awake fills the list, and
 * the getters refill it when it is empty, then return the first entry whose name matches, with
 * "self" meaning the root. isActive follows the enabled state and, unless isNotDestroy is set,
 * each change stamps lastUseTime; DestroyItem announces the item on a static stream before
 * destroying it.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System.Linq;
using UnityEngine.UI;
using System;

public class VItem : MonoBehaviour
{
    [Header("Настройки")]
    public string nameItem;
    public bool isTakeRect = true;
    public bool isTakeImage;
    public bool isTakeText;
    public bool isTakeBtn;
    [HideInInspector]
    public int numberTypeItem;
    public bool isFixed;
    public bool isUseScreenControl;
    public bool isNotDestroy;
    [Header("Парметры")]
    public BoolReactiveProperty isActive;
    public bool isEngaged;
    [HideInInspector]
    public float lastUseTime; // Время последнего использования
    [Header("Ресурсы")]
    public List<Res> res;
    public static Subject<VItem> destroyEvent = new Subject<VItem>();

    void Awake()
    {
        TakeRes();
        // The property emits its current value on subscribe, so lastUseTime is also stamped here;
        // isNotDestroy is read at each change, not once.
        isActive.Where(b => !isNotDestroy).Subscribe(_ =>
            {
                lastUseTime = Time.time;
            })
            .AddTo(this);
    }

    public void TakeRes()
    {
        // Rebuilt from scratch, so repeated calls never duplicate entries.
        res.Clear();

        Transform[] All = transform.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < All.Length; i++)
        {
            RectTransform r = null;
            Image img = null;
            Text t = null;
            Button btn = null;

            if (isTakeRect) { r = All[i].GetComponent<RectTransform>(); }
            if (isTakeImage) { img = All[i].GetComponent<Image>(); }
            if (isTakeText) { t = All[i].GetComponent<Text>(); }
            if (isTakeBtn) { btn = All[i].GetComponent<Button>(); }

            // An entry is added for every transform once any flag is set, even with null
            // components, which lets the getters tell a missing object from a missing component;
            // with all flags off the list stays empty and each getter call rescans.
            if (isTakeRect || isTakeImage || isTakeText || isTakeBtn)
            {
                // Only the root is named "self", and it comes first, so a child also called "self"
                // is never reached by that name; for duplicate child names the first in hierarchy
                // order wins.
                res.Add(new Res(All[i].gameObject == gameObject ? "self" : All[i].name, r, img, t, btn));
            }
        }
    }

    void OnEnable()
    {
        isActive.Value = true;
    }

    void OnDisable()
    {
        isActive.Value = false;
    }

    public void DestroyItem()
    {
        // Destroy takes effect at the end of the frame, so subscribers still see a live object.
        destroyEvent.OnNext(this);
        Destroy(gameObject);
    }

    public RectTransform GetRect(string nameObject = "self")
    {
        if (res.Count == 0)
        {
            TakeRes();
        }
        // Logs and returns null both when no entry has the name and when that entry lacks a
        // RectTransform; the other getters follow the same pattern.
        Res r = res.FirstOrDefault(x => x.nameObject == nameObject);
        if (r == null)
        {
            Debug.Log("Не найден объект <color=#ff4444><b>" + nameObject + "</b></color>");
            return null;
        }

        if (r.rect == null)
        {
            Debug.Log("Не найден <color=#ffff44>RectTransform</color> у объекта <color=#ff4444><b>" + nameObject + "</b></color>");
            return null;
        }

        return r.rect;
    }

    public Image GetImage(string nameObject = "self")
    {
        if (res.Count == 0)
        {
            TakeRes();
        }
        Res r = res.FirstOrDefault(x => x.nameObject == nameObject);
        if (r == null)
        {
            Debug.Log("Не найден объект <color=#ff4444><b>" + nameObject + "</b></color>");
            return null;
        }

        if (r.image == null)
        {
            Debug.Log("Не найден <color=#ffff44>Image</color> у объекта <color=#ff4444><b>" + nameObject + "</b></color>");
            return null;
        }

        return r.image;
    }

    public Text GetText(string nameObject = "self")
    {
        if (res.Count == 0)
        {
            TakeRes();
        }
        Res r = res.FirstOrDefault(x => x.nameObject == nameObject);
        if (r == null)
        {
            Debug.Log("Не найден объект <color=#ff4444><b>" + nameObject + "</b></color>");
            return null;
        }

        if (r.txt == null)
        {
            Debug.Log("Не найден <color=#ffff44>Text</color> у объекта <color=#ff4444><b>" + nameObject + "</b></color>");
            return null;
        }

        return r.txt;
    }

    public Button GetBtn(string nameObject = "self")
    {
        if (res.Count == 0)
        {
            TakeRes();
        }
        Res r = res.FirstOrDefault(x => x.nameObject == nameObject);
        if (r == null)
        {
            Debug.Log("Не найден объект <color=#ff4444><b>" + nameObject + "</b></color>");
            return null;
        }

        if (r.btn == null)
        {
            Debug.Log("Не найден <color=#ffff44>Button</color> у объекта <color=#ff4444><b>" + nameObject + "</b></color>");
            return null;
        }

        return r.btn;
    }

    [Serializable]
    public class Res
    {
        public string nameObject;
        public RectTransform rect;
        public Image image;
        public Text txt;
        public Button btn;

        public Res(string nameObject, RectTransform rect, Image image, Text txt, Button btn)
        {
            this.nameObject = nameObject;
            this.rect = rect;
            this.image = image;
            this.txt = txt;
            this.btn = btn;
        }
    }
}
