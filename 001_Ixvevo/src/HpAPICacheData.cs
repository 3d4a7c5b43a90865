/*
 * Keeps one shared instance, created on first use, that owns a fixed table of response caches
 * keyed by HpDef.eRESPONSE_CACHE. Each static getter looks up its entry in that table and casts it
 * to the concrete cache type. The cache objects are built together with the instance and then
 * kept, so callers read and change the same objects every time. Resetting a cache goes through
 * that cache's own clear or set methods, because no method here replaces a table entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each getter casts by key, so every key and its concrete cache class must stay paired in the
/// table below.
/// </summary>
public class HpAPICacheData
{
	/// <summary>
	/// APIレスポンスキャッシュテーブル
	/// </summary>
	private Dictionary<HpDef.eRESPONSE_CACHE, HpAPICacheTableBase> mbrAPICacheTables = new Dictionary<HpDef.eRESPONSE_CACHE, HpAPICacheTableBase>()
	{
		// リソースプレフィクス
		{ HpDef.eRESPONSE_CACHE.RESOURCEP,				new HpAPICacheResourcep() },

		// [Saiko-live]
		{ HpDef.eRESPONSE_CACHE.SAIKO_LIVE,				new HpAPICacheSaikoLive() },

		// [Marathon]
		{ HpDef.eRESPONSE_CACHE.MARATHON,				new HpAPICacheMarathon() },

		// [Quests]
		{ HpDef.eRESPONSE_CACHE.QUESTS,					new HpAPICacheQuests() },

		// [LoginBonus]
		{ HpDef.eRESPONSE_CACHE.LOGIN_BONUS,			new HpAPICacheLoginBonus() },

		// QuestCoefficients
		{ HpDef.eRESPONSE_CACHE.QUEST_COEFFICIENTS,		new HpAPICacheQuestCoefficients() },
	};

	#region シングルトン
	/// <summary>
	/// Null until the first getter call, which creates the instance and, through the field
	/// initializer, all six cache objects.
	/// </summary>
	private static HpAPICacheData I = null;
	private static HpAPICacheData GetInstance()
	{
		// Only the first call creates the instance; later calls return the same object, so cached
		// data lasts as long as this static field does.
		if (I == null)
		{
			I = new HpAPICacheData();
		}
		return I;
	}

	// リソースプレフィクス
	public static HpAPICacheResourcep GetPCache() { return (HpAPICacheResourcep)GetInstance().mbrAPICacheTables[HpDef.eRESPONSE_CACHE.RESOURCEP]; }

	// [Saiko-live]
	public static HpAPICacheSaikoLive GetSaikoLiveCache() { return (HpAPICacheSaikoLive)GetInstance().mbrAPICacheTables[HpDef.eRESPONSE_CACHE.SAIKO_LIVE]; }

	// [Marathon]
	public static HpAPICacheMarathon GetMarathonCache() { return (HpAPICacheMarathon)GetInstance().mbrAPICacheTables[HpDef.eRESPONSE_CACHE.MARATHON]; }

	// [Quests]
	public static HpAPICacheQuests GetQuestsCache() { return (HpAPICacheQuests)GetInstance().mbrAPICacheTables[HpDef.eRESPONSE_CACHE.QUESTS]; }

	// [LoginBonus]
	public static HpAPICacheLoginBonus GetLoginBonusCache() { return (HpAPICacheLoginBonus)GetInstance().mbrAPICacheTables[HpDef.eRESPONSE_CACHE.LOGIN_BONUS]; }

	// Quest Coefficients
	public static HpAPICacheQuestCoefficients GetQuestCoefficientsCache() { return (HpAPICacheQuestCoefficients)GetInstance().mbrAPICacheTables[HpDef.eRESPONSE_CACHE.QUEST_COEFFICIENTS]; }
	#endregion
}
