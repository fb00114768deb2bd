/*
 * Drives the quest panel UI by filling a fixed set of quest rows with localized descriptions.
 * Quest progress and opening the panel both lead to RefreshSingleQuestViews, which reports whether
 * any shown quest is done. While the panel is open, done quests are completed through QuestManager
 * and their rows animate to the next quest. While it is closed, the button icon blinks instead. A
 * nested provider builds each description from a pattern chosen by quest type and by the
 * location's range.
 */
using System;
using System.Linq;
using DG.Tweening;
using CymeFen;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class QuestView : MonoBehaviour
{
    private static QuestView m_instance;

    [Header("Main UI")]
    public GameObject questPanel;
    public Button openCloseQuestPanel;
    public Sprite notificationOff;
    public Sprite notificationOn;
    public float blinkTotal;
    /// <summary>
    /// Positive while blinking and zero when off; ShowNotification treats the sign as the on/off
    /// state.
    /// </summary>
    private float blinkTimer;

    [Header("Single Views")]
    public SingleQuestView[] singleViews;
    public GameObject noMoreQuests;

    public static QuestView Instance {
        get {
            // Unity's overloaded bool test is false for a destroyed object, so a stale cache
            // triggers a new scene search; the result is null if no QuestView exists.
            m_instance = m_instance ? m_instance : FindObjectOfType<QuestView>();
            return m_instance;
        }
    }

    void Start() {
        // Assignment, not +=, so this replaces any other handler stored in OnQuestProgress.
        QuestManager.Instance.OnQuestProgress = RefreshSingleQuestViews;

        GameScenesController.Instance.OnActivateLocation += idLocation => {
            // The range is set before opening the panel, so the refreshed rows already use that
            // location's description overrides.
            QuestDescriptionProvider.CurrentRange = idLocation;
            ShowQuestPanel(true);
        };

        openCloseQuestPanel.onClick.AddListener(() =>
        {
            VSound.Play(VSound.TAP_CLIP_NAME, false, true);
            ShowQuestPanel(!questPanel.activeSelf);
        });
    }

    void Update() {
        // Counts down and swaps between the on and off sprites each time blinkTotal elapses. If
        // blinkTotal is zero or negative, the timer stays non-positive after the first swap and
        // blinking stops.
        if (blinkTimer > 0) {
            blinkTimer -= Time.deltaTime;

            if (blinkTimer <= 0) {
                openCloseQuestPanel.image.sprite = openCloseQuestPanel.image.sprite == notificationOn ? notificationOff : notificationOn;
                blinkTimer = blinkTotal;
            }
        }
    }
    
    /// <summary>
    /// Rows are matched by position to the quests left after dropping None-type ones, and leftover
    /// rows are permanently hidden. If the row count differs from the unfiltered quest count, it
    /// logs an error and changes nothing. Example: three rows and quests Reload, None, Shoot fill
    /// rows 0 and 1 and hide row 2.
    /// </summary>
    private void RefreshSingleQuestViews() {
        var quests = QuestManager.Instance.currentQuests;

        if (singleViews.Length != quests.Count) {
            Debug.LogError($"SingleViews[] !~ ModelQuests[] : {singleViews.Length} != {quests.Count}");
            return;
        }

        var notEmptyQuests = quests.Where(x => x.type != QuestManager.QuestType.None).ToList();

        var finished = false;
        for (var i = 0; i < notEmptyQuests.Count; i++) {
            singleViews[i].Show(notEmptyQuests[i], out var result);
            finished |= result;
        }
        
        for (var i = notEmptyQuests.Count; i < singleViews.Length; i++) {
            singleViews[i].IsPermanentlyHidden = true;
        }

        noMoreQuests.SetActive(notEmptyQuests.Count == 0);
        
        // With the panel open, finished quests are completed at once and their rows animated. With
        // it closed, only the blinking starts, and completion waits until the panel is next
        // opened.
        if (finished) {
            if (questPanel.activeSelf) {
                CheckFinishedAndNewQuests();
            }
            else {
                ShowNotification(true);
            }
        }
    }

    /// <summary>
    /// Closing only hides the panel. Opening refreshes rows and stops blinking. It then rebuilds
    /// each bottom layout so sizes are correct in the same frame, and finally completes finished
    /// quests, whose swap animations call RefreshSingleQuestViews again.
    /// </summary>
    public void ShowQuestPanel(bool flag) {
        questPanel.SetActive(flag);

        if (!flag) return;
        
        RefreshSingleQuestViews();
        ShowNotification(false);

        foreach (var view in singleViews) {
            LayoutRebuilder.ForceRebuildLayoutImmediate(view.bottomLayout);
        }

        CheckFinishedAndNewQuests();
    }
    
    private void ShowNotification(bool flag) {
        // Returns early when the requested state already holds, so an already blinking button
        // keeps its current timer.
        if (blinkTimer > 0 == flag) return;
        
        if (flag) {
            blinkTimer = blinkTotal;
            openCloseQuestPanel.image.sprite = notificationOn;
        }
        else {
            blinkTimer = 0;
            openCloseQuestPanel.image.sprite = notificationOff;
        }
    }

    private void CheckFinishedAndNewQuests() {
        List<int> finishedQuests;
        // Each reported index selects a row in singleViews directly, and that row's swap ends by
        // calling RefreshSingleQuestViews.
        QuestManager.Instance.CompleteQuests(out finishedQuests);

        foreach (var i in finishedQuests) {
            singleViews[i].SwitchToNextQuest(RefreshSingleQuestViews);
        }
    }
    
    /// <summary>
    /// Builds a description from a pattern of parts joined by '%'. The amount, ad reward, times
    /// word, coin word and parameter codes are replaced, and every other part is used as a
    /// localization key.
    /// </summary>
    private static class QuestDescriptionProvider {
        private const int RANGE_CANS = 2;
        
        private enum Parts { Separator, Amount, AdsReward, Times, Money, Param }

        private static readonly Dictionary<Parts, string> code = new Dictionary<Parts, string>
        {
            {Parts.Separator, "%"},
            {Parts.Amount, "N"},
            {Parts.AdsReward, "ADS_N"},
            {Parts.Times, "TIMES"},
            {Parts.Money, "G"},
            {Parts.Param, "P"},
        };

        private static readonly Dictionary<QuestManager.QuestType, string> defaultPatterns =
            new Dictionary<QuestManager.QuestType, string>
            {
                {
                    QuestManager.QuestType.None, string.Empty
                },
                {
                    QuestManager.QuestType.Bullseye,
                    string.Join(code[Parts.Separator],
                        new[] {"quest_bullseye", code[Parts.Amount], code[Parts.Times]})
                },
                {
                    QuestManager.QuestType.Reload,
                    string.Join(code[Parts.Separator],
                        new[] {"quest_reload", code[Parts.Amount], code[Parts.Times]})
                },
                {
                    QuestManager.QuestType.VideoAds,
                    string.Join(code[Parts.Separator],
                        new[] {"quest_video", code[Parts.AdsReward], code[Parts.Money]})
                },
                {
                    QuestManager.QuestType.Money,
                    string.Join(code[Parts.Separator],
                        new[] {"quest_money", code[Parts.Amount], code[Parts.Money]})
                },
                {
                    QuestManager.QuestType.Shoot,
                    string.Join(code[Parts.Separator],
                        new[] {"quest_shoot", code[Parts.Amount], code[Parts.Times], "quest_shoot_from", code[Parts.Param]})
                },
                {
                    QuestManager.QuestType.BuySkin,
                    string.Join(code[Parts.Separator],
                        new[] {"quest_buyskin", code[Parts.Param]})
                },
            };

        /// <summary>
        /// Per-range overrides: in range 2, Bullseye quests use the 'quest_bullseye_cans' key
        /// instead of 'quest_bullseye'.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<QuestManager.QuestType, string>> exceptions =
            new Dictionary<int, Dictionary<QuestManager.QuestType, string>>
            {
                {
                    RANGE_CANS, new Dictionary<QuestManager.QuestType, string>
                    {
                        {
                            QuestManager.QuestType.Bullseye,
                            string.Join(code[Parts.Separator],
                                new[] {"quest_bullseye_cans", code[Parts.Amount], code[Parts.Times]})
                        }
                    }
                }
            };
        
        public static int CurrentRange { get; set; }
        
        public static string Get(QuestManager.QuestInfo quest) {
            // Uses the override for CurrentRange and the quest type if one exists, else the
            // default pattern; a type missing from defaultPatterns throws KeyNotFoundException.
            var pattern = exceptions.ContainsKey(CurrentRange) && exceptions[CurrentRange].ContainsKey(quest.type)
                             ? exceptions[CurrentRange][quest.type]
                             : defaultPatterns[quest.type];
            
            return Format(quest, pattern);
        }

        private static string Format(QuestManager.QuestInfo quest, string pattern) {
            var dLoc = DLocalizationManager.Instance;
            // Example: Reload with requirement 5 splits into 'quest_reload', 'N' and 'TIMES'.
            // These become the localized reload text, a highlighted '5' and the times_regular
            // text, joined by spaces.
            var codes = pattern.Split(new[] {code[Parts.Separator]}, StringSplitOptions.None);
            
            Func<string, string> highlight = s => $"<color=#00ffc0>{s}</color>";
            
            for (var i = 0; i < codes.Length; i++)
            {
                if (codes[i] == code[Parts.Amount])
                {
                    codes[i] = highlight(quest.requirement.ToString());
                }
                else if (codes[i] == code[Parts.AdsReward])
                {
                    codes[i] = highlight(Setting.Instance.db.coinForAds.ToString());
                }
                else if (codes[i] == code[Parts.Times])
                {
                    // The last two digits pick the form. Anything ending in 1 but not 11 gets
                    // times_1 (21 does). A tens digit of 1 always falls to times_regular, so 11 to
                    // 19 and 111 do too. Otherwise, times_234 is used when the last digit passes
                    // In(2, 3, 4).
                    if (quest.requirement / 10 % 10 != 1 && quest.requirement % 10 == 1)
                    {
                        codes[i] = dLoc.GetLocalText("times_1");
                    }
                    else if (quest.requirement / 10 % 10 != 1 && (quest.requirement % 10).In(2, 3, 4))
                    {
                        codes[i] = dLoc.GetLocalText("times_234");
                    }
                    else
                    {
                        codes[i] = dLoc.GetLocalText("times_regular");
                    }
                }
                else if (codes[i] == code[Parts.Money])
                {
                    // For video-ad quests, the coin word agrees with the ad reward rather than the
                    // requirement, using the same digit rule as the times word.
                    var money = quest.type == QuestManager.QuestType.VideoAds
                        ? Setting.Instance.db.coinForAds
                        : quest.requirement;
                    
                    if (money / 10 % 10 != 1 && money % 10 == 1)
                    {
                        codes[i] = dLoc.GetLocalText("coins_1");
                    }
                    else if (money / 10 % 10 != 1 && (money % 10).In(2, 3, 4))
                    {
                        codes[i] = dLoc.GetLocalText("coins_234");
                    }
                    else
                    {
                        codes[i] = dLoc.GetLocalText("coins_regular");
                    }
                }
                else if (codes[i] == code[Parts.Param])
                {
                    codes[i] = highlight(GetParamString(quest.type, quest.typeParam));
                }
                else
                {
                    codes[i] = dLoc.GetLocalText(codes[i]);
                }
            }
            
            return string.Join(" ", codes);
        }

        /// <summary>
        /// Shoot quests name a weapon through key 'weapon_&lt;param&gt;', and BuySkin quests name a
        /// camo through 'camo_&lt;param&gt;' wrapped in quotes. Other types log an error and give
        /// an empty string.
        /// </summary>
        private static string GetParamString(QuestManager.QuestType questType, int typeParam) {
            var dLoc = DLocalizationManager.Instance;
            
            if (questType == QuestManager.QuestType.Shoot) {
                return dLoc.GetLocalText("weapon_" + typeParam);
            }
            if (questType == QuestManager.QuestType.BuySkin) {
                return "\"" + dLoc.GetLocalText("camo_" + typeParam) + "\"";
            }
            
            Debug.LogError($"Неизвестный параметр квеста {questType}: {typeParam}.");
            return string.Empty;
        }
    }

    [Serializable]
    public class SingleQuestView
    {
        public GameObject parent;
        public Text descriptionText;
        public RectTransform bottomLayout;
        public Text progressText;
        public Text rewardText;
        public GameObject isDoneCheckmark;
        
        private bool m_isPermanentlyHidden;
        /// <summary>
        /// The setter also toggles the row object, and the swap's final callback reads it, so a row
        /// hidden during the animation stays hidden.
        /// </summary>
        public bool IsPermanentlyHidden {
            get => m_isPermanentlyHidden;
            set {
                m_isPermanentlyHidden = value;
                parent.SetActive(!value);
            }
        }

        /// <summary>
        /// Counts as done only when progress exactly equals requirement. The layout is rebuilt
        /// immediately so the bottom row fits the new texts this frame.
        /// </summary>
        public void Show(QuestManager.QuestInfo quest, out bool isDone)
        {
            descriptionText.text = QuestDescriptionProvider.Get(quest).ToUpperInvariant();
            progressText.text = quest.progress + " / " + quest.requirement;
            rewardText.text = QuestManager.Instance.rewardAmount.ToString();

            LayoutRebuilder.ForceRebuildLayoutImmediate(bottomLayout);

            isDone = quest.progress == quest.requirement;
            isDoneCheckmark.SetActive(isDone);
        }

        private Sequence switchSq;
        public void SwitchToNextQuest(TweenCallback OnReadyToRefresh) {
            var sq = DOTween.Sequence();

            // A swap requested while this row's previous swap is still active waits one second
            // before it starts.
            if (switchSq != null && switchSq.IsActive()) {
                sq.AppendInterval(1);
            }
            
            sq.AppendCallback(() => {
                // Clones the row as the next sibling, strips markup from the clone's texts and
                // hides the original. After 0.6 s, OnReadyToRefresh updates the hidden original.
                // The clone then fades out and slides left 100 units over 0.2 s. Finally the clone
                // is destroyed and the original, zeroed to transparent here, fades in over 0.2 s.
                var newParent = Instantiate(parent, parent.transform.parent);
                newParent.SetActive(true);

                var fadingGraphics = parent.GetComponentsInChildren<Graphic>();
                var movingGraphics = newParent.GetComponentsInChildren<Graphic>();
                
                newParent.GetComponentsInChildren<Text>().ToList().ForEach(t => PoorText(t));
                
                // Requires a LayoutGroup under the row; otherwise the null result makes this line
                // throw.
                LayoutRebuilder.ForceRebuildLayoutImmediate(newParent.GetComponentInChildren<LayoutGroup>().transform as RectTransform);

                newParent.transform.SetSiblingIndex(parent.transform.GetSiblingIndex() + 1);
                
                parent.SetActive(false);
                
                switchSq = DOTween.Sequence();
                switchSq.AppendInterval(0.6f);
                switchSq.AppendCallback(OnReadyToRefresh);
                
                var fadeSq = DOTween.Sequence();
                foreach (var graphic in movingGraphics) {
                    fadeSq.Insert(0, graphic.DOFade(0, 0.2f));
                    fadeSq.Insert(0, graphic.transform.DOBlendableLocalMoveBy(-100 * Vector3.right, 0.2f));
                }
                
                switchSq.Append(fadeSq);

                var appearingSq = DOTween.Sequence();
                appearingSq.AppendCallback(() =>
                {
                    Destroy(newParent);
                    parent.SetActive(!IsPermanentlyHidden);
                });
                
                foreach (var graphic in fadingGraphics) {
                    graphic.color = graphic.color.WithAlpha(0);
                    appearingSq.Insert(0, graphic.DOFade(1, 0.2f));
                }
                
                switchSq.Append(appearingSq);
                
                // Clearing the field on kill lets the next swap start without the one-second wait.
                switchSq.OnKill(() => {
                    switchSq = null;
                });
            });
        }

        /// <summary>
        /// Removes tags from the end: each pass cuts from the last '&lt;' to the last '&gt;'.
        /// Example: 'HIT &lt;color=#00ffc0&gt;5&lt;/color&gt; TIMES' loses '&lt;/color&gt;', then
        /// '&lt;color=#00ffc0&gt;', giving 'HIT 5 TIMES'.
        /// </summary>
        private void PoorText(Text uiText) {
            var text = uiText.text;

            var i = text.LastIndexOf('<');
            while (i >= 0)
            {
                var j = text.LastIndexOf('>');
                text = text.Remove(i, j - i + 1);
                i = text.LastIndexOf('<');
            }

            uiText.text = text;
        }
    }
}
