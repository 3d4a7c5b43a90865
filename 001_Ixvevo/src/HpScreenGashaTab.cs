/*
 * Sets up one gasha tab in the tab scroll list from HpScreenGasha.I.gashaData at its item index:
 * the name, the period, the remaining time and a balloon counting how many draws the player can
 * still afford. A tap switches the screen's tab unless the tab was dragged during it. Update
 * refreshes the remaining time every frame. SetTabState recolors the texts, outlines and toggle
 * using colors held by HpScreenGasha.I.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenGashaTab : MonoBehaviour
{
    public const int c_MAX_NUM_BALLOON_UPPER_LIMIT = 99;

    public const float c_SCROLL_TENSION = 0.2f;

    #region Header of Game Object

    [Header("Game Object")]
    public HpScrollList thisScrollList;

    public HpScrollItem scrollItem;

    public HpButtonEX thisButton;

    /// <summary>
    /// タブ名の文字を表示するテクストオブジェクト。
    /// </summary>
    public Text tabTextNameObject;

    /// <summary>
    /// ガシャ開催期間の文字を表示するテクストオブジェクト。
    /// </summary>
    public Text tabTextPeriodObject;

    /// <summary>
    /// ガシャ回数のバルーンオブジェクト。
    /// </summary>
    public GameObject maxNumBalloon;

    public Text maxNumTextObject;
    /// <summary>
    /// NEW のバルーンオブジェクト。
    /// </summary>
    public GameObject newBalloon;

    #endregion Header of Game Object

    public Text textLimitTime;

    public void Start()
    {
        this.ErrorCheckPublicObject();
        var gashaDatas = HpScreenGasha.I.gashaData;
        var index = this.scrollItem.itemIndex;
        var gashaData = gashaDatas[index];

        //ボタンが押された時の動作
        this.thisButton.OnClickUp(() =>
        {
            // A tap that also dragged the tab is treated as a scroll, not a selection.
            if (this.scrollItem.IsMoved())
            {//タップ中にタブが動いていたら、タブ切り替えを無効化する。
                return;
            }

            HpScreenGasha.I.ChangeTabIndex(index);
        });

        //タブに表示するガシャ名
        if (gashaData.tabText != null && gashaData.tabText.Length > 0)
        {
            this.tabTextNameObject.text = gashaData.tabText;
        }
        else
        {
            this.tabTextNameObject.text = string.Empty;
        }

        //ガシャ開催期間
        if (!gashaData.isEndTimeDisplayed)
        {
            this.tabTextPeriodObject.gameObject.SetActive(false);
        }
        else
        {
            this.tabTextPeriodObject.text = HpScreenGasha.I.ConvertPeriodToString(gashaData);
            this.tabTextPeriodObject.gameObject.SetActive(true);
        }

        //ガシャの残り表示
        var timeObj = this.textLimitTime.transform.parent.gameObject;
        timeObj.SetActive(gashaData.isRemainTimeDisplayed);
        this.textLimitTime.text = HpDef.ConvertRemainingTimeToString(gashaData.endAt);

        //抽出可能回数
        var courses = gashaData.courses.ToList<HpResponseGashaListCourse>();
        int maxNum = 0;

        // The currency and owned quantity come from the first course, taken before non-drawable
        // courses are removed, and every course in the loop shares them.
        var baseCourse = courses[0];
        var currencyType = baseCourse.GetCurrencyType();
        var currencyQuantity = HpScreenGasha.I.GetOwnedCurrencyQuantity(currencyType, baseCourse.currencyId);
        courses.RemoveAll((c) => !c.drawable);

        while (courses.Count > 0)
        {
            // LINQ OrderBy is stable and the later OrderBy becomes the primary key, so courses are
            // sorted by total price, and price per draw only separates equal prices.
            baseCourse = courses.OrderBy((c) => (float)c.step.price / (float)c.step.drawingCount)//ガシャ1回の金額が安い順に並び変えて、
                .OrderBy((c) => c.step.price)//価格の安い順に並び変える。
                .First();//先頭を取る
            courses.Remove(baseCourse);//取り出したコースをリストから除外

            // The count stops at the first remaining course in this order that is not
            // producer-point, even if later courses are.
            if (!baseCourse.IsProducerPoint())
            {//プロデューサポイントでなければ終了
                break;
            }

            if (baseCourse.step.price == 0)
            {
                // Free courses add their remaining draw count without spending anything.
                maxNum += baseCourse.remainDrawableCount;
            }
            else
            {
                var limitAmount = c_MAX_NUM_BALLOON_UPPER_LIMIT;
                // Integer division gives the affordable purchases, capped at 99. With 250 owned,
                // price 100 and drawingCount 10, this buys 2, adds 20 draws and leaves 50 for the
                // next course.
                var i = Mathf.Min(currencyQuantity / baseCourse.step.price, limitAmount);
                maxNum += baseCourse.step.drawingCount * i;
                currencyQuantity -= baseCourse.step.price * i;
            }
        }

        // The total is clamped to 99 again, and a total of zero hides the balloon.
        maxNum = Mathf.Min(maxNum, c_MAX_NUM_BALLOON_UPPER_LIMIT);
        if (maxNum > 0)
        {
            this.maxNumBalloon.SetActive(true);
            this.maxNumTextObject.text = maxNum.ToString();
        }
        else
        {
            this.maxNumBalloon.SetActive(false);
        }
    }

    public void Update()
    {
        var gashaScreen = HpScreenGasha.I;
        var gashaData = gashaScreen.gashaData[this.scrollItem.itemIndex];

        if (gashaData.isRemainTimeDisplayed)
        {
            this.textLimitTime.text = HpDef.ConvertRemainingTimeToString(gashaData.endAt);
        }
    }

    private void ErrorCheckPublicObject()
    {
    }

    /// <summary>
    /// ガシャタブの見かけを設定する。
    /// </summary>
    public void SetTabState(bool isSelected)
    {

        // GetComponents returns every Outline on each text, so stacked outlines all change color.
        var pieceNameOutline = this.tabTextNameObject.GetComponents<Outline>();
        var periodOutline = this.tabTextPeriodObject.GetComponents<Outline>();

        if (isSelected)
        {
            this.tabTextNameObject.color = HpScreenGasha.I.currentTabTextColor;
            this.tabTextPeriodObject.color = HpScreenGasha.I.currentTabTextColor;
            foreach (var outline in pieceNameOutline)
            {
                outline.effectColor = HpScreenGasha.I.currentTabShadowColor;
            }
            foreach (var outline in periodOutline)
            {
                outline.effectColor = HpScreenGasha.I.currentTabShadowColor;
            }
        }
        else
        {
            this.tabTextNameObject.color = HpScreenGasha.I.defaultTabTextColor;
            this.tabTextPeriodObject.color = HpScreenGasha.I.defaultTabTextColor;
            foreach (var outline in pieceNameOutline)
            {
                outline.effectColor = HpScreenGasha.I.defaultTabShadowColor;
            }
            foreach (var outline in periodOutline)
            {
                outline.effectColor = HpScreenGasha.I.defaultTabShadowColor;
            }
        }

        this.thisButton.SwitchToggle(isSelected);
    }
}
