/*
 * Fills one cell of the special lesson board grid, with four cells per row: column 0 shows the
 * lesson count label, and columns 1 to 3 show the vocal, dance and visual lesson values for that
 * row. The cell's position comes from the HpScrollItem index on the same GameObject. Rows past the
 * board's normal lesson count read from the limit-break menu list instead of the normal lists.
 * UpdateItemUi stores the matched menu and a 1-based lesson number, and the hold callback later
 * passes them to the detail dialog. Update records where each press starts so that a drag can
 * cancel that hold.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HpDialogSpecialLessonBoardItem : MonoBehaviour {
	//
	// HpDialogSpecialLessonBoard.cs  カラム行 Scrollitemから呼びされる
	// カバー情報をセットするスクリプト
	//

	/// <summary>
	/// ドラッグ幅のためのパラメーター
	/// </summary>
	private const float c_DRAG_TOLERANCE = 10f;

	[Header("Text Format")]
	public string additionalValueString = string.Empty;

	/// <summary>
	/// The column inside a row is itemIndex % 4 cast to this enum, so the members must stay in this
	/// order and start at 0.
	/// </summary>
	public enum eCELL_TYPE : int
	{
		COUNT = 0,
		VOCAL,
		DANCE,
		VISUAL,
	}

	// カラム表示用テキスト
	public Text itemText;
	// マス情報表示ボタン
	public HpButtonEX cellButton;
	// 完了スタンプオブジェクト
	public GameObject completeStamp;
    // データのないスタンプオブジェクト
    public GameObject nonDataCellObject;

    /// <summary>
    /// The menu shown by this cell. It is null for the count column and for lesson cells with no
    /// matching menu, and the hold callback does nothing while it is null.
    /// </summary>
    private HpMasterSpLessonMenus mbrLessonMenu;
    /// <summary>
    /// The 1-based lesson number inside the normal or limit-break section. It is passed to the
    /// detail dialog together with mbrLessonMenu.
    /// </summary>
    private int mbrLessonNum = -1;
    /// <summary>
    /// The pointer position when the last left-button or touch press began. The hold callback
    /// compares against it.
    /// </summary>
    private Vector3 mbrTouchStartPos = Vector3.zero;

    //----------------------
    // UnityEvent
    //----------------------

    public void Start()
	{
		// プレハブの setting 漏れ チェック
		ErrorCheckObject();

        // Only a hold on the cell button, not a plain click, opens the lesson detail dialog.
        cellButton.OnHold(0.5, cbShowLessonDataDialog);

    }

    private void Update()
    {
        // The position is captured on the frame a press begins, so the hold callback can measure
        // how far the pointer has moved since then.
        if (Input.GetMouseButtonDown(0))
        {
            mbrTouchStartPos = Input.mousePosition;
        }
    }

    public void UpdateItemUi()
    {
        // 列の総数
        int itemNumPerGroup = 4;

        // アイテムのインデックスを取得する
        int itemIndex = GetItemIndex();
        // どの列かを割り出す
        int cellIndex = itemIndex % itemNumPerGroup;
        // 行番号を取得
        int rowNum = itemIndex / itemNumPerGroup;

        // Worked example with 5 normal lessons: itemIndex 22 gives cell 22 % 4 = 2 (DANCE) and row
        // 22 / 4 = 5, so limitbreakLessonNum is 0 and the cell reads the first limit-break menu.
        int maxNormalLessonNum = HpDialogSpecialLessonBoard.I.GetNormalLessonMaxNum();
        int limitbreakLessonNum = rowNum - maxNormalLessonNum;

        List<HpMasterSpLessonMenus> menuList = null;
        // 各UIのセットしていく
        HpDef.eSP_LESSON_TYPE lessonType = this.GetCellLessonType((eCELL_TYPE)cellIndex);
        // The defaults are empty text, no menu and lessonIndex -1. SetCellFilter treats -1 as the
        // marker for drawing a no-data cell.
        string displayValueSting = string.Empty;
        int lessonIndex = -1;
        mbrLessonMenu = null;
        switch ((eCELL_TYPE)cellIndex)
        {
            case eCELL_TYPE.COUNT: // レッスン回数
                {
                    // Normal rows show row + 1. Limit-break rows restart at 1: with 5 normal
                    // lessons, row 6 shows limit-break count 2.
                    if (maxNormalLessonNum > rowNum)
                    {
                        string text = HpLocalizeManager.GetMessage("splesson/lesson_count").message;
                        displayValueSting = string.Format(text, (rowNum + 1));
                    }
                    else
                    {
                        string text = HpLocalizeManager.GetMessage("splesson/lessonboard_limitbreak_count").message;
                        displayValueSting = string.Format(text, (limitbreakLessonNum + 1));
                    }
                }
                break;
            case eCELL_TYPE.VOCAL: // ボーカルレッスン
            case eCELL_TYPE.DANCE: // ダンスレッスン
            case eCELL_TYPE.VISUAL: // ビジュアルレッスン
                {
                    if (maxNormalLessonNum <= rowNum)
                    {
                        // Each limit-break row has one menu for all three columns. Only the column
                        // whose lesson type matches that menu shows it; the other two keep
                        // lessonIndex -1 and draw as no-data.
                        menuList = HpScreenSpecialLesson.I.FindLessonMenuList(HpDef.eSP_LESSON_TYPE.LIMITBREAK);
                        HpMasterSpLessonMenus targetMenu = menuList[limitbreakLessonNum];

                        HpDef.eSP_LESSON_TYPE menuLessonType = targetMenu.GetLessonType();
                        if (menuLessonType == lessonType)
                        {
                            mbrLessonMenu = targetMenu;

                            // num は配列番号の事で、表示は num + 1
                            lessonIndex = targetMenu.num - 1;
                            displayValueSting = string.Format(additionalValueString, targetMenu.additionalValue);
                        }

                        // This is set whether or not the type matched, but it is only used when
                        // mbrLessonMenu was set.
                        mbrLessonNum = limitbreakLessonNum + 1;
                    }
                    else
                    {
                        menuList = HpScreenSpecialLesson.I.FindNormalLessonMenuList(lessonType);
                        // Rows past the end of this type's normal menu list leave the cell empty
                        // with lessonIndex -1.
                        if (menuList.Count > rowNum)
                        {
                            mbrLessonMenu = menuList[rowNum];

                            lessonIndex = rowNum;
                            displayValueSting = string.Format(additionalValueString, menuList[rowNum].additionalValue);
                        }

                        mbrLessonNum = rowNum + 1;
                    }

                    // This runs for every lesson column, matched or not. A reused scroll cell
                    // therefore always has its stamp and no-data overlays reset.
                    this.SetCellFilter(lessonType, lessonIndex);

                    break;
                }
            default:
                break;
        }

        itemText.text = displayValueSting;
        // The count column passes NON as its type, so it gets whatever colour GetTextColor gives
        // for NON.
        itemText.color = HpScreenSpecialLesson.I.GetTextColor(lessonType);
    }

    /// <summary>
    /// Maps a grid column to its lesson type. COUNT and any unlisted value give NON.
    /// </summary>
    private HpDef.eSP_LESSON_TYPE GetCellLessonType(eCELL_TYPE eCellType)
    {
        HpDef.eSP_LESSON_TYPE type = HpDef.eSP_LESSON_TYPE.NON;

        switch (eCellType)
        {
            case eCELL_TYPE.COUNT: // レッスン回数
                type = HpDef.eSP_LESSON_TYPE.NON;
                break;
            case eCELL_TYPE.VOCAL: // ボーカルレッスン
                type = HpDef.eSP_LESSON_TYPE.VOCAL;
                break;
            case eCELL_TYPE.DANCE: // ダンスレッスン
                type = HpDef.eSP_LESSON_TYPE.DANCE;
                break;
            case eCELL_TYPE.VISUAL: // ビジュアルレッスン
                type = HpDef.eSP_LESSON_TYPE.VISUAL;
                break;
            default:
                break;
        }

        return type;
    }

    //----------------------
    // other method
    //----------------------

    // プレハブの setting 漏れ チェック
    private void ErrorCheckObject()
	{ 
	}

    /// <summary>
    /// マスの描画フィルター表示
    /// </summary>
    /// <param name="eLessonType"></param>
    /// <param name="sLessonIndex"></param>
    private void SetCellFilter(HpDef.eSP_LESSON_TYPE eLessonType, int sLessonIndex)
    {
        // A lesson counts as complete when the user's finished count for its type is greater than
        // its 0-based index. With vocalLessonsCount 3, vocal indices 0 to 2 get the stamp and
        // index 3 does not.
        HpUserCardSpLesson spLessons = HpScreenSpecialLesson.I.GetTargetUserCard().spLesson;

        bool isFilter = false;

        switch (eLessonType)
        {
            case HpDef.eSP_LESSON_TYPE.NON: // レッスン回数
                isFilter = false;
                break;
            case HpDef.eSP_LESSON_TYPE.VOCAL: // ボーカルレッスン
                // 取得済みの数より、sLessonIndexのが低かったら完了
                isFilter = spLessons.vocalLessonsCount > sLessonIndex;
                break;
            case HpDef.eSP_LESSON_TYPE.DANCE: // ダンスレッスン
                // 取得済みの数より、sLessonIndexのが低かったら完了
                isFilter = spLessons.danceLessonsCount > sLessonIndex;
                break;
            case HpDef.eSP_LESSON_TYPE.VISUAL: // ビジュアルレッスン
                // 取得済みの数より、sLessonIndexのが低かったら完了
                isFilter = spLessons.visualLessonsCount > sLessonIndex;
                break;
        }
        
        // For lessonIndex -1, isFilter is ignored: the stamp is hidden and the no-data object is
        // shown.
        if (sLessonIndex != -1)
        {
            completeStamp.SetActive(isFilter);
            nonDataCellObject.SetActive(false);
        }
        else
        {
            // -1は限界突破の対応していないボーカルかダンスかビジュアルレッスンなので、
            // dataがないことを描画する
            nonDataCellObject.SetActive(true);
            completeStamp.SetActive(false);
        }
    }

    private int GetItemIndex()
    {
        // The cell depends on an HpScrollItem component on the same GameObject to know its grid
        // position.
        HpScrollItem item = this.transform.GetComponent<HpScrollItem>();

        return item.itemIndex;
    }

    /// <summary>
    /// セルのレッスンマスデータを表示する処理
    /// </summary>
    private void cbShowLessonDataDialog()
    {
        // Count cells and unmatched cells hold no menu, so a hold on them opens nothing.
        if (this.mbrLessonMenu == null)
        {
            return;
        }

        // Holdと同じ時にタップが処理されるのを防止
        Vector3 dragDistance = Input.mousePosition - mbrTouchStartPos;
        // If the pointer moved more than 10 pixels on either axis since the press began, the hold
        // is treated as a drag and ignored.
        if (Mathf.Abs(dragDistance.x) > c_DRAG_TOLERANCE || Mathf.Abs(dragDistance.y) > c_DRAG_TOLERANCE)
        {
            return;
        }

        // The lesson data is handed over through the static setter first, and only then is the
        // dialog requested.
        HpDialogSpecialLessonBoardDetail.SetDisplayLessonData(mbrLessonMenu, mbrLessonNum);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SPECIAL_LESSON_BOARD_DETAIL);
    }
}
