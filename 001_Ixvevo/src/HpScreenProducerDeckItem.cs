/*
 * Fills one slot of the producer screen's deck list with a face icon for the card at its index, or
 * with an empty marker when that index holds no card. It reads the deck and page type from
 * HpScreenProducer.I, so that screen must exist when the item starts.
 */
using UnityEngine;
using UnityEngine.UI;


public class HpScreenProducerDeckItem : MonoBehaviour
{

	public HpScrollItem thisItem;

	public GameObject emptyImage;

	private HpFaceIcon mbrFaceIcon;

	public void Start()
	{
		var unitDat = HpScreenProducer.I.GetDeckCard(thisItem.itemIndex);

		if ((unitDat != null) && (0 != unitDat.id))
		{
			mbrFaceIcon = HpFaceIcon.LoadFaceIconM(this.transform);
			// Slot index 2 is marked as the center only in the SAIKO_LIVE deck.
			bool bIsCenter = ((thisItem.itemIndex == 2) && (HpScreenProducer.I.IsDeckTypeSaikoLive()));

			mbrFaceIcon.SetCardData(unitDat, bIsCenter, false);

			//コメント表示
			mbrFaceIcon.ShowText(HpFaceIconText.ePATTERN.FAN);

			//絆は自分のページのみ押せる
			if (HpScreenProducer.I.CheckDisplayTypeSelf())
			{
				mbrFaceIcon.SetKizunaClickUp(() => {CbKizunaClickUp(mbrFaceIcon.GetMaster().characterId);} );

			}
			else
			{
				mbrFaceIcon.SetKizunaButtonActive(false);
			}

		}
		else
		{
			emptyImage.SetActive(true);
		}
	}

	private void CbKizunaClickUp(int sCharacterID)
	{

		HpDialogKizunaList.SetInputParam(sCharacterID);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_KIZUNA_LIST);
	}
}
