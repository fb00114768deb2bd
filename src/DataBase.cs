/*
 * Unity asset holding per-item lock settings and coinForAds. QuestView shows coinForAds as the
 * video-ad quest reward and uses it to pick the coin word form.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataBase : ScriptableObject
{
    public List<ItemLock> lockList;
    public int coinForAds = 50;


    [System.Serializable]
    public class ItemLock
    {
        public string nameObj;

        public int id;

        [Tooltip("0_Открыто -1_Закрыто рекламой 2_Закрыто монетой")] public int cost;

        public ItemLock(string nameObj, int id, int cost)
        {
            this.nameObj = nameObj;
            this.id = id;
            this.cost = cost;
        }
    }

    [System.Serializable]
    public class ItemCoins
    {
        public string nameObj;

        public int id;

        public int cost;
    }
}
