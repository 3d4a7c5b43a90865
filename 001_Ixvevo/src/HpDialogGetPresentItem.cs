
/*
 * Fills one row of the HpDialogGetPresent list. It looks up its data through HpDialogGetPresent.I
 * by scroll index, and shows the name, a "×" count and the thumbnail from the sprite preloaded
 * while the dialog was loading.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogGetPresentItem : MonoBehaviour {

    #region Inspector
    public HpScrollItem scrollItem;
    public Transform itemParent;
    public Text itemText;

    /// <summary>
    /// アイテム数
    /// </summary>
    public Text itemNumText;
    #endregion Inspector

    // Use this for initialization
    void Start () {
        HpDialogGetPresentData data = HpDialogGetPresent.I.GetItemData(this.scrollItem.itemIndex);

        // アイテム名を入力
        this.itemText.text = data.itemName;

        // アイテム数を入力
        this.itemNumText.text = "×" + data.itemNum.ToString();

        HpItemThumbnail.Load(this.itemParent, data.itemSprite);
    }
}
