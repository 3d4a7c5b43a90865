/*
 * Holds one play's scoring results: bonuses, total score, chain and per-judgement note counts,
 * rank, difficulty, the card IDs used, QTE judgement values and a flag for a suspended song.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpRhythmResultParams
{
	/// <summary>
	/// Starts at 1 rather than 0 when never assigned.
	/// </summary>
	public int					sMusicLevel = 1;										// プレイヤーに選ばれた曲の難易度
	/// <summary>
	/// チェイン数のボーナス
	/// </summary>
	public int					sChainBonus;
	/// <summary>
	/// フィーバーのボーナス
	/// </summary>
	public int					sFeverBonus;
	/// <summary>
	/// エキストラライブのボーナス
	/// </summary>
	public int					sExtraBonus;
	public int					sTotalScore;
	public int					sMaxChainCount;
	public int					sTotalNotesCount;
	public int					sLostCount;
	public int					sMissCount;
	public int					sGoodCount;
	public int					sGreatCount;
	public int					sPerfectCount;
	public OrDef.eRANK_TYPE		eRankType;
	public OrDef.eDIFFICULTY	eDifficulty;
	// 編成中のカードから、使用された同じIDのカードのID
	public List<List<int>>		pSelectedCardId;
	// QTE判定値を輸送するリスト(判定順[0~10])
	public List<int>			pQteValueList;

	// 楽曲中断フラグ。
	public bool					bSuspended;
}
