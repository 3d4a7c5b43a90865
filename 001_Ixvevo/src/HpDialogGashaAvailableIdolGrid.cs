/*
 * Lays out one rarity's cards as a grid with a fixed number of columns, filling cells lazily.
 * Initialize sizes the grid and makes one empty slot per card. UpdateGridItems pops a pooled view
 * from the dialog for each empty slot whose cell centre lies in the viewport band;
 * CollectUnusedItems returns views for cells outside it, and CollectAllItems returns every view.
 * Cell positions come from CalculateItemPosition and are local to gridRoot.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogGashaAvailableIdolGrid : MonoBehaviour
{
    [SerializeField]
    private Image			rarityImage	= null;
    [SerializeField]
    private Text				numTextObj	= null;
    [SerializeField]
    private RectTransform	gridRoot	= null;
    [SerializeField]
    private int				columnNum	= 0;
    [SerializeField]
    private string			numTextFormat	= null;
    // アイテムサイズ，アイテム間マージン
    [SerializeField]
    private Vector2			itemSize	= Vector2.zero;
    [SerializeField]
    private Vector2			itemMargin	= Vector2.zero;

    private HpResponseGashaItemsRarity		mbrRarity			= null;
    /// <summary>
    /// One slot per card, by index; null means that cell has no view right now.
    /// </summary>
    private HpDialogGashaAvailableIdolInfo[]	mbrUsingIdolInfos	= null;

    //------------------------------

    public void Initialize(HpResponseGashaItemsRarity rarity, int cardNum)
    {
        mbrRarity				= rarity;
        rarityImage.sprite		= HpDialogGashaAvailableIdolFast.GetRarityIconSprite(rarity.rarity, rarity.isChanged);
        rarityImage.SetNativeSize();
        numTextObj.text			= string.Format(numTextFormat, cardNum);

        mbrUsingIdolInfos		= new HpDialogGashaAvailableIdolInfo[cardNum];

        LayoutElement			layout	= gridRoot.GetComponent<LayoutElement>();	// contentにアタッチされたVerticalLayoutGroupを無効化したためスクリプトで高さを設定する
        // Height is one item plus one row step per extra row. Example: itemSize.y 200,
        // itemMargin.y 20, columnNum 3 and cardNum 7 give (7-1)/3 = 2 extra rows, so 200 + 220*2 =
        // 640. columnNum must be nonzero.
        layout.minHeight            = itemSize.y + (itemSize.y + itemMargin.y) * ((cardNum - 1) / columnNum);
    }

    //------------------------------

    /// <summary>
    /// ビューポートから見えているかどうかに基づいて，グリッド要素を初期化する
    /// </summary>
    /// <param name="contentY">スクロール位置（グリッドのY座標）</param>
    /// <param name="viewMin">ビューポート下端Y座標</param>
    /// <param name="viewMax">ビューポート上端Y座標</param>
    public void UpdateGridItems(float contentY, float viewMin, float viewMax)
    {
        // シーン中アイドル一覧を更新する
        for(int i = 0, iEnd = mbrUsingIdolInfos.Length; i < iEnd; ++i)
        {
            // アイテムの座標
            Vector2	itemPos			= CalculateItemPosition(i);

            // ビューポートの範囲内にアイテム座標があるかどうか
            float	worldY			= contentY + itemPos.y;
            // Only the cell centre is tested, so a partly visible cell counts as in or out by its
            // centre alone.
            bool		isInsideViewport	= viewMin <= worldY && worldY <= viewMax;

            // プールからアイテムを取り出して配置する
            if(isInsideViewport && mbrUsingIdolInfos[i] == null)
            {
                HpResponseGashaItemsCard			gashaCard	= HpDialogGashaAvailableIdolFast.GetGashaCard(mbrRarity.rarity, mbrRarity.isChanged, i);

                // Views are popped only for empty visible slots; this method never returns views,
                // which is left to CollectUnusedItems.
                mbrUsingIdolInfos[i]	= HpDialogGashaAvailableIdolFast.PopIdolInfoFromPool();
                mbrUsingIdolInfos[i].SetData(gashaCard, gridRoot);

                // Positioned after SetData, which parents the view to gridRoot without keeping its
                // world position.
                mbrUsingIdolInfos[i].GetSelfTransform().localPosition	= new Vector3(itemPos.x, itemPos.y);
            }
        }
    }

    //------------------------------

    /// <summary>
    /// ビューポートから見えているかどうかにより，使ってない要素を回収する
    /// </summary>
    /// <param name="contentY">スクロール位置（グリッドのY座標）</param>
    /// <param name="viewMin">ビューポート下端Y座標</param>
    /// <param name="viewMax">ビューポート上端Y座標</param>
    public void CollectUnusedItems(float contentY, float viewMin, float viewMax)
    {
        // シーン中アイドル一覧を更新する
        for(int i = 0, iEnd = mbrUsingIdolInfos.Length; i < iEnd; ++i)
        {
            // アイテムの座標
            Vector2	itemPos			= CalculateItemPosition(i);

            // ビューポートの範囲内にアイテム座標があるかどうか
            float	worldY			= contentY + itemPos.y;
            bool		isInsideViewport	= viewMin <= worldY && worldY <= viewMax;

            // 見えない部分に回ったカードをプールへ回収する
            if(isInsideViewport == false && mbrUsingIdolInfos[i] != null)
            {
                HpDialogGashaAvailableIdolFast.PushIdolInfoToPool(mbrUsingIdolInfos[i]);
                mbrUsingIdolInfos[i]	= null;
            }
        }
    }

    //------------------------------

    /// <summary>
    /// ビューポートから見えているかどうかと関係なく，使っている要素をすべて回収する．
    /// </summary>
    public void CollectAllItems()
    {
        for(int i = 0, iEnd = mbrUsingIdolInfos.Length; i < iEnd; ++i)
        {
            if(mbrUsingIdolInfos[i] != null)
            {
                HpDialogGashaAvailableIdolFast.PushIdolInfoToPool(mbrUsingIdolInfos[i]);
                mbrUsingIdolInfos[i]	= null;
            }
        }
    }

    //------------------------------

    private Vector2 CalculateItemPosition(int index)
    {
        int	x	= index % columnNum;
        int	y	= index / columnNum;
        // Returns the cell centre, with x growing rightward and y downward from gridRoot's origin.
        // Example: index 4, columnNum 3, itemSize (150,200) and margin (10,20) give column 1, row
        // 1, so (75+160, -100-220) = (235, -320).
        return new Vector2(0.5f * itemSize.x + (itemSize.x + itemMargin.x) * x, -0.5f * itemSize.y - (itemSize.y + itemMargin.y) * y);
    }
}
