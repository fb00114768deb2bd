/*
 * Keeps named pools of prefab instances carrying VItem: GetItem reuses the first item whose
 * isActive is false or instantiates a new one, and RemoveItem drops an item from its pool and
 * destroys its GameObject. Awake must run before any static call, since it builds the static
 * poolList, routes VItem.destroyEvent into RemoveItem, and, when timeAutoClearPool is positive,
 * starts periodic pruning of idle items. Items find their pool through nameItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class VPool : MonoBehaviour
{
    [Header("Настройки")] public float timeAutoClearPool;

    public List<Pool> poolSetupList;
    public static List<Pool> poolList;

    void Awake()
    {
        // The list is new but the Pool objects are shared, so items added at run time also appear
        // in the inspector's Pool instances.
        poolList = new List<Pool>(poolSetupList);

        VItem.destroyEvent.Subscribe(x => { RemoveItem(x); }).AddTo(this);

        // timeAutoClearPool is the idle age in seconds, not the timer period; the check runs every
        // 10 seconds and ends with this component via AddTo.
        if (timeAutoClearPool > 0)
            Observable.Interval(TimeSpan.FromSeconds(10)).Subscribe(_ => { ClearNotUseItemPool(); }).AddTo(this);
    }

    private static VItem AddItem(Pool pool)
    {
        var newObj = Instantiate(pool.prefab, pool.parent);
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localPosition = Vector3.zero;

        // The prefab must carry a VItem; nameItem is set so RemoveItem can locate the pool later.
        var item = newObj.GetComponent<VItem>();
        item.nameItem = pool.name;
        pool.items.Add(item);
        return item;
    }

    public static VItem GetItem(string namePool, bool enable = true)
    {
        var sourcePool = poolList.FirstOrDefault(x => x.name == namePool);
        if (sourcePool == null) return null;

        var checkItem = sourcePool.items.FirstOrDefault(x => !x.isActive.Value);

        if (checkItem != null)
        {
            // A reused item moves to the end of its parent's child order. With enable its
            // GameObject is switched on; otherwise only isActive is set, marking it taken.
            checkItem.transform.SetAsLastSibling();
            if (enable) checkItem.gameObject.SetActive(true);
            else checkItem.isActive.Value = true;
            return checkItem;
        }
        else
        {
            return AddItem(sourcePool);
        }
    }

    public static void RemoveItem(VItem itm, bool isDestroy = true)
    {
        var findPool = poolList.FirstOrDefault(x => x.name == itm.nameItem);

        // An item whose nameItem matches no pool is left undestroyed.
        if (findPool == null) return;

        findPool.items.Remove(itm);
        Destroy(itm.gameObject);
    }

    public void ClearNotUseItemPool()
    {
        var time = Time.time;

        var destroeList = new List<VItem>();

        // Items qualify when inactive in the hierarchy, idle for at least timeAutoClearPool
        // seconds since lastUseTime, and not isNotDestroy; they are gathered first because
        // RemoveItem shrinks pool.items.
        foreach (var pool in poolList)
            for (var i = 0; i < pool.items.Count; i++)
                if (!pool.items[i].gameObject.activeInHierarchy &&
                    time - pool.items[i].lastUseTime >= timeAutoClearPool &&
                    !pool.items[i].isNotDestroy)
                {
                    destroeList.Add(pool.items[i]);
                }

        foreach (var itm in destroeList)
        {
            RemoveItem(itm);
        }
    }

    [Serializable]
    public class Pool
    {
        public string name;
        public GameObject prefab;
        public Transform parent;
        public List<VItem> items;
    }
}
