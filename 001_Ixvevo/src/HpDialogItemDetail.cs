/*
 * Shows one item's name, description, owned quantity, thumbnail and optional expiration date,
 * using values staged by SetParameter. Awake registers the thumbnail load with the loading
 * manager, and its callback ends the loading once the sprite is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogItemDetail : MonoBehaviour {
  public HpDialog selfDialog;
  public HpButtonEX closeButton;
  public Image itemThumbnail;
  public Text itemNameText;
  public Text itemDescriptionText;
  public Text possessionNumText;
  public GameObject expirationDateLabel;
  public Text expirationDateText;

  private static HpMasterItems s_ItemData = null;
  private static int s_Quantity = 0;
  private static long s_EndAt = 0;

  void Awake() {
    HpLoadingManager.SetLoadingProcessOnAwake(CbLoadItemThumbnail);
  }

  void OnDestroy() {
    s_ItemData = null;
    s_Quantity = 0;
  }

  void Start() {
    ErrorCheck();

    closeButton.OnClickUp(() => { selfDialog.CloseDialog(); });
    itemNameText.text = s_ItemData.name;
    itemDescriptionText.text = s_ItemData.description;
    possessionNumText.text = s_Quantity.ToString();

    // An empty string from the helper means there is no expiration, and then the whole label is
    // hidden.
    var expirationDate = HpDef.CreateItemExpirationDateString(s_EndAt);
    var isExpirationEnable = (expirationDate != string.Empty);
    expirationDateLabel.SetActive(isExpirationEnable);
    if (isExpirationEnable) {
      expirationDateText.text = expirationDate;
    }
  }

  /// <summary>
  /// Must be called before the dialog is created, because both the Awake loading step and Start
  /// dereference s_ItemData.
  /// </summary>
  public static void SetParameter(HpMasterItems pMstItem, int sQuantity, long lEndAt) {
    s_ItemData = pMstItem;
    s_Quantity = sQuantity;
    s_EndAt = lEndAt;
  }

  private void ErrorCheck() {
  }

  private void CbLoadItemThumbnail() {
    s_ItemData.GetSpriteIcon(delegate(Sprite pSprite) {
      itemThumbnail.sprite = pSprite;
      HpLoadingManager.EndLoading();
    });
  }
}
