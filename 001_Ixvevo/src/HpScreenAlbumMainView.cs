/*
 * Owns the album's scroll grid and exposes itself as a static instance, which each recycled cell
 * calls to fetch or select the entry at its index. Initialize stores the selection callback,
 * themes the notebook lines by character type and shifts the grid on iPhone X. ApplyCardsData
 * replaces the list and rebuilds the grid with one item per entry.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenAlbumMainView : MonoBehaviour
{
    /// <summary>
    /// Added to offsetMin.y of both the grid and its scroll bar, raising their bottom edges by 30
    /// units.
    /// </summary>
    private const float c_GRID_ADJUST_VALUE_FOR_IPHONE_X = 30;  // ScrollGridをずらす量
	
    [SerializeField, Header("Core")]
    private HpScrollGridFast thisScrollGridList;

    [SerializeField, Header("Image")]
    private Image[] noteBookDecoLines;

    [SerializeField, Header("Sprite")]
    private Sprite[] decorationLines;

    [SerializeField, Header("Rect Transfrom")]
    private RectTransform scrollGridRectTransfrom;

    [SerializeField]
    private RectTransform scrollBarRectTrnasform;

    [SerializeField, Header("GameObject")]
    private GameObject textNoIdolObject;

    private System.Collections.Generic.List<HpScreenAlbumCardData>   mbrCards;

    private System.Action<HpScreenAlbumCardData> mbrOnSelectCard;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the cell views call it directly.
    /// </summary>
    public static HpScreenAlbumMainView     I = null;
	
    private void Awake()
    {
        I = this;
    }

    private void OnDestroy()
    {
        I = null;
    }

    //===============================================
    //
    //		Public Method
    //
    //===============================================
    public void Initialize(int sCharacterType, System.Action<HpScreenAlbumCardData> pOnSelectCard)
    {
        mbrOnSelectCard = pOnSelectCard;
        
        this.InitializeNotebookDecoLines(sCharacterType);

        if (HpIphoneXJudger.IsIphoneX())
        {
            AdjustGridSizeForIphoneX();
        }
    }

    // カードのデータをセットする
    public void ApplyCardsData(System.Collections.Generic.List<HpScreenAlbumCardData> cards)
    {
        mbrCards = cards;
        // The item count follows the list so that cell indexes stay within mbrCards.
        thisScrollGridList.itemNumPerGroup = mbrCards.Count;
        // Called after mbrCards is assigned, because the cells fetch their entries from it by
        // index.
        thisScrollGridList.Create(0);
        
        // カード情報が0件なら、該当カードなしの表示を出す
        textNoIdolObject.SetActive(!cards.Any());
    }

    // アイテムにカードデータをセットする
    public void SetItemData(HpScreenAlbumCardItemView pItem, int sItemIndex)
    {
        pItem.SetItemData(mbrCards[sItemIndex]);
    }

    public void SelectItem(int sItemIndex)
    {
        mbrOnSelectCard(mbrCards[sItemIndex]);
    }
    
    //===============================================
    //
    //		Local Method
    //
    //===============================================
    // ノートブック装飾を設置
    private void InitializeNotebookDecoLines(int sCharacterType)
    {
        // 装飾スプライト
        for(int i = 0; i < noteBookDecoLines.Length; i++)
        {
            // The character type indexes decorationLines, so it must be lower than that array's
            // length.
            noteBookDecoLines[i].sprite = decorationLines[sCharacterType];
        }
    }

    // iPhoneXに対応してスクロールグリッドの調整
    private void AdjustGridSizeForIphoneX()
    {
        var adjustObjects = new RectTransform[]
        {
            scrollGridRectTransfrom,
            scrollBarRectTrnasform
        };

        foreach(var rectTransform in adjustObjects)
        {
            // Only the bottom offset moves; x and the top edge stay as they are.
            Vector2 offsetMin = rectTransform.offsetMin;
            rectTransform.offsetMin = new Vector2(
                offsetMin.x,
                offsetMin.y + c_GRID_ADJUST_VALUE_FOR_IPHONE_X
            );
        }
    }

    private void NullCheck()
    {

    }
}
