/*
 * Renders one row of the exchange-list list: banner, title, new badge, time limit, and up to
 * possettionItems.Length held-item indicators. At start it asks the main view singleton for the
 * list data at its scroll index, and the main view calls SetListData back. Tapping the row selects
 * that list by index through the main view. Taps are ignored while the row is being dragged or a
 * dialog is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HpScreenExchangeListItemView : MonoBehaviour
{
	#region constant value
	#endregion

	#region public : Exposed to Unity
	[SerializeField, Header("Core")] private HpScrollItem thisItem;
	[SerializeField] private HpButton thisButton;

	[SerializeField, Header("UI")] private Image itemBannerImage;
	[SerializeField] private Text itemTitleText;
	[SerializeField] private Text exchangeLimitText;
	[SerializeField] private GameObject newIconObject;

	[SerializeField] private HpLabel.HpLabelParameter exchangeLimitParam;
	[SerializeField] private HpLabel.HpLabelParameter possessionNumParam;
	[SerializeField] private HpScreenExchangeListItemPossessionView[] possettionItems;
	#endregion

	#region public : Unity から参照されないメンバ変数
	#endregion

	#region private : Unity から参照されないメンバ変数
	/// <summary>
	/// Held so that OnDestroy can unload the banner sprite.
	/// </summary>
	private HpSpriteCache mbrBannerCache;
	#endregion

	#region public : Unity関数
	private void Start()
	{
		this.NullCheck();
		this.Initialize();
	}

	private void OnDestroy()
	{
		if(mbrBannerCache != null)
		{
			mbrBannerCache.Unload();
		}
	}
	#endregion

	#region public : ビルド防止用
	public void SetListData(HpExchangeListData pData)
	{
		ApplyListData(pData);
	}
	#endregion

	#region protected : Unity関数
	#endregion

	#region protected : override/new 関数
	#endregion

	#region private : 小処理まとめ用関数
	private void Initialize()
	{
		// Data is pulled once at Start; this row does not subscribe to index changes.
		HpScreenExchangeMainView.I.SetListItemData(this, thisItem.itemIndex);
		thisButton.OnClickUp(OnClick);
	}

	private void ApplyListData(HpExchangeListData pData)
	{
		this.itemTitleText.text = pData.master.title;
		this.SetBannerSprite(pData.master.imagePath);
		this.newIconObject.SetActive(pData.isUpdated);
		this.SetTimeLimitText(pData.endAt);
		this.CreateLabel();
		this.SetRequiredItems(pData.master.keyId);
	}

	private void SetBannerSprite(string pImagePath)
	{
		// バナー画像切り替え
		mbrBannerCache = new HpSpriteCache(pImagePath, true);
		mbrBannerCache.GetAsync((sprite) =>
		{
			// The sprite arrives asynchronously, so the Image reference is checked before use.
			// SetNativeSize then resizes the Image to the sprite.
			if (itemBannerImage != null)
			{
				itemBannerImage.sprite = sprite;
				itemBannerImage.SetNativeSize();
			}
		});
	}

	private void SetTimeLimitText(long lEndAt)
	{
		var timeLimitStr = HpDef.CreateItemExpirationDateString(lEndAt);
		if (string.IsNullOrEmpty(timeLimitStr))
		{
			timeLimitStr = HpLocalizeManager.GetMessage("common/no_time_limit").message;
		}
		this.exchangeLimitText.text = timeLimitStr;
	}

	private void CreateLabel()
	{
		var possessionNumStr = HpLocalizeManager.GetMessage("common/possession_num").message;
		HpLabel.Create(possessionNumStr, possessionNumParam);

		var exchangeLimitStr = HpLocalizeManager.GetMessage("common/time_limit").message;
		HpLabel.Create(exchangeLimitStr, exchangeLimitParam);
	}

	private void SetRequiredItems(long lListId)
	{
		// Selects display items whose listId matches this list's keyId, highest priority first.
		// Example: three matches and four slots fill the first three and hide the fourth. Matches
		// beyond the slot count are not shown.
		var items = HpMasterManager.GetMasterData<HpMasterExchangeListDisplayItems>().Values.Where(pItem => pItem.listId == lListId).OrderByDescending(pItem => pItem.priority);
		for (var i = 0; i < possettionItems.Length; i++)
		{
			var possettion = possettionItems[i];
			// The query is deferred, so Count and ElementAt evaluate it against master data again
			// on each pass.
			if (items.Count() > i)
			{
				var item = items.ElementAt(i);
				possettion.Init(item.itemType, item.itemId);
				possettion.Show();
			}
			else
			{
				possettion.Hide();
			}
		}
		// Hides the possession label when the list has no display items.
		possessionNumParam.parent.gameObject.SetActive(items.Any());
	}
	#endregion

	#region private : 集合イベントのコールバック関数
	private void OnClick()
	{
		if (thisItem.IsMoved() || HpUIManager.IsDialogExistOnScreen()) { return; }

		// Passes the scroll index; the main view turns it into the list's keyId.
		HpScreenExchangeMainView.I.SelectList(thisItem.itemIndex);
	}
	#endregion

	#region private : 内部作業用関数
	private void NullCheck()
	{

	}
	#endregion
}
