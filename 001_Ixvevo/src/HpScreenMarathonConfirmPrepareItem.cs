/*
 * Fills one scroll list item with a face icon for each card in the marathon deck at the item's
 * index, and opens the idol detail dialog when an icon holding a placed card is long-pressed.
 */
using UnityEngine;

public class HpScreenMarathonConfirmPrepareItem : MonoBehaviour
{
	private const float c_FACEICON_SCALE = 0.48f;
	public HpScrollItem scrollItem;
	public Transform faceIconParent;
	private HpUserDeck mbrUserDeck;

	private void Start()
	{
		ErrorCheckObject();
		UpdateItemUi();
	}

	// 初期化失敗時のエラーチェック
	private void ErrorCheckObject()
	{
	}

	public void UpdateItemUi()
	{
		// The deck is picked by the scroll item's index, so that index must be set and in range
		// before this runs.
		mbrUserDeck = HpUserData.GetUserDecks().marathonDecks[ scrollItem.itemIndex ];
		HpUserCard[] UserCardList = mbrUserDeck.GetCards();
		for ( int n = 0; n < UserCardList.Length; n++ ) {
			int sIndex = n;
			// Each icon is declared inside the loop, so every hold callback captures its own icon.
			HpFaceIcon faceIcon = HpFaceIcon.LoadFaceIconM( faceIconParent );
			faceIcon.SetHold( () => {
				CbFaceIconHold( faceIcon );
			} );
			faceIcon.SetClickUpSe( HpAcbManager.eSE_CUE_ID.UI_PUSH_001 );
			faceIcon.SetClickUpSoundON( true );

			HpUserCard card = UserCardList[ sIndex ];
			faceIcon.SetCardData( card, false, false );
			faceIcon.SetConditionIcon(HpDef.eSAIKO_LIVE_CONDITION.NONE);
			faceIcon.SetKizunaButtonActive( false );
			faceIcon.SetScale( c_FACEICON_SCALE );
			faceIcon.SetSpecialIcon( true );
		}
	}

	private void CbFaceIconHold( HpFaceIcon faceIcon )
	{
		HpUserCard userCard = faceIcon.GetUserCard();
		//  アイドルが配置されているなら　つまりディフォルト値以外
		if ( userCard.id > 0 ) {
			int focusCardId = HpScreenMarathonEpisodeSelectGroup.I.GetFocusCardId();
			HpIdolDetalDialogState pState = new HpIdolDetalDialogState();
			pState.isMarathonSpecialVisiable = true;
			HpDialogIdolDetail.SetInputParam( faceIcon, pState, userCard.cardId != focusCardId );
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL );
		}

	}
}
