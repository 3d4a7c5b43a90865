using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 説明画像ダイアログ.
/// Pages through description sets (image and text). The sets come either from the caller through
/// SetImageDescriptionData (the caller owns their sprites) or from the description master through
/// SetEventType before the dialog opens (loaded while the dialog loads, released when it closes).
/// </summary>
public class HpDialogImageDescription : MonoBehaviour
{
	/// <summary>
	/// The HpDialog on this root, which HpUIManager.ReqDialog drives; taken in Awake.
	/// </summary>
	[System.NonSerialized]
	public HpDialog		dialogComponent;
	public Image		descriptionImage;
	public Text			descriptionText;
	public Text			pageText;
	public HpButtonEX	buttonPrev;
	public HpButtonEX	buttonNext;
	public HpButtonEX	buttonClose;
	/// <summary>
	/// ルール表示時の見出し.
	/// </summary>
	public GameObject	ruleTitle;

	/// <summary>
	/// Points at the live instance from Awake to OnDestroy, so it is set as soon as ReqDialog returns.
	/// </summary>
	public static HpDialogImageDescription I = null;

	private static string	s_EVENT_TYPE	= null;
	private static int		s_EVENT_ID		= 0;
	private static bool		s_IS_RULE		= false;
	private static Action	s_ON_CLOSE		= null;

	private List<HpDescriptionSet>	mbrDescriptionSets	= new List<HpDescriptionSet>();
	private bool					mbrIsOwnSprites		= false;
	private bool					mbrIsRule			= false;
	private int						mbrPageIndex		= 0;

	private void Awake()
	{
		dialogComponent = GetComponent<HpDialog>();
		I = this;

		// The master's descriptions are taken over from the static request, which is cleared so the
		// next opening does not reuse it.
		if (s_EVENT_TYPE != null)
		{
			string lEventType = s_EVENT_TYPE;
			int sEventId = s_EVENT_ID;
			mbrIsRule = s_IS_RULE;
			Action lOnClose = s_ON_CLOSE;
			s_EVENT_TYPE = null;
			s_EVENT_ID = 0;
			s_IS_RULE = false;
			s_ON_CLOSE = null;

			dialogComponent.SetOnPopDownEnd(lOnClose);
			HpLoadingManager.SetLoadingProcessOnAwake(() =>
			{
				HpDescriptionSet.CreateList(lEventType, sEventId, (pList) =>
				{
					mbrIsOwnSprites = true;
					SetDescriptionSets(pList);
					HpLoadingManager.SetProgress(1.0f, 1.0f);
					HpLoadingManager.EndLoading();
				});
			});
		}
	}

	private void OnDestroy()
	{
		if (mbrIsOwnSprites)
		{
			for (int i = 0; i < mbrDescriptionSets.Count; i++)
			{
				mbrDescriptionSets[i].DestroySprite();
			}
		}
		if (I == this)
		{
			I = null;
		}
	}

	private void Start()
	{
		buttonPrev.OnClickUp(() => { ShowPage(mbrPageIndex - 1); });
		buttonNext.OnClickUp(() => { ShowPage(mbrPageIndex + 1); });
		buttonClose.OnClickUp(dialogComponent.CloseDialog);
		ShowPage(mbrPageIndex);
	}

	/// <summary>
	/// 説明マスターの種別を指定する. Must be called before ReqDialog; the dialog loads the
	/// descriptions itself and calls pOnClose when its close animation ends.
	/// </summary>
	public static void SetEventType(string pEventType, int sEventId, bool bIsRule = false, Action pOnClose = null)
	{
		s_EVENT_TYPE	= pEventType;
		s_EVENT_ID		= sEventId;
		s_IS_RULE		= bIsRule;
		s_ON_CLOSE		= pOnClose;
	}

	/// <summary>
	/// 説明マスターに該当する説明があるか.
	/// </summary>
	public static bool IsExsitDescription(string pEventType, int sEventId)
	{
		return HpDescriptionSet.FindDescriptions(pEventType, sEventId).Count > 0;
	}

	/// <summary>
	/// 説明データを設定する. The list stays the caller's; its sprites are not released here.
	/// </summary>
	public void SetImageDescriptionData(List<HpDescriptionSet> pDescriptionSets, bool bIsRule = false)
	{
		mbrIsOwnSprites = false;
		mbrIsRule = bIsRule;
		SetDescriptionSets(pDescriptionSets);
	}

	public void SetOnPopDownEnd(Action cbAction)
	{
		dialogComponent.SetOnPopDownEnd(cbAction);
	}

	private void SetDescriptionSets(List<HpDescriptionSet> pDescriptionSets)
	{
		mbrDescriptionSets = (pDescriptionSets != null) ? pDescriptionSets : new List<HpDescriptionSet>();
		ShowPage(0);
	}

	/// <summary>
	/// ページ表示. The index is clamped to the pages there are; prev and next show only where
	/// there is a page to go to.
	/// </summary>
	private void ShowPage(int sIndex)
	{
		int sCount = mbrDescriptionSets.Count;
		mbrPageIndex = Mathf.Clamp(sIndex, 0, Mathf.Max(0, sCount - 1));

		if (ruleTitle != null)
		{
			ruleTitle.SetActive(mbrIsRule);
		}
		if (sCount > 0)
		{
			HpDescriptionSet lSet = mbrDescriptionSets[mbrPageIndex];
			descriptionImage.sprite = lSet.sprite;
			descriptionText.text = lSet.description;
		}
		else
		{
			descriptionImage.sprite = null;
			descriptionText.text = string.Empty;
		}
		pageText.text = (sCount > 0) ? string.Format("{0}/{1}", mbrPageIndex + 1, sCount) : string.Empty;
		buttonPrev.gameObject.SetActive(mbrPageIndex > 0);
		buttonNext.gameObject.SetActive(mbrPageIndex < sCount - 1);
	}
}
