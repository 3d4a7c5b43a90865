/*
 * Collects a stage result's total score, base and extra points, per-card scores and the applied
 * boost, with the list and boost created empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HpResponseEventStageResultInfo
{
	public int						totalScore;
	public int						basePoint;			// 基本点(コンテスト同順位ポイントを含む)
	public int						extraPoint;			// 追加点.

	public List<HpResponseEventStageScore>	scores = new List<HpResponseEventStageScore>();
	public HpResponseEventStageBoost		boost = new HpResponseEventStageBoost();
}
