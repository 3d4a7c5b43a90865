/*
 * Acts as one row of the released memorial card list. Start asks the dialog singleton to assign
 * its card through SetItem, then loads the thumbnail and title from that card. This relies on
 * HpDialogReleasedMemorialCards.I already holding its card array.
 */
using UnityEngine;

/**
 * @file		: HpDialogReleasedMemorialCardItem.cs
 * @brief		: 「解放したメモリアカードの一覧」ダイアログアイテムクラス
 */
public class HpDialogReleasedMemorialCardItem : MonoBehaviour
{
	//
	// * メンバ変数 (Inspector更新)
	//
	public HpScrollItem thisItem;
	public UnityEngine.UI.Text V_CARD_NAME;
	public Transform imageParent;
    
	//
	// * プライベートメンバ変数
	//
    HpMasterMemorialCard mbrMemorialCard;
    
	//
	// * 関数
	//
    void Start( ) {
        ErrorCheck();
        
        // Must run before the next lines, because it fills mbrMemorialCard using this row's
        // itemIndex.
        HpDialogReleasedMemorialCards.I.SetItem( this );

        HpItemThumbnail.Load( imageParent, (int)mbrMemorialCard.keyId, HpDef.eMAJOR_ITEM.MEMORIAL_CARD, null );
        
        V_CARD_NAME.text = mbrMemorialCard.title;
    }
    
	//
	// * public
	//
    public void SetItem( HpMasterMemorialCard pMemorialCard ) {
        mbrMemorialCard = pMemorialCard;
    }

	//
	// * private
	//
    void ErrorCheck() {
    }
}
