/*
 * Holds one AP coefficient for a target and its term; ValidateTerm checks the current client time
 * against that term.
 */
using System;
using UnityEngine;

// クエストに対して消費APに適用される各種係数のリストを取得.
[Serializable]
public class HpResponseQuestCoefficient
{
	// ID.
	public int			id;
	// 対象物理名.
	public string		targetType = string.Empty;
	// 獲得対象物理名に対応する対象ID.
	public int			targetId;
	// 消費AP係数.
	public float		apCoefficient;
	// 適用開始日時.
	public long			startAt;
	// 適用終了日時.
	public long			endAt;

	// 適用期間内かどうか.
	public bool ValidateTerm()
	{
		long		_serverTime = HpDef.GetCurrentClientTime();
		// Both ends are inclusive: with startAt 100 and endAt 200, time 200 is still valid.
		return ( this.startAt <= _serverTime && _serverTime <= this.endAt );
	}
}
