/*
 * Fills one row of the item list from an HpUserItem and acts on its use button. UpdateItemUi sets
 * the icon, name, count, description, expiry text and button label, and registers the press
 * handler. A press, or UseItem called from outside, either follows the item master's link or opens
 * the item detail dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpItemListScrollItem : MonoBehaviour {
    /// <summary>
    /// Descriptions longer than this many characters scroll in the ticker; e.g. 29 characters move,
    /// 28 stay still.
    /// </summary>
    private const int c_MAX_DESCRIPTION_TEXT_LENGTH = 28;

    public Image itemIconImage;
    public Text itemNameText;
    public Text itemDescriptionText;
    public Text expirationDateText;
    public Text possessionNum;
    public Text useButtonText;
    public HpTicker descriptionTicker;
    public HpButtonEX useButton;

    private HpUserItem mbrItemData;

    // Use this for initialization
    public void Start () {
        ErrorCheckObject();
    }

    /// <summary>
    /// 持っているアイテムを元にUIの表示を更新する
    /// </summary>
    /// <param name="pItem"></param>
	public void UpdateItemUi (HpUserItem pItem) {
        this.mbrItemData = pItem;

        HpMasterItems _item = pItem.GetMasterItems();
        // The icon arrives through a callback, so the sprite may be set after this method returns.
        pItem.GetMasterItems().GetSpriteIcon((Sprite pSprite) =>
        {
            itemIconImage.sprite = pSprite;
        });

        itemNameText.text = pItem.name;
        possessionNum.text = pItem.GetQuantity().ToString();

        itemDescriptionText.text = _item.description;

        // 残り時間テキストの取得
        string _expirationDateText = HpDef.CreateItemExpirationDateString(pItem.endAt);
        // 有効期限がある
        bool bIsLimited = (_expirationDateText != string.Empty);
        // An empty string from CreateItemExpirationDateString means the item has no end date.
        if (bIsLimited)
        {
            expirationDateText.text = _expirationDateText;
            // Limited items show their remaining time in red.
            expirationDateText.color = HpDef.CreateColorFromHtmlString("#eb3d58");
        }
        else
        {
            expirationDateText.text = HpLocalizeManager.GetMessage ("common/no_time_limit").message;
        }
        bool isMoving = itemDescriptionText.text.Length > c_MAX_DESCRIPTION_TEXT_LENGTH;
        HpTicker.eTickerMode eTickerState = HpTicker.eTickerMode.Still;
        if (isMoving)
        {
            eTickerState = HpTicker.eTickerMode.Moving;
        }
        descriptionTicker.SetTickerMode(eTickerState);

        // The master's integer category is cast to the enum to pick the button label.
        useButtonText.text = this.CreateUseButtonTextString((HpDef.eITEM_CATEGORY)_item.category);

        useButton.OnClickUp(CbPressUseButton);
        
    }
    /// <summary>
    /// 使うボタンの文字列を生成する
    /// </summary>
    /// <param name="sItemCategory"></param>
    /// <returns></returns>
    private string CreateUseButtonTextString(HpDef.eITEM_CATEGORY sItemCategory)
    {
        switch (sItemCategory)
        {
            case HpDef.eITEM_CATEGORY.SCOUT_TICKET: return HpLocalizeManager.GetMessage("itemlist/go_to_gasha").message;
            case HpDef.eITEM_CATEGORY.SUPPORT_PRODUCER_TICKET: return HpLocalizeManager.GetMessage("itemlist/use_support_producer_ticket").message;
            case HpDef.eITEM_CATEGORY.COIN:
                {
                    // For coins the label is built by inserting the localized exchange word into
                    // the go-to format string.
                    var format = HpLocalizeManager.GetMessage("common/go_to").message;
                    var word = HpLocalizeManager.GetMessage("menu/exchange").message;
                    string text = string.Format(format, word);
                    return text;
                }
            case HpDef.eITEM_CATEGORY.LIMITBREAKING: return HpLocalizeManager.GetMessage("common/idol_select").message;
            // Categories without their own label, including any unknown value, fall back to the
            // confirm text.
            default: return HpLocalizeManager.GetMessage("common/confirm").message;
        }
    }

    /// <summary>
    /// 使うボタンをUIから押さなくでもアイテムを使えるようにする
    /// </summary>
    public void UseItem()
    {
        // Lets HpScreenItemList trigger the same action as a press, when the screen opens with a
        // pending item to use.
        this.CbPressUseButton();
    }


    private void ErrorCheckObject()
    {
    }

    /// <summary>
    /// 使うボタンを押した際のコールバック
    /// </summary>
    private void CbPressUseButton () {
        var _itemMaster = this.mbrItemData.GetMasterItems();
        // A non-empty linkTo sends the item through the banner link; otherwise the detail dialog
        // is shown.
        if( !string.IsNullOrEmpty(_itemMaster.linkTo))
        {
            HpBannerLinkBase banner = HpBannerLinkFactory.Create(_itemMaster.linkTo);
            if (banner.callbackType == HpBannerLinkBase.eCALLBACK_TYPE.REQ_DIALOG &&
                banner.dialogPath == HpDef.eDIALOGPATHTYPE.SUPPORT_PRODUCER_INPUT_PRODUCER_NAME)
            {
                // The support producer name dialog receives the item before the transition opens
                // it.
                HpDialogInputSupportProducerName.SetParameter(this.mbrItemData);
            }
            banner.MakeTransition();
        }
        else
        {
            // Detail dialog parameters are set before the dialog is requested.
            HpDialogItemDetail.SetParameter(_itemMaster, mbrItemData.GetQuantity(), mbrItemData.endAt);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ITEM_DETAIL);
        }
	}
}
