/*
 * Caches the server's AP coefficients for main quests and works out the AP a quest costs. SetData
 * drops expired entries, keeps the earliest "Main::All" entry, and indexes chapter, area and quest
 * entries by quest key using the master tables. ApplyCoefficient lets an in-term "Main::All" entry
 * win over a per-quest one. CheckUpdate reports when the next start time or the earliest end time
 * has passed, so the caller can call ResetData, which runs SetData again on the stored response at
 * the current time. The two cached times are reset only by ClearData, which SetData calls.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HpAPICacheQuestCoefficients : HpAPICacheTableBase
{
	/// <summary>
	/// Compared with each coefficient's targetType, and any other value is ignored while the index
	/// is built.
	/// </summary>
	private const string c_MAIN_ALL = "Main::All";
	private const string c_MAIN_CHAPTER = "Main::Chapter";
	private const string c_MAIN_AREA = "Main::Area";
	private const string c_MAIN_QUEST = "Main::Quest";
	
	/// <summary>
	/// Format for the end time shown by GetCurrentEndAtString.
	/// </summary>
	private const string c_DATE_FORMAT = @"M/d  H:mm";

	private HpResponseQuestCoefficients mbrQuestCoefficients;
	/// <summary>
	/// The "Main::All" entry whose start equals the earliest start among all remaining entries, or
	/// null.
	/// </summary>
	private HpResponseQuestCoefficient mbrQuestCoefficientAll;
	/// <summary>
	/// Maps a main quest's keyId to the one coefficient that applies to it.
	/// </summary>
	private Dictionary<int, HpResponseQuestCoefficient> mbrTargetQuestSets = new Dictionary<int, HpResponseQuestCoefficient>();

	/// <summary>
	/// -1 means not yet computed, and 0 means no such time. Both are filled lazily by the
	/// GetMininum methods.
	/// </summary>
	private long mbrMinStartAt = -1;
	private long mbrMinEndAt = -1;

	public HpAPICacheQuestCoefficients()
	{
	}

	public void SetData(HpResponseQuestCoefficients pQuestCoefficients)
	{
		ClearData();
		
		// The parameter still holds the response after ClearData nulls the field, which is what
		// lets ResetData pass the field in.
		mbrQuestCoefficients = pQuestCoefficients;

		// Replaces the array on the response object itself, keeping entries whose end is now or
		// later. With the time at 1000, an entry ending at 900 is dropped and one ending at 1000
		// is kept.
		mbrQuestCoefficients.questCoefficients = mbrQuestCoefficients.questCoefficients.Where(coefficient => (HpDef.GetCurrentClientTime() <= coefficient.endAt)).ToArray();
		// With nothing left, the "Main::All" entry stays null and the index stays empty, so
		// ApplyCoefficient returns the base AP.
		if (mbrQuestCoefficients.questCoefficients.Length <= 0)
		{
			return;
		}

		// The minimum is taken over all entries, not only "Main::All" ones. With an area entry
		// starting at 100 and a "Main::All" entry starting at 200, the result is null.
		mbrQuestCoefficientAll = (mbrQuestCoefficients.questCoefficients
			.Where(coefficient => (coefficient.targetType == c_MAIN_ALL))
			.Where(coefficient => (coefficient.startAt == mbrQuestCoefficients.questCoefficients.Min(min => min.startAt)))
			.ElementAtOrDefault(0));

		HpMasterMainArea[] mstMainAreaArray = HpMasterManager.GetMasterDataMainAreas().Values.ToArray();
		HpMasterMainQuest[] mstMainQuestArray = HpMasterManager.GetMasterDataMainQuests().Values.ToArray();
		foreach (var coefficient in mbrQuestCoefficients.questCoefficients)
		{
			HpResponseQuestCoefficient pCoefficient = coefficient;
			IEnumerable<HpMasterMainQuest> targetQuestEnumerable = null;
			 
			// Chapter entries reach quests through the areas whose chapterId matches, area entries
			// match quest.areaId, and quest entries match the quest keyId.
			if (pCoefficient.targetType == c_MAIN_CHAPTER)
			{
				var pTargetAreas = mstMainAreaArray.Where(area => (area.chapterId == pCoefficient.targetId));
				targetQuestEnumerable = mstMainQuestArray.Where(quest => pTargetAreas.Any(area => ((int)area.keyId == quest.areaId)));
			}
			else if (pCoefficient.targetType == c_MAIN_AREA)
			{
				targetQuestEnumerable = mstMainQuestArray.Where(quest => quest.areaId == pCoefficient.targetId);
			}
			else if (pCoefficient.targetType == c_MAIN_QUEST)
			{
				targetQuestEnumerable = mstMainQuestArray.Where(quest => (int)quest.keyId == pCoefficient.targetId);
			}
			else
			{
				continue;
			}

			var targetQuestSets = targetQuestEnumerable.Select(quest => new KeyValuePair<int, HpResponseQuestCoefficient>((int)quest.keyId, pCoefficient));
			// When two coefficients cover the same quest, the one within its term is kept; otherwise
			// the first in server order stays.
			foreach (var kvp in targetQuestSets)
			{
				HpResponseQuestCoefficient existing;
				if (!mbrTargetQuestSets.TryGetValue(kvp.Key, out existing) || (!existing.ValidateTerm() && kvp.Value.ValidateTerm()))
				{
					mbrTargetQuestSets[kvp.Key] = kvp.Value;
				}
			}
		}
	}

	public HpResponseQuestCoefficients GetData()
	{
		return mbrQuestCoefficients;
	}

	public void ResetData()
	{
		SetData(mbrQuestCoefficients);
	}

	public void ClearData()
	{
		mbrQuestCoefficients = null;
		mbrQuestCoefficientAll = null;
		mbrTargetQuestSets.Clear();

		mbrMinStartAt = -1;
		mbrMinEndAt = -1;
    } 

	public bool ApplyCoefficient(HpMasterMainQuest pMstMainQuest, out int appliedAP)
	{
		// No cached response or no live entries means the base AP applies and false is returned.
		if (mbrQuestCoefficients == null || mbrQuestCoefficients.questCoefficients.Length <= 0)
		{
			appliedAP = pMstMainQuest.ap;
			return false;
		}

		// An in-term "Main::All" entry overrides any per-quest entry.
		if ((mbrQuestCoefficientAll != null) && mbrQuestCoefficientAll.ValidateTerm())
		{
			// Rounds down: AP 15 with coefficient 0.5 gives 7.5, which becomes 7.
			appliedAP = (int)Mathf.Floor(pMstMainQuest.ap * mbrQuestCoefficientAll.apCoefficient);
			return true;
		}

		HpResponseQuestCoefficient found = null;
		if (mbrTargetQuestSets.TryGetValue((int)pMstMainQuest.keyId, out found) && found.ValidateTerm())
		{
			appliedAP = (int)Mathf.Floor(pMstMainQuest.ap * found.apCoefficient);
			return true;
		}

		appliedAP = pMstMainQuest.ap;
		return false;
	}

	public bool CheckUpdate()
	{
		long startAt = GetMininumStartAt();
		long endAt = GetMininumEndAt();
		// A time of 0 means none and is skipped. Because both times stay cached, once this turns
		// true it stays true until SetData or ClearData recomputes them.
		if (((0 < startAt) && (startAt <= HpDef.GetCurrentClientTime())) || ((0 < endAt) && (endAt <= HpDef.GetCurrentClientTime())))
		{
			return true;
		}

		return false;
	}

	public bool IsCoefficientCurrentlyAvailable()
	{
		return (FindCurrentCoefficientData() != null);
	}

	public int GetCurrentCoefficientId()
	{
		HpResponseQuestCoefficient pCoefficient = FindCurrentCoefficientData();
		return pCoefficient != null ? pCoefficient.id : 0;
	}
	
	public float GetCurrentCoefficientValue()
	{
		HpResponseQuestCoefficient pCoefficient = FindCurrentCoefficientData();
		return pCoefficient != null ? pCoefficient.apCoefficient : 1f;
	}

	public string GetCurrentFractionString()
	{
		HpResponseQuestCoefficient pCoefficient = FindCurrentCoefficientData();
		// Prints the reciprocal as a float: 0.5 gives "1/2", and a coefficient whose reciprocal
		// isn't whole prints decimals.
		return pCoefficient != null ? "1/" + (1f / pCoefficient.apCoefficient) : string.Empty;
	}

	public string GetCurrentEndAtString()
	{
		HpResponseQuestCoefficient pCoefficient = FindCurrentCoefficientData();
		return pCoefficient != null ? HpDef.FormatDateToString(HpDef.ConvertUnixTimeToLocalTime(pCoefficient.endAt), c_DATE_FORMAT) : string.Empty;
	}

	private HpResponseQuestCoefficient FindCurrentCoefficientData()
	{
		if (mbrQuestCoefficients == null)
		{
			return null;
		}

		// Takes the first in-term entry in array order, whatever its target type.
		var coefficient = mbrQuestCoefficients.questCoefficients.FirstOrDefault(_coefficient => _coefficient.ValidateTerm());
		return coefficient;
	}

	private long GetMininumStartAt()
	{
		if (mbrQuestCoefficients == null)
		{
			return 0;
		}

		// Computed once, from start times still in the future. With the time at 500 and starts at
		// 400, 600 and 800, the result is 600; with none in the future it is 0.
		if (mbrMinStartAt == -1 && mbrQuestCoefficients.questCoefficients.Length > 0)
		{
			var lCurrentTime = HpDef.GetCurrentClientTime();
			var futureCoefficiens = mbrQuestCoefficients.questCoefficients.Where(coefficient => lCurrentTime < coefficient.startAt);
			if (futureCoefficiens.Count() > 0)
			{
				mbrMinStartAt = futureCoefficiens.Min(coefficient => coefficient.startAt);
			}
			else
			{
				mbrMinStartAt = 0;
			}
		}
		return mbrMinStartAt;
	}

	private long GetMininumEndAt()
	{
		if (mbrQuestCoefficients == null)
		{
			return 0;
		}

		if (mbrMinEndAt == -1 && mbrQuestCoefficients.questCoefficients.Length > 0)
		{
			// Entries that had already ended were removed in SetData, so this is the earliest end
			// still ahead as of that call.
			mbrMinEndAt = mbrQuestCoefficients.questCoefficients.Min(coefficient => coefficient.endAt);
		}
		return mbrMinEndAt;
	}
}
