/*
 * Keeps the player's save as a singleton that survives scene loads. The first read of Instance
 * finds the component and runs Init, which loads the save from PlayerPrefs or builds one from the
 * db catalogue, then upgrades it. Init also mirrors the coin count into the reactive COIN and
 * reports coin gains to quests. Lock state is a list of string keys, either nameObj+id or the same
 * key with a 0-7 variant prefix. The query and update methods read and write those keys, and the
 * update methods save after every change.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
#pragma warning disable 414

public class Setting : MonoBehaviour
{
    public bool isScene;

    public AccountBase ab;
    public DataBase db;
    public GameBase gb;

    public DataSave ds;
    public IntReactiveProperty COIN = new IntReactiveProperty();

    private static Setting m_instance;
    /// <summary>
    /// The getter assigns m_instance before calling Init, so the Instance reads inside LoadProgress
    /// and the migrations return this same object instead of searching again.
    /// </summary>
    public static Setting Instance
    {
        get
        {
            if (!m_instance)
            {
                m_instance = FindObjectOfType<Setting>();
                if (m_instance != null) m_instance.Init();
            }

            return m_instance;
        }
    }

    private void Awake()
    {
        // Only the object that the getter resolved survives scene loads; any other Setting
        // destroys itself.
        if (Instance == this)
            DontDestroyOnLoad(gameObject);
        else
            Destroy(gameObject);
    }

    private void Init()
    {
        ds = LoadProgress();

        // COIN is seeded from the save first, so the write-back below keeps ds.coin current until
        // the next save.
        COIN.Value = ds.coin;
        COIN.Subscribe(x => ds.coin = COIN.Value).AddTo(this);
		// Pairwise pairs each coin value with the one before it, and only gains reach the Money
		// quest: 100 to 150 registers 50, while 150 to 120 registers nothing.
		COIN.Pairwise().Subscribe(x =>
        {
        	int coin = x.Current - x.Previous;
        	if (coin > 0) {
        		QuestManager.Instance.RegisterProgress(QuestManager.QuestType.Money, coin);
        	}
        }).AddTo(this);
    }

    private DataSave LoadProgress()
    {
        // A new save locks every item with a nonzero cost. A "part" gets eight prefixed keys, so
        // id 3 gives "0part3" to "7part3". A "range" item is left to DataVersion2, and any other
        // item gets one key.
        if (!PlayerPrefs.HasKey("data"))
        {
            DataSave data = new DataSave();
            data.coin = 0;
            data.version = 0;
            Debug.Log("NEW DATA");
            data.itemLockList = new List<DataSave.ItemLock>();

            List<DataBase.ItemLock> ls = Setting.Instance.db.lockList;

            foreach (var item in ls)
            {
                // The duplicate test compares the unprefixed key, so it only filters out repeated
                // non-part items.
                if (data.itemLockList.Count == 0 || data.itemLockList.All(x => x.nameObjId != item.nameObj + item.id)) {
                    if (item.cost != 0)
                    {
                        if (item.nameObj == "part") {
                            for (int i = 0; i < 8; i++) {
                                data.itemLockList.Add(new DataSave.ItemLock((i + item.nameObj + item.id).ToString(), true));
                            }
                        } else {
                            if (item.nameObj != "range")
                                data.itemLockList.Add(new DataSave.ItemLock(item.nameObj + item.id, true));
                        }
                    }
                }
            }
            data.partEquipLis = new List<DataSave.PartSet>();
	        for (int i = 0; i < 8; i++) {
	        	data.partEquipLis.Add(new DataSave.PartSet(new List<int>()));
	        }

	        DataVersion1(data);
	        DataVersion2(data);

            PlayerPrefsSerializer.Save("data", data);
            return data;
        }
        else
        {
            DataSave data = (DataSave)PlayerPrefsSerializer.Load("data");

            // The migrations are cumulative: a version 0 save runs both, and a version 1 save runs
            // only the second.
            if (data.version < 2) {
            	if (data.version < 1) {
            		DataVersion1(data);
            	}

            	DataVersion2(data);
            }

            // For camo ids 1-6, if the count of still-locked variant entries falls between 0 and 8
            // with the borders excluded, those entries are unlocked.
            for (int j = 1; j < 7; j++) {
                string camoX = "camo" + j;
                List<DataSave.ItemLock> itemList = data.itemLockList.Where(x => x.nameObjId.Contains(camoX) && x.nameObjId != camoX && x.isLock).ToList();

                if (itemList.Count.InBetween(0, 8, IComparableExtensions.CompareMode.ExcludeBorders)) {
                    itemList.ForEach(x => x.isLock = false);
                }
            }

            PlayerPrefsSerializer.Save("data", data);
            return data;
        }
    }

    /// <summary>
    /// Adds eight camo equip slots set to 0, and eight locked variant keys, such as "0camo2", for
    /// every camo whatever its cost.
    /// </summary>
    private void DataVersion1(DataSave ds) {
    	ds.camoEquipList = new List<int>();
		for (int i = 0; i < 8; i++) {
        	ds.camoEquipList.Add(0);
        }

        List<DataBase.ItemLock> ls = Setting.Instance.db.lockList.Where(x => x.nameObj == "camo").ToList();
        foreach (DataBase.ItemLock item in ls) {
        	for (int j = 0; j < 8; j++) {
				ds.itemLockList.Add(new DataSave.ItemLock(j + item.nameObj + item.id, true));
			}
        }

        ds.version = 1;
    }

    private void DataVersion2(DataSave ds) {
    	// Adds a locked key for each priced range item, which LoadProgress skips when it builds a
    	// new save.
    	List<DataBase.ItemLock> ls = Setting.Instance.db.lockList.Where(x => x.nameObj == "range").ToList();
        foreach (DataBase.ItemLock item in ls) {
        	if (item.cost != 0)
            	ds.itemLockList.Add(new DataSave.ItemLock(item.nameObj + item.id, true));
        }

        ds.version = 2;
    }

    public void SaveProgress()
    {
        PlayerPrefsSerializer.Save("data", ds);
    }

    private void OnApplicationPause()
    {
        SaveProgress();
    }

    private void OnApplicationQuit()
    {
        SaveProgress();
    }


    /// <summary>
    /// Reads as locked only when a matching entry exists and is locked; unknown keys count as open.
    /// </summary>
    public bool GetSaveLockValue(string nameObjId)
    {
        return ds.itemLockList.Any(x => x.nameObjId == nameObjId && x.isLock);
    }

    /// <summary>
    /// Variant form: choose 3 with "part5" checks "3part5".
    /// </summary>
    public bool GetSaveLockValue(string nameObjId, int choose)
    {
        return ds.itemLockList.Any(x => x.nameObjId == choose + nameObjId && x.isLock);
    }

    /// <summary>
    /// Returns the first catalogue cost that matches both name and id. With no match it logs a
    /// warning and returns 0, which VButtonLock treats as open.
    /// </summary>
    public int GetCostValue(string nameObj, int id = 0)
    {
        foreach (var item in db.lockList)
        {
            if (item.id == id && nameObj == item.nameObj)
            {
                return item.cost;
            }
        }

        Debug.LogWarning("Цена не найдена <b>" + nameObj + " " + id + "</b>");
        return 0;
    }


    /// <summary>
    /// Changes only the first entry with the key and ignores unknown keys, but saves either way;
    /// with the default flag the call unlocks.
    /// </summary>
    public void OnLockSaveItem(string nameObjId, bool isLock = false)
    {
        if (ds.itemLockList.Any(x => string.Equals(x.nameObjId, nameObjId)))
        {
            ds.itemLockList.First(x => string.Equals(x.nameObjId, nameObjId)).isLock = isLock;
        }

        Debug.Log("Lock Save: " + nameObjId + " isLock: " + isLock);
        SaveProgress();
    }

    /// <summary>
    /// Camo names switch all eight variants together and ignore choose; any other name changes only
    /// the entry prefixed with choose.
    /// </summary>
    public void OnLockSaveItem(string nameObjId, bool isLock, int choose)
    {
        if (nameObjId.Contains("camo")) {
            for (int i = 0; i < 8; i++) {
                if (ds.itemLockList.Any(x => x.nameObjId == i + nameObjId)) {
                    ds.itemLockList.First(x => x.nameObjId == i + nameObjId).isLock = isLock;
                }
            }
        } else {
            if (ds.itemLockList.Any(x => x.nameObjId == choose + nameObjId)) {
                ds.itemLockList.First(x => x.nameObjId == choose + nameObjId).isLock = isLock;
            }
        }

        SaveProgress();
    }

    public void OnLockAllItem() {
        foreach (var item in ds.itemLockList) {
            item.isLock = false;
        }

        SaveProgress();
    }
}
