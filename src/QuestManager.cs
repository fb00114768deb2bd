/*
 * Gives out the quests of a serialized chain, in order, into a fixed number of slots. The game
 * reports progress through RegisterProgress; CompleteQuests pays each finished slot's reward and
 * fills the slot with the chain's next quest, or with a quest of type None once the chain is used
 * up. Each slot's place in the chain and progress, and the chain's next place, are kept in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
	private const string PREFS_NEXT = "QuestNext";
	private const string PREFS_SLOT = "QuestSlot";
	private const string PREFS_PROGRESS = "QuestProgress";

	private static QuestManager m_instance;
	public static QuestManager Instance
	{
		get
		{
			if (!m_instance)
			{
				m_instance = FindObjectOfType<QuestManager>();
				if (m_instance != null) m_instance.Load();
			}

			return m_instance;
		}
	}

	public enum QuestType
	{
		None,
		Bullseye,
		Reload,
		VideoAds,
		Money,
		Shoot,
		BuySkin
	}

	[Serializable]
	public class QuestInfo
	{
		public QuestType type;
		public int requirement;
		public int progress;
		// Shoot: the weapon index; BuySkin: the camo id.
		public int typeParam;
	}

	public List<QuestInfo> chain;
	public int slotCount = 3;
	public int rewardAmount = 100;

	public List<QuestInfo> currentQuests { get; private set; }

	public Action OnQuestProgress;

	// The chain index each slot holds, -1 for a slot whose chain was used up.
	private int[] slotIndices;
	private int nextIndex;
	private bool completing;

	private void Load()
	{
		nextIndex = PlayerPrefs.GetInt(PREFS_NEXT, 0);
		slotIndices = new int[slotCount];
		currentQuests = new List<QuestInfo>();
		for (int i = 0; i < slotCount; i++)
		{
			if (!PlayerPrefs.HasKey(PREFS_SLOT + i))
			{
				PlayerPrefs.SetInt(PREFS_SLOT + i, nextIndex < chain.Count ? nextIndex++ : -1);
				PlayerPrefs.SetInt(PREFS_NEXT, nextIndex);
			}

			slotIndices[i] = PlayerPrefs.GetInt(PREFS_SLOT + i);
			currentQuests.Add(MakeQuest(slotIndices[i], PlayerPrefs.GetInt(PREFS_PROGRESS + i, 0)));
		}
	}

	private QuestInfo MakeQuest(int index, int progress)
	{
		if (index < 0 || index >= chain.Count)
			return new QuestInfo { type = QuestType.None };

		var q = chain[index];
		return new QuestInfo { type = q.type, requirement = q.requirement, typeParam = q.typeParam, progress = Mathf.Min(progress, q.requirement) };
	}

	/// <summary>
	/// For Shoot and BuySkin, value must equal the quest's typeParam and amount is added; for the
	/// other types value is the amount added. Progress stops at the requirement.
	/// </summary>
	public void RegisterProgress(QuestType type, int value = 1, int amount = 1)
	{
		if (type == QuestType.None) return;

		bool changed = false;
		for (int i = 0; i < currentQuests.Count; i++)
		{
			var q = currentQuests[i];
			if (q.type != type || q.progress >= q.requirement) continue;

			int add = value;
			if (type == QuestType.Shoot || type == QuestType.BuySkin)
			{
				if (value != q.typeParam) continue;
				add = amount;
			}

			q.progress = Mathf.Min(q.progress + add, q.requirement);
			PlayerPrefs.SetInt(PREFS_PROGRESS + i, q.progress);
			changed = true;
		}

		if (changed)
			OnQuestProgress?.Invoke();
	}

	/// <summary>
	/// Lists the slots whose quest reached its requirement, pays their rewards and gives them the
	/// chain's next quests. The reward coins count towards the Money quests on show, and the
	/// progress callback calls back here while paying: that nested call finds nothing.
	/// </summary>
	public void CompleteQuests(out List<int> finished)
	{
		finished = new List<int>();
		if (completing) return;

		for (int i = 0; i < currentQuests.Count; i++)
		{
			var q = currentQuests[i];
			if (q.type != QuestType.None && q.progress >= q.requirement)
				finished.Add(i);
		}

		if (finished.Count == 0) return;

		completing = true;
		Setting.Instance.COIN.Value += rewardAmount * finished.Count;
		completing = false;

		foreach (int i in finished)
		{
			slotIndices[i] = nextIndex < chain.Count ? nextIndex++ : -1;
			currentQuests[i] = MakeQuest(slotIndices[i], 0);
		}

		// The view shows the quests on show in its first rows and switches row i for slot i: the empty
		// slots go last.
		var order = Enumerable.Range(0, slotCount).OrderBy(i => slotIndices[i] < 0).ToList();
		currentQuests = order.Select(i => currentQuests[i]).ToList();
		slotIndices = order.Select(i => slotIndices[i]).ToArray();
		for (int i = 0; i < slotCount; i++)
		{
			PlayerPrefs.SetInt(PREFS_SLOT + i, slotIndices[i]);
			PlayerPrefs.SetInt(PREFS_PROGRESS + i, currentQuests[i].progress);
		}

		PlayerPrefs.SetInt(PREFS_NEXT, nextIndex);
	}
}
