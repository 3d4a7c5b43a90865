/*
 * Drives one page of the gasha list. Start uses HpScreenGasha.I.gashaData at this item's index to
 * build the course buttons, currency header, detail, idol-list and exchange buttons and the
 * background carousel, and registers this page with HpScreenGasha. Update runs only while this
 * page is the current tab and advances the carousel on a timer or a horizontal swipe, keeping
 * mbrBackgroundIndex and the page-dot colors in step with backgroundList. Courses flagged
 * isInDialogBox are reached through the item dialog, whose selection opens the gasha confirm
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpScreenGashaGashaListItem : MonoBehaviour
{

    public GameObject groupLeft;
    public GameObject groupRight;
    public HpScrollItem thisItem;

    #region 画像リスト

    public HpInertList backgroundList;
    public HpCenteredList backgroundPageList;

    #endregion 画像リスト

    public HpButtonEX buttonIdolList;
    public HpButtonEX buttonDetail;

    public Text textBGScroll;

    public Text premiumCoinCount;
    [NonSerialized]
    public HpScreenGashaCurrencyData[] currencies;

    public HpScreenGashaCurrencyWindow currencyItem;

    public HpButtonEX buttonItemScout;

    public HpButtonEX buttonExchange;

    #region Header of Gasha Button Item To Clone

    [Header("Gasha Button Item To Clone")]
    public GameObject[] buttonItemToClones;

    public Transform courseButtonParent;

    #endregion Header of Gasha Button Item To Clone

    #region Header of Gasha Background Scroll

    [Header("Gasha Background Scroll")]
    public float scrollBGInterval;
    public float scrollThreshold = 5;
    public float scrollBGDuration;
    public float scrollBGEase;

    public bool isBGScroll;

    public Color pageColorDefault = Color.white;
    public Color pageColorCurrent = Color.yellow;

    /// <summary>
    /// Seconds since the last automatic advance with no touch or tween; Update compares it with
    /// scrollBGInterval.
    /// </summary>
    private float mbrScrollCount;
    /// <summary>
    /// Index of the shown background, from 0 to mbrBackgroundMax - 1, used to highlight the
    /// matching page tile.
    /// </summary>
    private int mbrBackgroundIndex;
    private int mbrBackgroundMax;

    #endregion Header of Gasha Background Scroll

    #region Header of Gasha Course Button Window

    [Header("Gasha Course Button Window")]
    public VerticalLayoutGroup verticalLayoutGroup;

    public int paddingTopDefault = 20;
    public int paddingTopExistsHeader = 37;

    #endregion Header of Gasha Course Button Window

    /// <summary>
    /// Courses offered only through the item selection dialog instead of as buttons. It is filled
    /// in Start and searched when an item is picked.
    /// </summary>
    private List<HpResponseGashaListCourse> mbrItemScoutCourses = new List<HpResponseGashaListCourse>();

    public const float c_SWIPETOLERANCE = 1.0f;

    public HpResponseGashaItemFeature responseGashaItemFeature;

    public void Start()
    {
        this.ErrorCheckPublicObject();

        var itemIndex = this.thisItem.itemIndex;
        var thisData = HpScreenGasha.I.gashaData[itemIndex];

        HpScreenGasha.I.SetListItem(this, itemIndex);

        var courses = new List<HpResponseGashaListCourse>();
        for (int i = 0; i < thisData.courses.Length; i++)
        {
            // Each course goes to exactly one list: the button list for ordinary courses, the
            // dialog list for isInDialogBox ones.
            if (!thisData.courses[i].isInDialogBox)
            {
                courses.Add(thisData.courses[i]);
            }
            else
            {
                this.mbrItemScoutCourses.Add(thisData.courses[i]);
            }
        }
        var sizeType = HpScreenGashaCourseButton.eSIZE.M;
        bool hasItemScout = this.mbrItemScoutCourses.Count > 0;
        // When an item scout button also has to fit, every course button uses the smaller
        // template.
        if (hasItemScout)
        {
            sizeType = HpScreenGashaCourseButton.eSIZE.S;
        }

        for (int i = 0; i < courses.Count; ++i)
        {//gasha回数ボタンの作成
            // The size enum value is cast to an index into buttonItemToClones, so the templates
            // there must follow the enum's order.
            var button = HpDef.Create<HpScreenGashaCourseButton>(this.buttonItemToClones[(int)sizeType], this.courseButtonParent, true);
            button.SetButtonData(courses[i], i);
        }

        var hasGem = false;
        foreach (var course in courses)
        {
            if (course.IsGem())
            {
                hasGem = true;
                break;
            }
        }
        // A gem-priced course shows the currency header and needs the larger top padding to make
        // room for it; otherwise the header is hidden.
        if (hasGem)
        {
            this.currencyItem.SetCurrencyAsGem();
            this.verticalLayoutGroup.padding.top = this.paddingTopExistsHeader;
        }
        else
        {
            this.currencyItem.gameObject.SetActive(false);
            this.verticalLayoutGroup.padding.top = this.paddingTopDefault;
        }

        // The detail button appears when there is an announcement or there are featured items.
        this.buttonDetail.gameObject.SetActive(!thisData.IsNullAnnouncement() || thisData.hasFeaturedItems);
        this.buttonIdolList.gameObject.SetActive(thisData.hasItemsIndex);

        #region 背景リストの作成

        var bgSpritePaths = HpScreenGasha.I.GetBackgroundSpritePaths(this.thisItem.itemIndex);
        this.mbrBackgroundMax = bgSpritePaths.Length;

        this.backgroundList.itemNum = this.mbrBackgroundMax;
        this.backgroundList.moveDuration = this.scrollBGDuration;
        this.backgroundList.moveEase = this.scrollBGEase;
        this.backgroundList.Create();
        this.backgroundPageList.itemNum = this.mbrBackgroundMax;
        this.backgroundPageList.Create();
        // With one image or none there is nothing to cycle, so scrolling and the page dots are
        // turned off.
        this.isBGScroll = this.mbrBackgroundMax > 1;
        if (this.isBGScroll)
        {
            this.backgroundPageList.gameObject.SetActive(true);
            this.UpdateBackgroundPageList();
        }
        else
        {
            this.backgroundPageList.gameObject.SetActive(false);
        }

        #endregion 背景リストの作成

        //アイドルスカウトダイアログ関係
        this.buttonItemScout.OnClickUp(this.ShowItemList);
        this.buttonItemScout.gameObject.SetActive(hasItemScout);

        // On returning from the exchange screen, the gasha screen is given this gasha's id.
        this.buttonExchange.OnClickUp(() =>
        {//交換ボタンのイベント登録
            HpScreenExchange.SetDefaultBackScreen(HpDef.eSCREENPATHTYPE.GASHA);
            HpScreenExchange.SetCategoryId(HpScreenExchangeDomain.GetCategoryIdWithLabel(HpScreenExchangeDomain.eCATEGORYLABEL.PremiumCoin));
            HpScreenExchange.SetOnBackScreenCallback(() =>
            {
                HpScreenGasha.SetInputParam(thisData.id);
            });
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EXCHANGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });

        //交換ボタンの表示
        var isExchangePriceByPremiumCoin = false;
        // ガシャの消費アイテムにプレミアムコインが含まれているかどうか
        for (int i = 0; i < courses.Count; i++)
        {
            // A single course that accepts premium coin is enough to show the exchange button.
            if (courses[i].step.hasPremiumCoin)
            {
                isExchangePriceByPremiumCoin = true;
            }
        }
        this.buttonExchange.gameObject.SetActive(isExchangePriceByPremiumCoin);
        this.premiumCoinCount.text = HpUserData.GetUserItems().GetItemQuantity(1000).ToString();

        //ガシャ詳細画面ボタンのイベント登録
        this.buttonDetail.OnClickUp(this.cbAnnouncementDialog);

        //対象アイドルボタンのイベント登録
        this.buttonIdolList.OnClickUp(this.cbAvailableDialog);
    }

    public void Update()
    {

        var gashaScreen = HpScreenGasha.I;
        if (gashaScreen.currentIndex != this.thisItem.itemIndex)
        {//タブがこのガシャでなければ何もしない
            return;
        }

        var inertList = gashaScreen.gashaList;
        // Nothing moves while a dialog is open or while the tab list is scrolling sideways at 0.1
        // or faster.
        if (this.isBGScroll && !HpUIManager.IsDialogExistOnScreen())
        {//ダイアログ表示中は背景スクロールしない
            if (Mathf.Abs(gashaScreen.tabListScrollRect.velocity.x) < 0.1)
            {//ガシャリストのスクロール速度が早くない時だけ実行したい処理

                // Holding the mouse button or a running tween restarts the timer, so the automatic
                // advance waits a full interval after the user lets go.
                if (Input.GetMouseButton(0) || this.backgroundList.IsTweening())
                {//ドラッグ中、または背景スクロール中だったら
                    this.mbrScrollCount = 0;
                }
                else
                {//指離してたら
                    this.mbrScrollCount += Time.deltaTime;
                }

                if (this.mbrScrollCount >= this.scrollBGInterval)
                {
                    // Subtracting the interval keeps the overshoot: with an interval of 3 and a
                    // count of 3.02, the next period starts at 0.02. The index wraps, so with 3
                    // images index 2 becomes (2 + 1) % 3 = 0.
                    this.mbrScrollCount -= this.scrollBGInterval;
                    this.mbrBackgroundIndex = (this.mbrBackgroundIndex + 1) % mbrBackgroundMax;
                    this.backgroundList.GoToNextItem();
                    this.UpdateBackgroundPageList();
                }

                // Swipe mode needs a horizontal swipe of at least c_SWIPETOLERANCE, no tween in
                // progress and the pointer inside the list's scrollable area.
                var swipeVerocity = HpUIManager.GetMouseSwipeVector();
                //スワイプ速度が閾値以上で、背景がスクロール中でなく、
                //スクロール可能領域内だったら
                if (Mathf.Abs(swipeVerocity.x) >= c_SWIPETOLERANCE && !this.backgroundList.IsTweening()
                    && inertList.IsMouseInsideScrollableArea(HpUIManager.GetMainCanvas()))
                {//スワイプモード
                    // A positive x swipe goes back one image, a negative one goes forward.
                    if (swipeVerocity.x > 0)
                    {//前の画像へ
                        this.backgroundList.GoToPrevItem();
                        // Adding mbrBackgroundMax before taking the remainder keeps the result
                        // non-negative, since C# % keeps the sign of the dividend: with 3 images,
                        // index 0 becomes (0 + 3 - 1) % 3 = 2.
                        this.mbrBackgroundIndex = (this.mbrBackgroundIndex + this.mbrBackgroundMax - 1) % mbrBackgroundMax;
                    }
                    else
                    {//次の画像へ
                        this.backgroundList.GoToNextItem();
                        this.mbrBackgroundIndex = (this.mbrBackgroundIndex + 1) % mbrBackgroundMax;
                    }
                    this.UpdateBackgroundPageList();
                }
            }
        }
    }

    private void cbButtonBGScroll()
    {
        // Flips isBGScroll, which Update checks before any timer or swipe handling.
        this.isBGScroll = !this.isBGScroll;
    }

    /// <summary>
    /// ボタン [対象アイドル] が押された時の処理。
    /// </summary>
    private void cbAvailableDialog()
    {
        // The dialog receives this page's gasha id, read by this item's index.
        HpDialogGashaAvailableIdolFast.SetInputParam(HpScreenGasha.I.gashaData[this.thisItem.itemIndex].id);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GASHA_AVAILABLE_IDOL);
    }

    /// <summary>
    /// ボタン [詳細] が押された時の処理。
    /// </summary>
    private void cbAnnouncementDialog()
    {
        var gashaData = HpScreenGasha.I.gashaData[this.thisItem.itemIndex];
        // The announcement flag is the negation of IsNullAnnouncement, the same test that partly
        // decides the detail button's visibility in Start.
        var announceParam = new HpScreenGashaInputParam(gashaData.id, gashaData.announcementId, !gashaData.IsNullAnnouncement(), gashaData.hasFeaturedItems);
        HpDialogIdolScoutAnnouncements.InputParam(announceParam);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ANNOUNCEMENTS_IDOL_SCOUT_DETAIL);
    }

    private void ErrorCheckPublicObject()
    {
    }

    private void UpdateBackgroundPageList()
    {
        var pageTiles = this.backgroundPageList.GetListItems();

        for (int i = 0; i < pageTiles.Count; i++)
        {
            // Tiles are matched by position: tile i takes pageColorCurrent when i equals
            // mbrBackgroundIndex, and all others take pageColorDefault.
            var img = pageTiles[i].GetComponent<Image>();
            if (i == this.mbrBackgroundIndex)
            {
                img.color = this.pageColorCurrent;
            }
            else
            {
                img.color = this.pageColorDefault;
            }
        }
    }

    /// <summary>
    /// ボタン [アイテムを使う] のダイアログを表示する。
    /// </summary>
    private void ShowItemList()
    {
        //アイドルスカウトガシャに使うアイテムを取り出す。
        var itemObjects = HpUserData.GetUserItems()
            .items.Where<HpUserItem>(item => IsCurrencyItem(item) && item.IsUsable() && item.IsExist())
            .ToArray();
        //使用アイテムの一覧と選択時のコールバックを渡す
        var inputParam = new HpDialogSelectableItemListParam(itemObjects, this.cbCurrencyItemSelected);
        // The dialog lists owned items that exist, are usable and are accepted by at least one
        // dialog-only course. Picking one calls cbCurrencyItemSelected.
        HpDialogSelectableItemList.SetInputParam(inputParam);

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SELECTABLE_ITEM_LIST);

    }

    /// <summary>
    /// 引数で受け取ったアイテムがアイドルスカウト用のコースで使えるかどうかを返す。
    /// </summary>
    private bool IsCurrencyItem(HpUserItem userItem)
    {
        // False when there are no dialog-only courses.
        return this.mbrItemScoutCourses.Any((course) => course.HasUserItem(userItem));
    }

    /// <summary>
    /// 選択されたアイテムで、ガシャの確認ダイアログを表示する。
    /// </summary>
    private void cbCurrencyItemSelected(HpDialogSelectableItemListResult result)
    {
        var gashaScreen = HpScreenGasha.I;
        HpUserItem currencyItem = result.GetSelectedListItem().GetShowingItem();
        // The gasha data comes from the screen's current tab index, not from this item's own
        // index.
        var gashaData = gashaScreen.gashaData[gashaScreen.currentIndex];
        // The first dialog-only course that accepts the item is used, and the item is registered
        // on it as the currency to consume before the confirm dialog opens.
        var scoutCourseIndex = this.mbrItemScoutCourses.FindIndex((course) => course.HasUserItem(currencyItem));
        var courseData = this.mbrItemScoutCourses[scoutCourseIndex];
        courseData.RegisterConsumptionCurrencyId(currencyItem);

        var itemTypeName = gashaScreen.GetItemTypeName(courseData);
        // No currency sprite is passed on this path; the item's name, the course's item type name
        // and the owned quantity are passed.
        this.ShowConfirm(gashaData, courseData, currencyItem.name, itemTypeName, null, currencyItem.GetQuantity());
    }

    /// <summary>
    /// ガシャの確認ダイアログを表示する。
    /// </summary>
    private void ShowConfirm(HpResponseGashaListItem gashaData, HpResponseGashaListCourse course, string currencyName, string currencyTypeName, Sprite currencySprite, int possessionNum)
    {
        HpDialogGashaConfirm.SetInputParam(gashaData, course, currencyName, currencyTypeName, currencySprite, possessionNum);
        HpDialogGashaConfirm.OpenSuitableDialog();
    }
}
