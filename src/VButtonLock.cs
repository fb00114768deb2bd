/*
 * Adds lock state to VButton. numLock is 0 when open, 1 when locked behind an ad and 2 when locked
 * behind coins. Clicks with this button's name and id arrive through the shared onClick. Locked
 * items open a VAdsPopup: mode 3 unlocks by ad, mode 2 buys with coins, and mode 1 offers coins
 * for an ad when the player has too few. Confirming updates Setting, while open items are
 * forwarded on onClickLockButton. With chooseID set, the keys and costs refer to one prefixed
 * variant.
 */
using UnityEngine;
using UniRx.Triggers;
using UniRx;
using UnityEngine.UI;
#pragma warning disable 414

public class VButtonLock : VButton
{
    [Header("Закрытая кнопка")]
    [Header("Объекты")]

    public Image lockImage;
    public GameObject coinObj;
    public Text costText;
    [Header("Настройки")]
    public bool isScene = false;

    [Tooltip("0-Открыто -1-Закрыто рекламой 2-Закрыто монетой")]
    public int cost = 0;
    public int typeButton = 0;

    public static Subject<VButtonLock> onClickLockButton = new Subject<VButtonLock>();

    [HideInInspector] public IntReactiveProperty numLock = new IntReactiveProperty();
    public int chooseID = -1;

    /// <summary>
    /// This hides VButton's OnEnable, so it calls SetOnEnable itself before reading the catalogue
    /// cost.
    /// </summary>
    void OnEnable()
    {
        SetOnEnable();

        cost = Setting.Instance.GetCostValue(nameObject, id);

        if(chooseID < 0)
        {
            // The item is open when cost is 0 or no locked entry exists; otherwise the sign of
            // cost decides. A locked item costing 150 gives 2, and one costing -1 gives 1.
            numLock.Value = (cost == 0 || !Setting.Instance.GetSaveLockValue(nameObject + id) ? 0 : cost > 0 ? 2 : 1);

            onClick
            .Where(x => x.nameObject == nameObject && x.id == id)
            .TakeUntilDisable(gameObject).Subscribe(__ =>
            {
                if (Setting.Instance.GetSaveLockValue(nameObject + id))
                {
                    // Only typeButton 0 offers unlocking; other types ignore clicks on locked
                    // items.
                    if (typeButton == 0)
                    {
                        if (cost == -1)
                        {
                            VAdsPopup.Init(3);
                            // Take(1) handles one confirmation per popup. Setting numLock to 0
                            // refreshes the view through the subscription below.
                            VAdsPopup.eventOk.Take(1).Subscribe(_ =>
                            {
                                Setting.Instance.OnLockSaveItem(nameObject + id);
                                numLock.Value = 0;
                            }).AddTo(VAdsPopup.disPopup);
                        }
                        else if (Setting.Instance.COIN.Value >= cost)
                        {
                            VAdsPopup.Init(2, 0, cost);
                            VAdsPopup.eventOk.Take(1).Subscribe(_ =>
                            {
                                // Lowering COIN updates ds.coin through Setting's write-back, and
                                // OnLockSaveItem then saves the item as unlocked.
                                Setting.Instance.COIN.Value -= cost;
                                Setting.Instance.OnLockSaveItem(nameObject + id);
                                numLock.Value = 0;
                            }).AddTo(VAdsPopup.disPopup);
                        }
                        else
                        {
                            VAdsPopup.Init(1, Setting.Instance.db.coinForAds, cost, Setting.Instance.COIN.Value);
                            VAdsPopup.eventOk.Take(1).Subscribe(_ =>
                            {
                                // The item stays locked, so the player must click again to buy it.
                                // The coin gain also reaches the Money quest through Setting's
                                // pairing.
                                Setting.Instance.COIN.Value += Setting.Instance.db.coinForAds;
                                Setting.Instance.SaveProgress();

                                QuestManager.Instance.RegisterProgress(QuestManager.QuestType.VideoAds, 1);
                            }).AddTo(VAdsPopup.disPopup);
                        }
                    }
                }
                else
                {
                    // Items that are already open are forwarded on onClickLockButton.
                    onClickLockButton.OnNext(this);
                }
            });
        } else
        {
            // The cost comes from the PartItem's costList at chooseID, and the keys carry chooseID
            // as a prefix: chooseID 2 for camo id 4 reads "2camo4".
            cost = GetComponent<PartItem>().costList[chooseID];
            numLock.Value = (cost == 0 || !Setting.Instance.GetSaveLockValue(nameObject + id, chooseID) ? 0 : cost > 0 ? 2 : 1);

            onClick
            .Where(x => x.nameObject == nameObject && x.id == id)
            .TakeUntilDisable(gameObject).Subscribe(__ =>
            {
                if (Setting.Instance.GetSaveLockValue(nameObject + id, chooseID))
                {
                    if (typeButton == 0)
                    {
                        if (cost == -1)
                        {
                            VAdsPopup.Init(3);
                            VAdsPopup.eventOk.Take(1).Subscribe(_ =>
                            {
                                // For camo this unlocks all eight variants at once, and only camo
                                // registers BuySkin progress.
                                Setting.Instance.OnLockSaveItem(nameObject + id, false, chooseID);
                                if (nameObject == "camo") {
                                    QuestManager.Instance.RegisterProgress(QuestManager.QuestType.BuySkin, id, 1);
                                }
                                numLock.Value = 0;
                            }).AddTo(VAdsPopup.disPopup);
                        }
                        else if (Setting.Instance.COIN.Value >= cost)
                        {
                            VAdsPopup.Init(2, 0, cost);
                            VAdsPopup.eventOk.Take(1).Subscribe(_ =>
                            {
                                Setting.Instance.COIN.Value -= cost;
                                Setting.Instance.OnLockSaveItem(nameObject + id, false, chooseID);
                                if (nameObject == "camo") {
                                    QuestManager.Instance.RegisterProgress(QuestManager.QuestType.BuySkin, id, 1);
                                }
                                numLock.Value = 0;
                            }).AddTo(VAdsPopup.disPopup);
                        }
                        else
                        {
                            VAdsPopup.Init(1, Setting.Instance.db.coinForAds, cost, Setting.Instance.COIN.Value);
                            VAdsPopup.eventOk.Take(1).Subscribe(_ =>
                            {
                                Setting.Instance.COIN.Value += Setting.Instance.db.coinForAds;
                                Setting.Instance.SaveProgress();

                                QuestManager.Instance.RegisterProgress(QuestManager.QuestType.VideoAds, 1);
                            }).AddTo(VAdsPopup.disPopup);
                        }
                    }
                }
                else
                {
                    onClickLockButton.OnNext(this);
                }
            });
        }

        // The property emits its current value on subscribe, so SetView runs once at once and
        // again on each lock change.
        numLock.TakeUntilDisable(gameObject).Subscribe(x =>
        {
            SetView();
        });
    }

    public void SetView()
    {
        // The lock icon shows only for state 1 and the coin badge only for state 2. The cost text
        // is written in every state, including -1.
        if (typeButton == 0)
        {
            if (lockImage != null)
            {
                lockImage.gameObject.SetActive(numLock.Value == 1);
            }

            if (coinObj != null)
            {
                coinObj.gameObject.SetActive(numLock.Value == 2);
            }

            if (costText != null)
            {
                costText.text = cost.ToString();
            }
        }
    }
}
