/*
 * Settings for the roulette's final settle: curve, duration and overshoot in item widths.
 */
using System;
using UnityEngine;

/// <summary>
/// 挑戦ライブ抽選演出エフェクトST
/// </summary>
[Serializable]
public class HpCycleAutoLiveRouletteEndEffect
{
	public AnimationCurve				effectCurve;
	public float						effectTime;
	public float						targetDiff;
}
