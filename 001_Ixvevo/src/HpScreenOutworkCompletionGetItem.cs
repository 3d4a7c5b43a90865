/*
 * Picks the effect matching the reward count (3 rewards use itemGetEffects[2]), shows only that
 * one and fills it with the rewards and fan count. Play then plays it, so SetData must run before
 * Play.
 */
using System;
using UnityEngine;

public class HpScreenOutworkCompletionGetItem : MonoBehaviour
{
	public void SetData(HpResponseOutworkReceiveReward[] pRewards, int sAcquireFanCount)
	{
		this.mbrCurrentEffect = this.itemGetEffects[pRewards.Length - 1];
		this.mbrCurrentEffect.SetData(pRewards, sAcquireFanCount);
		for (int i = 0; i < this.itemGetEffects.Length; i++)
		{
			this.itemGetEffects[i].gameObject.SetActive(pRewards.Length - 1 == i);
		}
	}

	public void Play(Action cbFinish)
	{
		this.mbrCurrentEffect.Play(cbFinish, null);
	}

	public HpScreenOutworkCompletionItemList[] itemGetEffects;

	private HpScreenOutworkCompletionItemList mbrCurrentEffect;
}
