/*
 * Draws one required-item row in the special lesson board detail. UpdateItemUi looks up the master
 * item by the condition's itemId, sets its icon when the sprite arrives through a callback, and
 * writes the required quantity through the inspector format string.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogSpecialLessonBoardDetailItem : MonoBehaviour{

	//
	// HpDialogSpecialLessonBoard.cs カラム行 Scrollitemから呼びされる
	// アイテム情報の描画をするスクリプト

	//
	// inspector参照
	public Image itemImage;	// アイテム画像
	public Text needNumText;	// 必要数
	[Header("Text Format")]
	[Multiline] public string needNumString = string.Empty;

    //----------------------
	// UnityEvent
    //----------------------

	public void Start()
	{
		// プレハブの setting 漏れ チェック
		ErrorCheckObject();
	}

    public void UpdateItemUi( HpMasterSpLessonMenuCond pMenuCond )
    {
        // アイテム情報を取得
        var masterItem = HpMasterManager.GetMasterItems()[pMenuCond.itemId];
        masterItem.GetSpriteIcon((Sprite pSprite) =>
        {
            // アイテムImageの更新
            if (itemImage != null)
            { 
                // The sprite comes back through a callback, so the Image is null-checked at that
                // moment rather than when the request was made.
                itemImage.sprite = pSprite;
            }
        });

        // needNumString receives the quantity as argument {0}.
        needNumText.text = string.Format(needNumString, pMenuCond.quantity);
    }

	//----------------------
	// other method
	//----------------------

	// プレハブの setting 漏れ チェック
	private void ErrorCheckObject()
	{ 
	}
}
