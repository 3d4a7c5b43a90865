/*
 * Fills one column of the memo cost table with the memo icon, the quantity needed and the quantity
 * held, turning the held count red when it falls short. HpDialogSpecialLessonStartConfirm calls
 * UpdateItemUi on each cloned column with one menu condition and the table type, which picks the
 * dot decoration.
 */
using UnityEngine;
using UnityEngine.UI;

// Dialog_0104_LessonConfirm の上部バナー
public class HpDialogSpecialLessonStartConfirmItem : MonoBehaviour
{
	// ---------------------------------
	// inspector参照
	// ---------------------------------
	public Image				memoIconImage;
	public Text					memoNeedNumText;
	public Text					memoPossessionNumText;

	// ---------------------------------
	//  area 数によって切り変える
	// ---------------------------------
	[HeaderAttribute("dot")]
	public GameObject			middleDotParent;
	public GameObject			longDotParent;

	private void Start()
	{
		ErrorCheckObject();
	}

	public void UpdateItemUi(HpMasterSpLessonMenuCond pMenuCond, HpDialogSpecialLessonStartConfirm.eMEMO_TABLE_ITEM_TYPE eTableType)
	{
		int itemId = pMenuCond.itemId;

		// THREE_ITEM shows the middle dots and TWO_ITEM the long dots; any other value hides both.
		middleDotParent.SetActive(eTableType == HpDialogSpecialLessonStartConfirm.eMEMO_TABLE_ITEM_TYPE.THREE_ITEM);
		longDotParent.SetActive(eTableType == HpDialogSpecialLessonStartConfirm.eMEMO_TABLE_ITEM_TYPE.TWO_ITEM);

		HpMasterItems itemMaster = HpMasterManager.GetMasterItems()[itemId];
		int itemNum = HpUserData.GetUserItems().GetItemQuantity(itemId);
		// Negative when the player holds fewer than needed: 3 held against 5 needed gives -2.
		int afterItemNum = itemNum - pMenuCond.quantity;

		// The icon arrives through a callback, so the image is checked for null before it is
		// assigned.
		itemMaster.GetSpriteIcon((pSprite) =>
		                         {
			if (memoIconImage != null)
			{
				memoIconImage.sprite = pSprite;
			}
		});

		if (afterItemNum < 0)
		{
			afterItemNum = 0;
			memoPossessionNumText.color = HpDef.CreateColorFromHtmlString("#eb3d58");
		}
		memoNeedNumText.text			= pMenuCond.quantity.ToString();
		// Shows the raw quantity held, not what would remain after the lesson.
		memoPossessionNumText.text		= itemNum.ToString();
	}

	//////////////////////////////////////////////////////////////////////////
	/// Private
	//////////////////////////////////////////////////////////////////////////
	private void ErrorCheckObject()
	{
	}
}
