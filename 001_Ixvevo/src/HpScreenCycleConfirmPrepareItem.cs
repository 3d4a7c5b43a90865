/*
 * Fills one deck confirmation list item with small face icons for the marathon deck at this item's
 * scroll index. Each card gets its own icon, set up for display, with a push sound and a
 * long-press handler. A long press opens the idol detail dialog for that card and compares it with
 * the episode select group's focus card.
 */
using UnityEngine;

public class HpScreenCycleConfirmPrepareItem : MonoBehaviour
{
	//顔アイコンスケール
    const float c_FACEICON_SCALE	= 0.48f;
    //インスペクタから
    public HpScrollItem				scrollItem;
    public Transform				faceIconParent;
    //その他変数			
    HpUserDeck						mbrUserDeck;

	// Use this for initialization
	void Start ()
    {
        ErrorCheckObject ();
        UpdateItemUi();
    }

    //エラーかどうかのチェック
    void ErrorCheckObject(){}
    //UIアップデート
    public void UpdateItemUi()
    {
		//デッキを取得
        mbrUserDeck = HpUserData.GetUserDecks().marathonDecks [scrollItem.itemIndex];
		//カードを取得
        HpUserCard[] cardList = mbrUserDeck.GetCards();
		//カードをメンバとしてセット
        for (int j = 0; j < cardList.Length; ++j)
        {
            int sIndex = j;

			//顔アイコンロード
            HpFaceIcon pFaceIcon= HpFaceIcon.LoadFaceIconM(faceIconParent);
			//顔アイコン長押ししたときの動作
            pFaceIcon.SetHold(() => { CbFaceIconHold(pFaceIcon); });
            pFaceIcon.SetClickUpSe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
            pFaceIcon.SetClickUpSoundON(true);

			//顔アイコンにカードをセット
            HpUserCard card = cardList[sIndex];
			pFaceIcon.SetCardData(card, false, false);
            pFaceIcon.SetConditionIcon(HpDef.eSAIKO_LIVE_CONDITION.NONE);
			pFaceIcon.SetKizunaButtonActive(false);
            pFaceIcon.SetScale(c_FACEICON_SCALE);
            pFaceIcon.SetSpecialIcon(true);
        }
    }

    //顔アイコンコールバック
    void CbFaceIconHold(HpFaceIcon pFaceIcon)
    {
        HpUserCard pCard = pFaceIcon.GetUserCard();
        // Icons without a real card (id 0 or less) ignore the long press.
        if (pCard.id <= 0)
        {
            return;
        }
        int focusCardId = HpScreenCycleEpisodeSelectGroup.I.GetFocusCardId();

        HpIdolDetalDialogState state = new HpIdolDetalDialogState();
        state.isMarathonSpecialVisiable = true;
        // The last argument is true when the held card differs from the episode select group's
        // focus card, so that group must already have loaded its focus costume.
        HpDialogIdolDetail.SetInputParam(pFaceIcon, state, pCard.cardId != focusCardId);

		//ダイアログ起動
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL);
    }
}
