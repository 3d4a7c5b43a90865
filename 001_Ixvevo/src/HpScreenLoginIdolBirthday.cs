/*
 * Shows birthday login bonuses, one per screen instance, from a static list set by
 * SetInputParameter. Each Awake takes the entry at the shared index, advances the index and builds
 * a domain object for loading and logic. Start wires that domain's sprites, texts, voice and
 * button callbacks into the views. When the instance that took the last entry is destroyed, every
 * item sprite is unloaded and the list is cleared, so IsExistLoginBonus turns false.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class HpScreenLoginIdolBirthday : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances and reset to zero by SetInputParameter.
	/// </summary>
	private static int s_CURRENT_INDEX;
	private static List<HpResponseLoginBonuses> s_BIRTHDAY_LIST = null;
	public HpScreenLoginIdolBirthdayView view = null;
	public GameObject animObj = null;
	public Transform animRoot = null;
	public HpLoginBirthdayUnitBalloons commonBalloonSprite = default(HpLoginBirthdayUnitBalloons);
	public HpLoginBirthdayUnitBalloons[] unitBalloonSprites = null;
	[Serializable] public class HpLoginBirthdayUnitBalloons
	{
		public Sprite balloonA = null;
		public Sprite balloonB = null;
		public Sprite balloonC = null;
		public Material material = null; }
	private HpScreenLoginIdolBirthdayDomain mbrDomain = null;
	private HpScreenLoginBirthdayAnimView mbrAnimView = null;

	private void Awake()
	{
		// SetInputParameter must run first. Example: with 2 birthdays the first instance takes
		// entry 0 with nextAvailable true and the index becomes 1; the second takes entry 1 with
		// false, and the index becomes 2.
		var nextAvailable = s_CURRENT_INDEX + 1 < s_BIRTHDAY_LIST.Count;
		this.mbrDomain = new HpScreenLoginIdolBirthdayDomain(s_BIRTHDAY_LIST[s_CURRENT_INDEX], new HpUIServiceWithManager(), new HpMasterDataServiceWithManager(), nextAvailable);
		++s_CURRENT_INDEX;
		HpLoadingManager.SetLoadingProcessOnAwake(() =>
		{
			this.mbrDomain.CbLoading(HpLoadingManager.EndLoading);
		});
	}

	private void OnDestroy()
	{
		if (this.mbrDomain != null)
        {
			this.mbrDomain.Unload();
        }
		// Runs only once the last entry has been taken; with 2 birthdays that is when the index
		// reaches 2.
		if (s_CURRENT_INDEX >= s_BIRTHDAY_LIST.Count)
		{
			for (int i = 0; i < s_BIRTHDAY_LIST.Count; i++)
			{
				for (int j = 0; j < s_BIRTHDAY_LIST[i].receivedItems.Count; j++)
				{
					s_BIRTHDAY_LIST[i].receivedItems[j].UnloadItemSprite();
				}
			}
			s_BIRTHDAY_LIST = null;
		}
	}

	private void Start()
	{
		this.mbrDomain.PlayBgm();
		this.mbrAnimView = this.mbrDomain.CreateAnimObj(this.animObj, this.animRoot);
		this.view.SetButtonClickUp(this.mbrDomain.CbButtonClickUp);
		this.mbrDomain.GetBackGround(this.view.SetBgSprite);
		this.mbrDomain.GetCharacterSprite(this.mbrAnimView.SetStandingSprite);
		this.mbrDomain.GetCardSprite(this.mbrAnimView.SetCardSprite);
		this.mbrDomain.GetBirthdayCharacterNameSprite(this.mbrAnimView.SetCharaNameSprite);
		this.mbrDomain.GetBirthdayCakeNameSprite(this.mbrAnimView.SetCakeSprite);
		var mms = this.commonBalloonSprite;
		// A unit gets its own balloon set, indexed by the domain's unit index; otherwise the
		// common set is kept.
		if (this.mbrDomain.HasUnitId())
        {
			mms = this.unitBalloonSprites[this.mbrDomain.GetUnitIndex()];
        }
		this.mbrAnimView.SetBalloonSprites(mms.balloonA, mms.balloonB, mms.balloonC, mms.material);
		this.mbrAnimView.SetRewardSprite(this.mbrDomain.GetRewardSprite());
		this.mbrAnimView.SetRewardQuantity(this.mbrDomain.GetRewardQuantity());
		var date = this.mbrDomain.GetBirthDayDateTime();
		this.mbrAnimView.SetCalenderText(date.Month, date.Day);
		this.mbrAnimView.SetVoiceIconActive(this.mbrDomain.HasVoice());
		this.mbrAnimView.SetMessageText(this.mbrDomain.GetCharacterName(), this.mbrDomain.GetMessage());
		this.mbrAnimView.SetPlayVoiceCallback(this.mbrDomain.PlayVoice);
		this.mbrDomain.PlayAnim();
	}

	public static void SetInputParameter(List<HpResponseLoginBonuses> pBirthdayList)
	{
		// Only Birthday entries are kept, so the list may be empty.
		s_BIRTHDAY_LIST = pBirthdayList.Where(pData => pData.type == "LoginBonus::Birthday").ToList(); 
		s_CURRENT_INDEX = 0;
	}
	public static bool IsExistLoginBonus()
	{
		return (s_BIRTHDAY_LIST != null && s_BIRTHDAY_LIST.Count > 0);
	}
}
