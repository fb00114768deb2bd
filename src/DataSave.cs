/*
 * Serializable save record holding the coin balance, a version number, lock flags keyed by a
 * string id, equipped part indices grouped per set, and equipped camo indices.
 */
using System.Collections.Generic;

[System.Serializable]
public class DataSave
{
    public int coin;
    public int version;
    public List<ItemLock> itemLockList;
    public List<PartSet> partEquipLis;
    public List<int> camoEquipList;


    [System.Serializable]
    public class ItemLock
    {
        // id       
        public string nameObjId;

        public bool isLock;

        public ItemLock(string nameObjId, bool isLock)
        {
            this.nameObjId = nameObjId;
            this.isLock = isLock;
        }
    }

    [System.Serializable]
    public class PartSet
    {
        public List<int> numEquipPart;

        public PartSet(List<int> numEquipPart)
        {
            // Keeps the caller's list instance rather than a copy, so later changes to that list
            // show up in this set.
            this.numEquipPart = numEquipPart;
        }
    }
}
