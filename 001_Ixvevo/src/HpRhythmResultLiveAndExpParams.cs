/*
 * Two data holders for the live result screens: the first keeps the live type, chosen song set and
 * deck, and answers live-type questions by comparing liveType; the second bundles the producer and
 * idol level, experience, point and fan counters that the reward screen steps through.
 */
using System.Collections.Generic;

public class HpRhythmResultLiveParams
{
	public HpDef.eLIVE_TYPE		liveType;
	public HpSongSet			selectedSongSet;
	public HpUserDeck			deck;													// スキルの効果を含まない、実際の発動ステータス値は含まない値


	public bool IsStandardLive()
	{
		return (liveType == HpDef.eLIVE_TYPE.STANDARD);
	}
	public bool IsSaikoLive()
	{
		return (liveType == HpDef.eLIVE_TYPE.SAIKO_LIVE);
	}
	public bool IsEventLive()
	{
		return (liveType == HpDef.eLIVE_TYPE.MARATHON_EVENT);
	}
	public bool IsCycleLive()
	{
		return (liveType == HpDef.eLIVE_TYPE.CYCLE_EVENT);
	}
	public bool IsCycleAutoLive()
	{
		return (liveType == HpDef.eLIVE_TYPE.CYCLE_EVENT_AUTO);
	}
	/// <summary>
	/// True for both the manual and the auto cycle-event types.
	/// </summary>
	public bool IsEitherCycleLive()
	{
		return (IsCycleLive() || IsCycleAutoLive());
	}

	/// <summary>
	/// 通常ライブ/期間限定イベントライブなら絆・信頼経験値獲得可能
	/// </summary>
	/// <returns></returns>
	public bool CanAcquireKizunaAndTrustExp()
	{
		// Any other liveType value, SAIKO_LIVE included, gives false.
		return ( IsStandardLive()
			|| IsEventLive()
			|| IsEitherCycleLive() );
	}
}

public class HpRhythmResultExpParams
{
	public HpCountUpLvAndExp<HpMasterLevel>				pProducerExpCounter;		// プロデューサーのLvと経験値
	public HpFromToValue								pProducerPointCounter;		// プロデューサーのポイント
	public List<HpCountUpLvAndExp<HpMasterCardLevel>>	pIdolExpCounterList;		// アイドルのLvと経験値、絆
	public List<HpFromToValue>							pIdolFansCounterList;		// アイドルのファン
}
