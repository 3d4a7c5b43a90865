/*
 * Drives the special lesson confirmation dialog. A caller stores a lesson type and a start
 * callback through the static SetInputParam before the dialog is created. Start then builds the
 * four lesson buttons, fills the UI for that type and wires the buttons. Menu entries, lesson
 * counts, memo needs, unlock conditions and the target card all come from the
 * HpScreenSpecialLesson singleton. Pressing an unselected lesson button redraws the dialog for
 * that type, while pressing the selected one closes the dialog and then invokes the stored
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Dialog_0104_LessonConfirm
public class HpDialogSpecialLessonStartConfirm : MonoBehaviour
{
	[HeaderAttribute("Text Format")]
	public string afterLessonValueString = string.Empty;

	/// <summary>
	/// Total width shared by the memo table columns; UpdateMemoInfoScrollList divides it by the
	/// number of menu conditions, so 2 conditions give 265 each and 3 give about 176.67.
	/// </summary>
	private const float c_LESSON_MEMO_TABLE_SIZE_X = 530f;

	/** 編集後の表示色 */
	private static readonly Color c_VISUAL_TITLE_TEXT_COLOR = new Color(253f, 174f, 71f);

	// -----------------------------------------------
	// public
	// -----------------------------------------------
	public static HpDialogSpecialLessonStartConfirm I = null;
	
	// -----------------------------------------------
	// inspctor参照
	// -----------------------------------------------
	public HpButtonEX goToLessonButton;
	public HpButtonEX closeButton;
	public Text titleText;
	public Image lessonTypeIconLeftImage;
	public Image lessonTypeIconRightImage;

	[HeaderAttribute("Lesson Memo Table")]
	public HpCenteredList memoTableScrollList;
	public RectTransform memoTableScrollListParent;
	public GameObject separatorLine;
	public Text memoTableDescriptionText;

	[HeaderAttribute("Idol Status Text")]
	public Text currentVocalValueText;
	public Text afterVocalLessonsValueText;
	public Text currentDanceValueText;
	public Text afterDanceLessonsValueText;
	public Text currentVisualValueText;
	public Text afterVisualLessonsValueText;

	[HeaderAttribute("Lesson Type Icon Sprites")]
	public Sprite[] lessonTypeIconSprites;

	[HeaderAttribute("Lesson Button")]
	public RectTransform lessonButtonParentUpper;
	public RectTransform lessonButtonParentMiddle;
	public RectTransform lessonButtonParentLower;

	[HeaderAttribute("Tutorial")]
	public HpDialogSpecialLessonStartConfirmTutorial spLessonStartTutorial;

	// -----------------------------------------------
	// member
	// -----------------------------------------------
	private HpSpecialLessonButton	mbrLessonButtonVocal;
	private HpSpecialLessonButton	mbrLessonButtonDance;
	private HpSpecialLessonButton	mbrLessonButtonVisual;
	/// <summary>
	/// Shares the lower parent with the Visual button; UpdateDialogUi shows either the three normal
	/// buttons (normal lessons not completed) or this one (completed), never both groups.
	/// </summary>
	private HpSpecialLessonButton	mbrLessonButtonLimitBreak;
	private HpDialog				mbrThisDialogComponent;
	/// <summary>
	/// Type currently on screen; the limit-break button reads it at click time as its own lesson
	/// type.
	/// </summary>
	private HpDef.eSP_LESSON_TYPE	mbrSelectedLessonType;
	private List<GameObject>		mbrSeparatorLineList = new List<GameObject>();
	
	// -----------------------------------------------
	// static
	// -----------------------------------------------
	private static HpDef.eSP_LESSON_TYPE s_SelectedLessonType = HpDef.eSP_LESSON_TYPE.VOCAL;

	/// <summary>
	/// cbPressLessonButton calls this directly after the close animation, so SetInputParam must
	/// supply it before a lesson can be started.
	/// </summary>
	private static Action<HpDef.eSP_LESSON_TYPE> s_OnLessonStartAction = null;

	/// <summary>
	/// Values equal the number of memo columns, so a condition count casts straight to it; each
	/// table item uses it to choose its dot style.
	/// </summary>
	public enum eMEMO_TABLE_ITEM_TYPE
	{
		TWO_ITEM = 2,
		THREE_ITEM = 3,
	}


	//////////////////////////////////////////////////////////////////////////
	// Public
	//////////////////////////////////////////////////////////////////////////
	public void Awake()
	{
		I = this;
	}

	public void OnDestroy()
	{
		I = null;
	}

	public void Start()
	{
		// コンポーネント
		mbrThisDialogComponent = this.transform.GetComponent<HpDialog>();

		ErrorCheckObject();

		// Buttons must exist before UpdateDialogUi and SetButtonCallback reach them, which fixes
		// the order of these calls.
		CreateLessonButton();

		// Shows the type last given to SetInputParam; the static keeps that value across dialog
		// instances and starts as VOCAL.
		UpdateDialogUi(s_SelectedLessonType);

		SetButtonCallback();

		// チュートリアル
		spLessonStartTutorial.CheckTutorial();
	}

	/// <summary>
	/// Rebuilds the memo cost table for the next lesson of a type: one column per menu condition,
	/// each an equal share of c_LESSON_MEMO_TABLE_SIZE_X, with separator lines between columns.
	/// </summary>
	private void UpdateMemoInfoScrollList(HpDef.eSP_LESSON_TYPE eLessonType)
	{
		int menuNum			= HpScreenSpecialLesson.I.GetTotalLessonedCount(eLessonType);
		var menuCondList	= HpScreenSpecialLesson.I.GetMenuCondList(eLessonType, menuNum);
		float width			= c_LESSON_MEMO_TABLE_SIZE_X / menuCondList.Count;
		
		// マスターデータのアイテム枚数とタイトルにある表のカテゴリ枚数が同じかどうか確認
		var tableItemType	= (eMEMO_TABLE_ITEM_TYPE)menuCondList.Count;

		// The template is resized before Create so every cloned column takes the new width.
		HpScrollItem	itemRoot = memoTableScrollList.itemToClone;
		RectTransform	itemRootRTForSizeDelta = itemRoot.GetComponent<RectTransform>();
		itemRoot.widthX			= width;
		itemRootRTForSizeDelta.sizeDelta = new Vector2(width, itemRootRTForSizeDelta.sizeDelta.y);

		memoTableScrollList.itemNum		= menuCondList.Count;
		memoTableScrollList.Create();

		List<HpScrollItem> itemList		= memoTableScrollList.GetListItems();
		for(int i = 0; i < menuCondList.Count; i++)
		{
			HpDialogSpecialLessonStartConfirmItem item = itemList[i].GetComponent<HpDialogSpecialLessonStartConfirmItem>();
			item.UpdateItemUi(menuCondList[i], tableItemType);
		}

		// 区切り線
		for(int i = 0; i < mbrSeparatorLineList.Count; i++)
		{
			// Separators from an earlier call are destroyed before new ones are made, since this
			// runs each time the shown type changes.
			Destroy(mbrSeparatorLineList[i]);
		}
		// The template line stays hidden; only its clones are shown.
		separatorLine.SetActive(false);

		float separatorLinePosStartX = -265f;
		for (int i = 0; i < menuCondList.Count - 1; i++)
		{
			GameObject separator	= Instantiate(separatorLine);
			separator.SetActive(true);
			separator.transform.SetParent(memoTableScrollListParent);
			separator.transform.localScale		= Vector3.one;
			// Separator i sits at -265 + (i + 1) * width, so with 3 columns (width about 176.67)
			// the two lines land at about -88.33 and 88.33.
			separator.transform.localPosition	= new Vector3(separatorLinePosStartX + (width + i * width), separatorLine.transform.localPosition.y, 0);
			mbrSeparatorLineList.Add(separator);
		}
	}

	/// <summary>
	/// The tutorial points at the Vocal button, which exists only after Start has run
	/// CreateLessonButton.
	/// </summary>
	public HpButtonEX GetTutorialTargetLessonButton()
	{
		return mbrLessonButtonVocal.GetComponent<HpButtonEX>();
	}

	/// <summary>
	/// Must be called before the dialog is instantiated, because Start reads these statics once.
	/// </summary>
	public static void SetInputParam(HpDef.eSP_LESSON_TYPE eLessonType, Action<HpDef.eSP_LESSON_TYPE> cbOnLessonStart)
	{
		s_SelectedLessonType	= eLessonType;
		s_OnLessonStartAction	= cbOnLessonStart;
	}

	//////////////////////////////////////////////////////////////////////////
	// Private
	//////////////////////////////////////////////////////////////////////////
	private void ErrorCheckObject()
	{
	}

	private void CreateLessonButton()
	{
		mbrLessonButtonVocal		= HpSpecialLessonButton.LoadLessonButton(lessonButtonParentUpper, HpDef.eSP_LESSON_TYPE.VOCAL);
		mbrLessonButtonDance		= HpSpecialLessonButton.LoadLessonButton(lessonButtonParentMiddle, HpDef.eSP_LESSON_TYPE.DANCE);
		mbrLessonButtonVisual		= HpSpecialLessonButton.LoadLessonButton(lessonButtonParentLower, HpDef.eSP_LESSON_TYPE.VISUAL);

		mbrLessonButtonLimitBreak	= HpSpecialLessonButton.LoadLessonButton(lessonButtonParentLower, HpDef.eSP_LESSON_TYPE.LIMITBREAK);
	}
	
	private void SetButtonCallback()
	{
		mbrLessonButtonVocal.SetOnClickUpCallback	(() => { this.cbPressLessonButton(mbrLessonButtonVocal, HpDef.eSP_LESSON_TYPE.VOCAL); });
		mbrLessonButtonDance.SetOnClickUpCallback	(() => { this.cbPressLessonButton(mbrLessonButtonDance, HpDef.eSP_LESSON_TYPE.DANCE); });
		mbrLessonButtonVisual.SetOnClickUpCallback	(() => { this.cbPressLessonButton(mbrLessonButtonVisual, HpDef.eSP_LESSON_TYPE.VISUAL); });

		// Limit-break has no type of its own; the lambda reads mbrSelectedLessonType when clicked,
		// so it acts on whichever type is displayed then.
		mbrLessonButtonLimitBreak.SetOnClickUpCallback(() => { this.cbPressLessonButton(mbrLessonButtonLimitBreak, mbrSelectedLessonType); });
		
		goToLessonButton.OnClickUp(cbPressGoToLessonButton);

		closeButton.OnClickUp(mbrThisDialogComponent.CloseDialog);
	}
	
	/// <summary>
	/// Redraws everything for one lesson type and records it as selected; called from Start and on
	/// each press of an unselected lesson button, and ends by rebuilding the memo table.
	/// </summary>
	private void UpdateDialogUi(HpDef.eSP_LESSON_TYPE eLessonType)
	{
		// 選択対象のレッスンタイプを更新
		mbrSelectedLessonType = eLessonType;

		// レッスンメニューマスタデータを探す
		List<HpMasterSpLessonMenus> lessonMenuList = HpScreenSpecialLesson.I.FindLessonMenuList(eLessonType);
		// The count of finished lessons indexes the next menu entry: after 2 lessons, entry 2
		// gives the third lesson's bonus, so the count must stay below the list length.
		int lessonedCount = HpScreenSpecialLesson.I.GetTotalLessonedCount(eLessonType);
		
		// カウントの増加画面上部
		afterVocalLessonsValueText.gameObject.SetActive(eLessonType == HpDef.eSP_LESSON_TYPE.VOCAL);
		afterDanceLessonsValueText.gameObject.SetActive(eLessonType == HpDef.eSP_LESSON_TYPE.DANCE);
		afterVisualLessonsValueText.gameObject.SetActive(eLessonType == HpDef.eSP_LESSON_TYPE.VISUAL);

		// レッスンタイプごとの更新
		switch(eLessonType)
		{
		// No branch handles LIMITBREAK, so for that type the title and after-values keep their
		// earlier contents.
		case HpDef.eSP_LESSON_TYPE.VOCAL:
			titleText.text					= HpLocalizeManager.GetMessage("splesson/vocal_lesson").message;
			titleText.color					= HpScreenSpecialLesson.I.GetTextColor(eLessonType);
			afterVocalLessonsValueText.text	= GetAfterLessonValueString(eLessonType, lessonMenuList[lessonedCount].additionalValue);
			break;
		case HpDef.eSP_LESSON_TYPE.DANCE:
			titleText.text = HpLocalizeManager.GetMessage("splesson/dance_lesson").message;
			titleText.color = HpScreenSpecialLesson.I.GetTextColor(eLessonType);
			afterDanceLessonsValueText.text = GetAfterLessonValueString(eLessonType, lessonMenuList[lessonedCount].additionalValue);
			break;
		case HpDef.eSP_LESSON_TYPE.VISUAL:
			titleText.text = HpLocalizeManager.GetMessage("splesson/visual_lesson").message;
			titleText.color = new Color(
			                            c_VISUAL_TITLE_TEXT_COLOR.r / 255,
			                            c_VISUAL_TITLE_TEXT_COLOR.g / 255,
			                            c_VISUAL_TITLE_TEXT_COLOR.b / 255);

			afterVisualLessonsValueText.text = GetAfterLessonValueString(eLessonType, lessonMenuList[lessonedCount].additionalValue);
			break;
		}

		bool isCompleted = HpScreenSpecialLesson.I.IsCompletedNormalLesson();
		mbrLessonButtonVocal.gameObject.SetActive(!isCompleted);
		mbrLessonButtonDance.gameObject.SetActive(!isCompleted);
		mbrLessonButtonVisual.gameObject.SetActive(!isCompleted);
		mbrLessonButtonLimitBreak.gameObject.SetActive(isCompleted);

		// 各ボタンに表示するテキスト
		mbrLessonButtonVocal.UpdateButtonUi(eLessonType == HpDef.eSP_LESSON_TYPE.VOCAL, HpDef.eSP_LESSON_TYPE.VOCAL);
		mbrLessonButtonDance.UpdateButtonUi(eLessonType == HpDef.eSP_LESSON_TYPE.DANCE, HpDef.eSP_LESSON_TYPE.DANCE);
		mbrLessonButtonVisual.UpdateButtonUi(eLessonType == HpDef.eSP_LESSON_TYPE.VISUAL, HpDef.eSP_LESSON_TYPE.VISUAL);
		mbrLessonButtonLimitBreak.UpdateButtonUi(isCompleted, HpDef.eSP_LESSON_TYPE.LIMITBREAK);

		// 次に進むのに必要なレッスンレベルすでに確認している。none以外なら解放条件なので、条件未達成の画面を表示
		int nextLessonCondSetID = HpScreenSpecialLesson.I.GetNextLessonCellCondSetId();
		HpMasterSpLessonCellCond spLessonCondition = HpScreenSpecialLesson.I.SearchUnReleaseCellConditions(nextLessonCondSetID);
		// Shown only while the next cell is locked by a level condition; pressing it goes to the
		// normal lesson screen.
		goToLessonButton.gameObject.SetActive(spLessonCondition != null && spLessonCondition.GetCellConditionsType() == HpDef.eCELL_COND_TYPE.LEVEL);

		// 能力値を表示
		HpUserCard uc = HpScreenSpecialLesson.I.GetTargetUserCard();
		// Stats are computed at the card's current level.
		currentVocalValueText.text			= uc.CalculateVocal(uc.level).ToString();
		currentDanceValueText.text			= uc.CalculateDance(uc.level).ToString();
		currentVisualValueText.text			= uc.CalculateVisual(uc.level).ToString();

		// The enum's integer value indexes the sprite array, so the array needs an entry for each
		// type passed here.
		lessonTypeIconLeftImage.sprite		= lessonTypeIconSprites[(int)eLessonType];
		lessonTypeIconRightImage.sprite		= lessonTypeIconSprites[(int)eLessonType];

		// 足りる（無限の場合は判定しない）
		bool isEnough = HpScreenSpecialLesson.I.IsEnoughMemoNextLessonMenu(eLessonType);
		// A shortage swaps the description for a warning text and turns it red.
		if (isEnough)
		{
			memoTableDescriptionText.text	= HpLocalizeManager.GetMessage("splesson/start_confirm_description").message;
			memoTableDescriptionText.color	= HpDef.CreateColorFromHtmlString("#333333");
		}
		else
		{
			memoTableDescriptionText.text	= HpLocalizeManager.GetMessage("splesson/start_confirm_not_enough_memo").message;
			memoTableDescriptionText.color	= HpDef.CreateColorFromHtmlString("#eb3d58");
		}

		UpdateMemoInfoScrollList(eLessonType);
	}
	
	/// <summary>
	/// Adds a menu bonus to the card's current parameter: current 120 and bonus 15 give 135,
	/// written with 15 into afterLessonValueString.
	/// </summary>
	private string GetAfterLessonValueString(HpDef.eSP_LESSON_TYPE eLessonType, int sAdditionalValue)
	{
		int currentParameter = HpScreenSpecialLesson.I.GetCurrentCardParam(eLessonType);
		
		int afterParameter = currentParameter + sAdditionalValue;
		
		return string.Format(afterLessonValueString, afterParameter.ToString(), sAdditionalValue.ToString());
	}

	/// <summary>
	/// A second press on the selected button starts the lesson; a press on any other button only
	/// switches the view to its type.
	/// </summary>
	private void cbPressLessonButton(HpSpecialLessonButton pTargetButton, HpDef.eSP_LESSON_TYPE eLessonType)
	{
		bool isSelected	= pTargetButton.IsSelected();
		if(isSelected)
		{
			// フレームに Close Dialog が入ると誤動作してしまう不具合の暫定対処
			// 【iOS】頂点レッスンコレクションで使用するメモが不足した場合の画面で右にスワイプするとレッスンを実行してしまう
			// GameObject が無効になり、Destroy される前に iTween が完了するかどうかによって挙動が変わることが原因と思われる
			int nextLessonCondSetID              = HpScreenSpecialLesson.I.GetNextLessonCellCondSetId();
			HpMasterSpLessonCellCond spCondition = HpScreenSpecialLesson.I.SearchUnReleaseCellConditions(nextLessonCondSetID);
			
			bool isEnough                        = HpScreenSpecialLesson.I.IsEnoughMemoNextLessonMenu(eLessonType);
			// Returns without effect while the next cell is still locked or memos are short, so a
			// lesson cannot start in either state.
			if(spCondition != null || !isEnough)
			{
				return;
			}
			
			// The loading indicator is raised before the close, so it is already up while the
			// dialog closes and the callback runs.
			HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			
			// 選択している状態の時はレッスンを開始
			pTargetButton.SetButtonSeCueId(HpAcbManager.eSE_CUE_ID.UI_PUSH_004);
			
			// Dialogが閉じ終えたらレッスンを開始する
			mbrThisDialogComponent.SetOnPopDownEnd(() => { s_OnLessonStartAction(eLessonType); });
			mbrThisDialogComponent.CloseDialog();
		}
		else
		{
			// 未選択の時は表示を選択したレッスンの表示に切り替え
			pTargetButton.SetButtonSeCueId(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
			// Redrawing marks the pressed type as selected, so a second press on the same button
			// takes the start branch.
			UpdateDialogUi(eLessonType);
		}
	}
	
	/// <summary>
	/// Hands the target card to the lesson top screen through its static setter, then requests that
	/// screen.
	/// </summary>
	private void cbPressGoToLessonButton()
	{
		HpUserCard userCardData = HpScreenSpecialLesson.I.GetTargetUserCard();
		HpScreenLessonTop.SetInputParam(userCardData);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.LESSON_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}
}
