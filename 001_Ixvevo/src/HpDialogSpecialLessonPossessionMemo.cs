/*
 * Shows how many special lesson memo items the user owns: three levels each for vocal, dance and
 * visual, plus one platinum memo. Start first requests the ten icons from master item data and
 * then writes the ten counts. Each count is looked up among the user's usable items by item id,
 * and is 0 when none is held. HpSpLessonMemoData carries one lesson type's three level counts plus
 * the platinum count from GetUserPossessionMemo to UpdateDialogUi.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Holds the counts for one lesson type. Every field defaults to 0, which is also what an item that
/// is not held shows.
/// </summary>
public class HpSpLessonMemoData
{
    public int level1Memo = 0;
    public int level2Memo = 0;
    public int level3Memo = 0;
    /// <summary>
    /// Platinum does not depend on the lesson type, so every instance built by
    /// GetUserPossessionMemo holds the same platinum count.
    /// </summary>
    public int platinumMemo = 0;
}

public class HpDialogSpecialLessonPossessionMemo : MonoBehaviour
{
    public HpButtonEX cancelButton;
    public HpDialog thisDialogComponent;

    [Header("Memo Icons")]
    public Image vocalMemo1Image;
    public Image vocalMemo2Image;
    public Image vocalMemo3Image;
    public Image danceMemo1Image;
    public Image danceMemo2Image;
    public Image danceMemo3Image;
    public Image visualMemo1Image;
    public Image visualMemo2Image;
    public Image visualMemo3Image;
    public Image platinumMemoImage;

    [Header("PossessionMemo Text")]
    public Text vocalMemo1NumText;
    public Text danceMemo1NumText;
    public Text visualMemo1NumText;
    public Text vocalMemo2NumText;
    public Text danceMemo2NumText;
    public Text visualMemo2NumText;
    public Text vocalMemo3NumText;
    public Text danceMemo3NumText;
    public Text visualMemo3NumText;
    public Text platinumMemoNumText;

    //----------------------
    // UnityEvent
    //----------------------

    private void Start()
    {
        // The icons arrive through GetSpriteIcon callbacks, so they may be set after the counts
        // are written below.
        this.ErrorCheckObject();
        // Cancel only closes the dialog; this dialog sets no close callback.
        this.cancelButton.OnClickUp(this.CbPressCancelButton);
        this.LoadMemoImage();
        this.UpdateDialogUi();
    }

    //----------------------
    // other method
    //----------------------

    // プレハブの setting 漏れ チェック
    private void ErrorCheckObject()
	{         
    }

    /// <summary>
    /// 画像のロード
    /// </summary>
    private void LoadMemoImage()
    {
        // Each icon uses the item type's enum value as its key into the master item table.
        // GetPossessionQuantity uses that same value as the item id.
        var vocalMemo1Item = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_VOCAL_S1]; // ボーカルレベル早い
        vocalMemo1Item.GetSpriteIcon((Sprite pSprite) =>
        {
            // Each callback checks its Image at the moment the sprite arrives, so an unassigned or
            // destroyed Image is skipped.
            if (vocalMemo1Image != null)
            {
                this.vocalMemo1Image.sprite = pSprite;
            }
        });
        var vocalMemo2Item = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_VOCAL_S2]; // ボーカルレベル標準
        vocalMemo2Item.GetSpriteIcon((Sprite pSprite) =>
        {
            if (vocalMemo2Image != null)
            {
                this.vocalMemo2Image.sprite = pSprite;
            }
        });
        var vocalMemo3Item = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_VOCAL_S3]; // ボーカルレベル高い
        vocalMemo3Item.GetSpriteIcon((Sprite pSprite) =>
        {
            if (vocalMemo3Image != null)
            {
                this.vocalMemo3Image.sprite = pSprite;
            }
        });
        var danceMemo1Item = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_DANCE_S1]; // ダンスレベル早い
        danceMemo1Item.GetSpriteIcon((Sprite pSprite) =>
        {
            if (danceMemo1Image != null)
            {
                this.danceMemo1Image.sprite = pSprite;
            }
        });
        var danceMemo2Item = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_DANCE_S2]; // ダンスレベル標準
        danceMemo2Item.GetSpriteIcon((Sprite pSprite) =>
        {
            if (danceMemo2Image != null)
            {
                this.danceMemo2Image.sprite = pSprite;
            }
        });
        var danceMemo3Item = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_DANCE_S3]; // ダンスレベル高い
        danceMemo3Item.GetSpriteIcon((Sprite pSprite) =>
        {
            if (danceMemo3Image != null)
            {
                this.danceMemo3Image.sprite = pSprite;
            }
        });
        var visualMemo1Item = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_VISUAL_S1]; // ビジュアルレベル早い
        visualMemo1Item.GetSpriteIcon((Sprite pSprite) =>
        {
            if (visualMemo1Image != null)
            {
                this.visualMemo1Image.sprite = pSprite;
            }
        });
        var visualMemo2Item = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_VISUAL_S2]; // ビジュアルレベル標準
        visualMemo2Item.GetSpriteIcon((Sprite pSprite) =>
        {
            if (visualMemo2Image != null)
            {
                this.visualMemo2Image.sprite = pSprite;
            }
        });
        var visualMemo3Item = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_VISUAL_S3]; // ビジュアルレベル高い
        visualMemo3Item.GetSpriteIcon((Sprite pSprite) =>
        {
            if (visualMemo3Image != null)
            {
                this.visualMemo3Image.sprite = pSprite;
            }
        });
        // A single platinum icon stands for all three lesson types.
        var platinumMemoItem = HpMasterManager.GetMasterItems()[(int)HpDef.eITEM_TYPE.MEMO_PLATINUM]; // プラチナ
        platinumMemoItem.GetSpriteIcon((Sprite pSprite) =>
        {
            if (platinumMemoImage != null)
            {
                this.platinumMemoImage.sprite = pSprite;
            }
        });
    }

    /// <summary>
    /// 画面の描画更新
    /// </summary>
    private void UpdateDialogUi()
    {
        // Each call searches the user's items four times, three levels plus platinum, so the three
        // calls make twelve searches in total.
        HpSpLessonMemoData vocalMemo = this.GetUserPossessionMemo(HpDef.eSP_LESSON_TYPE.VOCAL);
        HpSpLessonMemoData danceMemo = this.GetUserPossessionMemo(HpDef.eSP_LESSON_TYPE.DANCE);
        HpSpLessonMemoData visualMemo = this.GetUserPossessionMemo(HpDef.eSP_LESSON_TYPE.VISUAL);

        this.vocalMemo1NumText.text = vocalMemo.level1Memo.ToString();
        this.vocalMemo2NumText.text = vocalMemo.level2Memo.ToString();
        this.vocalMemo3NumText.text = vocalMemo.level3Memo.ToString();

        this.danceMemo1NumText.text = danceMemo.level1Memo.ToString();
        this.danceMemo2NumText.text = danceMemo.level2Memo.ToString();
        this.danceMemo3NumText.text = danceMemo.level3Memo.ToString();

        this.visualMemo1NumText.text = visualMemo.level1Memo.ToString();
        this.visualMemo2NumText.text = visualMemo.level2Memo.ToString();
        this.visualMemo3NumText.text = visualMemo.level3Memo.ToString();

        // The platinum count is read from the vocal result. The dance and visual results hold the
        // same value, because platinum is fetched regardless of type.
        this.platinumMemoNumText.text = vocalMemo.platinumMemo.ToString();
    }

    /// <summary>
    /// ユーザーが所持しているメモの円ダンスビジュアル(Level1-3)個数を取得
    /// </summary>
    /// <param name="eLessonType"></param>
    /// <returns></returns>
    private HpSpLessonMemoData GetUserPossessionMemo(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        HpSpLessonMemoData possessionData = new HpSpLessonMemoData();

        // A type other than VOCAL, DANCE or VISUAL leaves the three level counts at 0 but still
        // fills in platinum.
        switch (eLessonType)
        {
            case HpDef.eSP_LESSON_TYPE.VOCAL: // ボーカル
                possessionData.level3Memo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_VOCAL_S3);
                possessionData.level2Memo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_VOCAL_S2);
                possessionData.level1Memo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_VOCAL_S1);
                break;
            case HpDef.eSP_LESSON_TYPE.DANCE: // ダンス
                possessionData.level3Memo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_DANCE_S3);
                possessionData.level2Memo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_DANCE_S2);
                possessionData.level1Memo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_DANCE_S1);
                break;
            case HpDef.eSP_LESSON_TYPE.VISUAL: // ビジュアル
                possessionData.level3Memo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_VISUAL_S3);
                possessionData.level2Memo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_VISUAL_S2);
                possessionData.level1Memo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_VISUAL_S1);
                break;
            default:
                break;
        }

        possessionData.platinumMemo = this.GetPossessionQuantity(HpDef.eITEM_TYPE.MEMO_PLATINUM);

        return possessionData;
    }

    /// <summary>
    /// ユーザーが指定した円個数を取得
    /// </summary>
    /// <param name="eItemType"></param>
    /// <returns></returns>
    private int GetPossessionQuantity(HpDef.eITEM_TYPE eItemType)
    {
        // The enum's integer value is used directly as the item id, matching the key used for the
        // icons in LoadMemoImage.
        int searchItemId = (int)eItemType;

        // Only the first usable entry with this id is used. If several entries share the id, only
        // the first one's quantity is shown, and no entry gives 0.
        HpUserItem possenssionItem = HpUserData.GetUserItems().SearchUsableItems().FirstOrDefault(pUserItems => pUserItems.itemId == searchItemId);

        return possenssionItem != null ? possenssionItem.GetQuantity() : 0;
    }

    /// <summary>
    /// キャンセルボタン押下コールバック
    /// </summary>
    private void CbPressCancelButton()
    {
        this.thisDialogComponent.CloseDialog();
    }
}
