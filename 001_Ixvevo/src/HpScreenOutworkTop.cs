using System;
using System.Collections.Generic;
using UnityEngine;

public class HpScreenOutworkTop : MonoBehaviour
{
	public HpScreenOutworkTopView view;

	/// <summary>
	/// Random ranges for vertical offset and rotation, handed to the domain when it places idol
	/// thumbnails on each item.
	/// </summary>
	public Vector2 magnetPosYRandomRange = new Vector2(-5f, 5f);

	public Vector2 magnetAngleRandomRange = new Vector2(-15f, 15f);

	private void Awake()
	{
		// Set in Awake so list items created later can reach this instance in their own Start.
		HpScreenOutworkTop.I = this;
	}

	private void OnDestroy()
	{
		HpScreenOutworkTop.s_DOMAIN = null;
		HpScreenOutworkTop.I = null;
	}

	private void Start()
	{
		this.mbrDomain = HpScreenOutworkTop.s_DOMAIN;
		this.mbrDomain.PlayBgm();
		this.mbrDomain.TryShowDescription();
		this.mbrDomain.TryOpenDialogClearedMission();
		// The list must exist before CreateList, so items registering through SetOutWorkItem have
		// somewhere to go.
		this.mbrItemViewList = new List<HpScreenOutworkTopListItemView>();
		this.view.SetAcceptancePeriod(this.mbrDomain.GetAcceptancePeriod());
		this.view.SetActiveLimitedOutworkIcon(this.mbrDomain.GetIsLimitedOutworks());
		this.view.CreateList(this.mbrDomain.GetDisplayOutworkCount());
	}

	private void Update()
	{
		this.view.SetAcceptancePeriod(this.mbrDomain.GetAcceptancePeriod());
		for (int i = 0; i < this.mbrItemViewList.Count; i++)
		{
			HpScreenOutworkTopListItemView hpScreenOutworkTopListItemView = this.mbrItemViewList[i];
			// The state is checked every frame; PREPARATION selects the required-time label in
			// place of the countdown.
			hpScreenOutworkTopListItemView.SetCompletionTime(this.mbrDomain.GetCompletionTimeTitle(hpScreenOutworkTopListItemView.thisItem.itemIndex), this.mbrDomain.GetCompletionTime(hpScreenOutworkTopListItemView.thisItem.itemIndex), this.mbrDomain.GetOutworkState(hpScreenOutworkTopListItemView.thisItem.itemIndex) == HpScreenOutworkDomain.eOutworkState.PREPARATION);
			hpScreenOutworkTopListItemView.ToggleButtonState(this.mbrDomain.GetOutworkState(hpScreenOutworkTopListItemView.thisItem.itemIndex));
		}
	}

	public static void SetInputParameter(HpScreenOutworkDomain pDomain)
	{
		HpScreenOutworkTop.s_DOMAIN = pDomain;
	}

	/// <summary>
	/// Each button callback captures sIndex, so the domain receives the index this item showed when
	/// it was set up.
	/// </summary>
	public void SetOutWorkItem(HpScreenOutworkTopListItemView pItem, int sIndex)
	{
		this.mbrDomain.GetOutworkBgSprite(new Action<Sprite>(pItem.SetOutworkImage), sIndex);
		pItem.SetTitle(this.mbrDomain.GetOutworkName(sIndex));
		pItem.SetCondition(this.mbrDomain.GetConditionText(sIndex));
		pItem.SetActiveCondition(this.mbrDomain.GetOutworkState(sIndex) == HpScreenOutworkDomain.eOutworkState.PREPARATION);
		pItem.SetCompletionTime(this.mbrDomain.GetCompletionTimeTitle(sIndex), this.mbrDomain.GetCompletionTime(sIndex), this.mbrDomain.GetOutworkState(sIndex) == HpScreenOutworkDomain.eOutworkState.PREPARATION);
		HpSimpleList hpSimpleList = pItem.CreateRewardList(this.mbrDomain.GetRewardCount(sIndex));
		this.mbrDomain.CreateRewardthumbnail(hpSimpleList.GetListItems(), sIndex);
		HpSimpleList hpSimpleList2 = pItem.CreateSelectCardList(this.mbrDomain.GetSelectCardCount(sIndex));
		this.mbrDomain.CreateIdolThumbnail(hpSimpleList2.GetListItems(), sIndex, this.magnetPosYRandomRange, this.magnetAngleRandomRange);
		pItem.ToggleDisplayList(this.mbrDomain.GetOutworkState(sIndex));
		pItem.SetPreparationButtonCallback(delegate
		{
			this.mbrDomain.CbPreparationButton(sIndex);
		});
		pItem.SetCompleteButtonCallback(delegate
		{
			this.mbrDomain.CbCompleteButton(sIndex);
		});
		pItem.SetShorteningButtonCallback(delegate
		{
			this.mbrDomain.CbShorteningButton(sIndex);
		});
		pItem.ToggleButtonState(this.mbrDomain.GetOutworkState(sIndex));
		this.mbrItemViewList.Add(pItem);
	}

	public static HpScreenOutworkTop I = null;

	private static HpScreenOutworkDomain s_DOMAIN;

	private HpScreenOutworkDomain mbrDomain;

	private List<HpScreenOutworkTopListItemView> mbrItemViewList;
}
