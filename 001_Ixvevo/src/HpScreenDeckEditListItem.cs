/*
 * Builds and refreshes one scroll row of the deck edit list, with one face icon per card in a
 * deck. Start registers the row with HpScreenDeckEdit under its scroll item index. SetItemData
 * creates the icons and wires their tap, hold and kizuna callbacks. UpdateItemData reuses those
 * icons by position. A tap opens single-select idol list for that slot unless a dialog, scrolling,
 * a card tween or a swipe is active. A hold opens the card detail dialog, and the kizuna button
 * opens the kizuna list for the current deck.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpScreenDeckEditListItem : MonoBehaviour
{
	public HpScrollItem item;
	public Transform faceIconParent;

	private List<HpFaceIcon> mbrFaceIconList = new List<HpFaceIcon>();

	/// <summary>
	/// Running stat totals that each UpdateFaceIcon call adds to; nothing in this class clears or
	/// reads them.
	/// </summary>
	private int mbrVocalSum = 0;
	private int mbrDanceSum = 0;
	private int mbrVisualSum = 0;

	public void Start()
	{
		Init();
	}

	public void Update()
	{
	}

	private void ErrorCheckPublicObject()
	{
	}

	private void Init()
	{
		ErrorCheckPublicObject();
		HpScreenDeckEdit.I.SetItemData(item.itemIndex, this);
	}

	// POUUPに表示
    void CbFaceIconHold(int sCardIndex) {
		// Holding does nothing while any dialog is on screen.
		if (HpUIManager.IsDialogExistOnScreen() == true) {
			return;
		}

		// 押されたカードを取得
		HpFaceIcon faceIcon = mbrFaceIconList[sCardIndex];

		// 空の場合は開かない
		if(0 >= faceIcon.GetUserCard().id)
		{
			return;
		}

		// The saiko condition is shown only in SAIKO_LIVE mode, and the marathon special only in
		// EVENT mode.
		HpIdolDetalDialogState detalDialogState = new HpIdolDetalDialogState();
		detalDialogState.isSaikoLiveConditionVisiable = (HpScreenDeckEdit.GetScreenMode() == HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE);
		detalDialogState.isMarathonSpecialVisiable = (HpScreenDeckEdit.GetScreenMode() == HpScreenDeckEdit.eSCREEN_MODE.EVENT);
		
		HpDialogIdolDetail.SetInputParam(faceIcon, detalDialogState, true);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL);
	}
	// タップしたときに、アイドル選択画面に遷移
    void CbFaceIconClickUp(int sCardIndex) {

		// In the tutorial, the idol list opens before any of the blocking checks below are made.
		if (HpTutorialManager.IsInTutorial()) {
			// チュートリアル中はドラッグ出来ないのでItemColliderが起動します。
			HpScreenDeckEdit.I.CbGoToIdolList_SingleSelect(sCardIndex);
			return;
		}

		// ポップ画面が表示中
		if(HpUIManager.IsDialogExistOnScreen())
		{
			return;
		}

		// スクロール中にスクロールアイテムをクリックした場合は無視する
		if (item.IsMoved())
		{
			return;
		}

		// カード移動中
		if (HpScreenDeckEdit.IsTweening())
		{
			return;
		}

		// ドラッグ中
		if (HpScreenDeckEdit.IsSwiping())
		{
			return;
		}

		HpScreenDeckEdit.I.CbGoToIdolList_SingleSelect(sCardIndex);
	}

	//絆ボタンが押されたら、絆一覧Dialog
	void CbKizunaClickUp(int sCharacterID) {
		// Logs whether the current deck is null before passing it to the kizuna dialog.
		Debug.Log("HpScreenDeckEdit.I.GetCurrentDeck() isn null ? " + (HpScreenDeckEdit.I.GetCurrentDeck() == null));
		HpDialogKizunaList.SetInputParam(sCharacterID, HpScreenDeckEdit.I.GetCurrentDeck());
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_KIZUNA_LIST);
	}
	
	/// <summary>
	/// Updates the face icon.
	/// </summary>
	/// <param name="pFaceIcon">P face icon.</param>
	/// <param name="pUserCard">P user card.</param>
	private void UpdateFaceIcon(HpFaceIcon pFaceIcon, HpUserCard pUserCard, int sDeckIndex, HpScreenDeckEdit.eSCREEN_MODE eScreenMode)
	{
		// Example: with four cards, only the one at index 2 is passed true as the second
		// SetCardData argument, and never in MY_DESK mode.
		bool bIsActive = (sDeckIndex == 2 && eScreenMode != HpScreenDeckEdit.eSCREEN_MODE.MY_DESK);

		pFaceIcon.SetCardData(pUserCard, bIsActive, false, null);
		// Mode-specific icons are first reset to defaults, because UpdateItemData reuses icons
		// that may have shown another mode.
		pFaceIcon.SetConditionIcon(HpDef.eSAIKO_LIVE_CONDITION.NONE);
		pFaceIcon.SetSpecialIcon(false);
		pFaceIcon.ShowText(HpFaceIconText.ePATTERN.MIDDLE);
		

		if(eScreenMode == HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE)
		{
			HpMasterCard pMasterCard = pUserCard.GetMasterCard();
			// 未初期化なカードは掴んでも
			if( pMasterCard == null )
			{
				// This early return also skips the stat totals below.
				return;
			}
			int characterID = pMasterCard.characterId;
			pFaceIcon.SetConditionIcon( HpAPICacheData.GetSaikoLiveCache().GetConditionByCharaID(characterID) );
		}
		else if(eScreenMode == HpScreenDeckEdit.eSCREEN_MODE.EVENT)
		{
		    // The special icon appears in EVENT mode only while an event is in session.
		    HpEventData eventData = HpEventContainer.I.GetInSessionEvent();
		    if (eventData != null)
		    {
		        pFaceIcon.SetSpecialIcon(true);
		    }
		}
		
		mbrVocalSum += pFaceIcon.GetVocal();
		mbrDanceSum += pFaceIcon.GetDance();
		mbrVisualSum += pFaceIcon.GetVisual();
	}

	public void SetItemData(HpUserDeck pDeck, HpScreenDeckEdit.eSCREEN_MODE eScreenMode)
	{
		HpUserCard[] cards = pDeck.GetCards();

		for (int sDeckIndex = 0; sDeckIndex < cards.Length; ++sDeckIndex) {
			// A C# for-loop variable is shared by all iterations, so closures capturing sDeckIndex
			// would all see its final value; this copy gives each icon its own slot.
			int sCardIndex = sDeckIndex;	// sDeckIndexを参照渡ししない！
			HpFaceIcon faceIcon = HpFaceIcon.LoadFaceIconM(faceIconParent);
			faceIcon.SetClickUp(delegate() { CbFaceIconClickUp(sCardIndex);});
			faceIcon.SetHold   (delegate() { CbFaceIconHold(sCardIndex);   });
			// faceIcon is declared inside the loop, so each closure keeps its own icon; the
			// character id is read when the button is pressed.
			faceIcon.SetKizunaClickUp(delegate() { CbKizunaClickUp(faceIcon.GetMaster().characterId); });
			faceIcon.SetClickUpSe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
			faceIcon.SetClickUpSoundON(true);
			mbrFaceIconList.Add(faceIcon);
			
			HpUserCard card = cards[sCardIndex];
			{
				UpdateFaceIcon(faceIcon, card, sDeckIndex, eScreenMode);
			}
		}
	}

	public void UpdateItemData(HpUserDeck pDeck, HpScreenDeckEdit.eSCREEN_MODE eScreenMode)
	{// アップデートでパフォーマンス改善
		HpUserCard[] cards = pDeck.GetCards();
		for (int sDeckIndex = 0; sDeckIndex < cards.Length; ++sDeckIndex) {
			HpUserCard card = cards[sDeckIndex];
			{
				// Relies on SetItemData having filled mbrFaceIconList with at least one icon per
				// card, in the same order.
				UpdateFaceIcon(mbrFaceIconList[sDeckIndex], card, sDeckIndex, eScreenMode);
			}
		}
	}
}
