/*
 * One special-lesson menu button, created from a prefab for each lesson type by LoadLessonButton.
 * UpdateButtonUi takes the lesson's menu list, done count, next-cell condition and memo check from
 * HpScreenSpecialLesson.I. It then switches between two UI sets: the unselected face shows title,
 * remaining count and stat gain, and the selected face shows start, unmet condition or not enough
 * memo. The click callback must be given through SetOnClickUpCallback before Start, because Start
 * hands it to the button only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スペシャルレッスンのメニューボタンコンポーネントです。
/// </summary>
public class HpSpecialLessonButton
	: MonoBehaviour
{
	///====================================================================================================
	/// 変数宣言(ステート・プロパティ関連)
	///====================================================================================================

	// 自身のボタン
	public HpButtonEX thisButtonComponent;

	// 未選択時のUI
	[Header("UnSelected UI")]   public GameObject unselectedUiParent;
	                            public Text       titleText;
	                            public Text       remaindLessonCountText;
	                            public Text       plusText;
	                            public Text       paramUpValueText;
	                            public Text       paramUpLessonTypeText;
	                            /// <summary>
	                            /// Covers the button once the remaining count reaches zero.
	                            /// </summary>
	                            public GameObject lessonCompleteMask;

	// 選択時のUI
	[Header("Selected UI")] public GameObject selectedUiParent;
	                        public GameObject lessonStartUi;
	                        /// <summary>
	                        /// The three selected-state objects are shown one at a time, as decided
	                        /// in ActiveSelectedUi.
	                        /// </summary>
	                        public GameObject notEnoughConditionsUi;
	                        public GameObject notEnoughMemoUi;
	                        public Text       conditionsTitleText;
	                        public Text       conditionsNumText;

	// バズるアニメーションエフェクト関連
	[Header("Animation")] public GameObject lessonAvailableAnimEffect;
	                      public GameObject selectedLessonAvailableEffect;
	
	// メンバー変数
	private int    mbrRemaindLessonCount  = 0;		// 自身のメニューの残り回数
	private bool   mbrSelected            = false;	// このボタンが選択されているかどうか
    /// <summary>
    /// Read once in Start, so a delegate assigned afterwards doesn't change what the button already
    /// received.
    /// </summary>
    private Action mbrOnClickUpCallback   = null;   // ボタンが押されたときに実行関数

	///====================================================================================================
	/// 定数宣言
	///====================================================================================================

	// ボタンのプレハブへのパス
	private static string c_LESSON_BUTTON_PATH_VOCAL      = "Prefab/SpLessonButtonVocal";
	/// <summary>
	/// Resources paths, one prefab per lesson type, chosen in LoadLessonButton.
	/// </summary>
	private static string c_LESSON_BUTTON_PATH_DANCE      = "Prefab/SpLessonButtonDance";
	private static string c_LESSON_BUTTON_PATH_VISUAL     = "Prefab/SpLessonButtonVisual";
	private static string c_LESSON_BUTTON_PATH_LIMITBREAK = "Prefab/SpLessonButtonLimitBreak";

	///====================================================================================================
	/// プロパティ関連関数
	///====================================================================================================

	///--------------------------------------------------
	/// ゲッター
	///--------------------------------------------------

	/// <summary>
	///  ボタンが選択中か。
	/// </summary>
	/// <returns> true:選択中, false:非選択中 </returns>
	public bool IsSelected()
	{
		return this.mbrSelected;
	}

	/// <summary>
	/// メニューの残り回数を取得。
	/// </summary>
	/// <returns> メニューの残り回数</returns>
	public int GetRemaindLessonCount()
	{
		return this.mbrRemaindLessonCount;
	}
	
	///====================================================================================================
	/// 関数
	///====================================================================================================

	///--------------------------------
	/// スタート関数
	///--------------------------------
	public void Start()
	{
		// エラーチェック
		this.ErrorCheckObject();

		// ボタンコンポーネントにボタンが押されたときに実行する関数を登録。
        this.thisButtonComponent.OnClickUp(this.mbrOnClickUpCallback);
	}

    /// <summary>
    /// ボタンが押されたときに実行する関数を登録。
    /// </summary>
    /// <param name="pCallback"> ボタンが押されたときに実行関数 </param>
    public void SetOnClickUpCallback(Action pCallback)
    {
        this.mbrOnClickUpCallback = pCallback;
    }

	/// <summary>
	/// ボタンが押されたときに再生するSEのIDをセット。
	/// </summary>
	/// <param name="eSeCueId"> 再生するSEのID</param>
	public void SetButtonSeCueId(HpAcbManager.eSE_CUE_ID eSeCueId = HpAcbManager.eSE_CUE_ID.UI_PUSH_001)
	{
		this.thisButtonComponent.CueId = eSeCueId;
	}

    /// <summary>
    /// 受け取ったデータに沿って、表示するボタンのUIを更新する。
    /// </summary>
    /// <param name="bSelected">選択中のボタンかどうか</param>
    /// <param name="eLessonType">このボタンの対応する'eSP_LESSON_TYPE'</param>
    public void UpdateButtonUi(bool bSelected, HpDef.eSP_LESSON_TYPE eLessonType)
    {
		// 表示するデータを探す メニューのタイプがLIMITBREAKは専用のリストから取るようにする
		// 通常レッスンは合わせて配列の中から探してくるようにした
		List<HpMasterSpLessonMenus> targetList = null;
		if (eLessonType != HpDef.eSP_LESSON_TYPE.LIMITBREAK) {
			// Either lookup must return a non-null list, because its Count is read below without a
			// check.
			targetList = HpScreenSpecialLesson.I.FindNormalLessonMenuList(eLessonType);
		} else
		{
			targetList = HpScreenSpecialLesson.I.FindLessonMenuList(eLessonType);
		}

        // Only one of the two faces is active at a time.
        this.selectedUiParent.SetActive(bSelected);
        this.unselectedUiParent.SetActive(!bSelected);

		// 次のレッスンの解放条件を見つけ出し、暗転するかを決める
		int nextCellCondsSetId = HpScreenSpecialLesson.I.GetNextLessonCellCondSetId();
		// A null result means the next cell has no unmet condition, and both faces treat null as
		// the lessons being open.
		HpMasterSpLessonCellCond unReleasedCellCond = HpScreenSpecialLesson.I.SearchUnReleaseCellConditions(nextCellCondsSetId);

		// メモが足りているかどうか
		bool bEnoughMemo = HpScreenSpecialLesson.I.IsEnoughMemoNextLessonMenu(eLessonType);

		// これまでに行ったレッスンの回数
		int lessonDoneCount = HpScreenSpecialLesson.I.GetTotalLessonedCount(eLessonType);

		// 次、空のボタンにしないように残りの回数以下の時
		HpMasterSpLessonMenus nextLesson = (targetList.Count > lessonDoneCount)
										 ? targetList[lessonDoneCount]
										 : null;

		// The menu list is indexed by the done count, so the next lesson is
		// targetList[lessonDoneCount]. Example: 5 menus with 3 done give menu index 3 and 2
		// remaining. With 5 done, nextLesson is null and the remaining count is 0. So nextLesson
		// is null exactly when the remaining count is 0 or less.
		if (!bSelected)
		{
			// レッスン挑戦可能なら暗転演出を入りにする
            bool bLessonAvailable = (nextLesson != null) && (unReleasedCellCond == null) && bEnoughMemo;

			// ここで残りの挑戦回数を格納する
			this.mbrRemaindLessonCount = targetList.Count - lessonDoneCount;

            // 未選択中のボタンのUIを更新
            this.ActiveUnSelectedUi(nextLesson, bLessonAvailable);
        }
        else
        {
            // 選択中なので選択中のボタンのUIを更新
            this.ActiveSelectedUi(unReleasedCellCond, bEnoughMemo);
        }

        // Stored after the UI update so that IsSelected reports the state the UI now shows.
        mbrSelected = bSelected;
    }

	/// <summary>
	/// スペシャルレッスンのボタンのプレハブをロード。
	/// </summary>
	/// <param name="pParent">ボタンのプレハブを親を指定するtransform</param>
	/// <param name="eLessonType">lessonのタイプ情報</param>
	/// <returns>HpSpecialLessonButtonのインスタンス</returns>
	public static HpSpecialLessonButton LoadLessonButton(Transform pParent, HpDef.eSP_LESSON_TYPE eLessonType)
	{
		// プレハブに割り当てるパスを決める
		string prefabPath = string.Empty;
		// Unknown lesson types return null before anything is loaded, so callers must handle null.
		switch (eLessonType)
		{
			case HpDef.eSP_LESSON_TYPE.VOCAL:
				prefabPath = c_LESSON_BUTTON_PATH_VOCAL;
				break;

			case HpDef.eSP_LESSON_TYPE.DANCE:
				prefabPath = c_LESSON_BUTTON_PATH_DANCE;
				break;

			case HpDef.eSP_LESSON_TYPE.VISUAL:
				prefabPath = c_LESSON_BUTTON_PATH_VISUAL;
				break;

			case HpDef.eSP_LESSON_TYPE.LIMITBREAK:
				prefabPath = c_LESSON_BUTTON_PATH_LIMITBREAK;
				break;

			default:
				// エラー対策
                return null;
		}

		// プレハブを読み込む
		var buttonObj = (UnityEngine.GameObject)UnityEngine.Resources.Load(prefabPath);

		// プレハブのインスタンス化
		var instObj = UnityEngine.Object.Instantiate(buttonObj);

		// プレハブの親を決める
		instObj.transform.SetParent(pParent, false);

		// 位置、拡大率、アンカーを調整
		var parentRectTransform             = instObj.GetComponent<RectTransform>();
		// SetParent with false keeps local values. They are then reset so the button sits at the
		// parent's center at its own size, whatever layout the prefab saved.
		parentRectTransform.localPosition   = Vector3.zero;
		parentRectTransform.localScale      = Vector3.one;
		// Both anchors at 0.5 pin the button to the parent's center point.
		parentRectTransform.anchorMin       = new Vector2(0.5f, 0.5f);
		parentRectTransform.anchorMax       = new Vector2(0.5f, 0.5f);

		// インスタンス化したプレハブの'HpSpecialLessonButton'をコンポーネントを返す
		return instObj.GetComponent<HpSpecialLessonButton>();
	}

	///--------------------------------
	/// レッスンボタン内での処理
	///--------------------------------

	/// <summary>
	/// 必要なオブジェクトがセットされているかどうかのエラーチェックを行う関数
	/// </summary>
	private void ErrorCheckObject()
	{
	}

    /// <summary>
    /// 未選択中のボタンのUIのアクティブ状態を更新
    /// </summary>
    /// <param name="pMenu">一番先頭のレッスン情報、メニューの表示反映に使う</param>
    /// <param name="bLessonAvailable">次のボタンが暗転演出を行うかどうか</param>
    private void ActiveUnSelectedUi(HpMasterSpLessonMenus pMenu, bool bLessonAvailable)
    {
        // 表示する値
        bool bComplete        = (this.mbrRemaindLessonCount <= 0);

		// 完了の時はマスクする暗転演出なし
		this.lessonCompleteMask.SetActive(bComplete);
		// The available effect is driven only by bLessonAvailable and does not depend on the mask.
		this.lessonAvailableAnimEffect.SetActive(bLessonAvailable);

		// 完了していなければメニューと数値が更新
		if (!bComplete)
		{
			// リミットブレイクのメニューの時はリミットブレイクのタイトルだけにする
			// HpDef::eSP_LESSON_TYPEでリミットブレイクを登録
            var type = pMenu.CheckLimitBreakingMenu()
						? HpDef.eSP_LESSON_TYPE.LIMITBREAK
						: pMenu.GetLessonType();

			// 表示条件の計算
			this.titleText.text             = CreateLessonTitleString(type);
			// pMenu is used only in this branch, and it is non-null here because a remaining count
			// above zero means a next lesson exists. The title uses LIMITBREAK for limit-breaking
			// menus, while the stat label uses the menu's own lesson type.
			this.paramUpLessonTypeText.text = CreateParamUpTargetString(pMenu.GetLessonType());
			this.remaindLessonCountText.text = mbrRemaindLessonCount.ToString();
			this.paramUpValueText.text      = pMenu.additionalValue.ToString();
		}
		else
		{
			// 最後のレッスン終了後の時
			this.titleText.text             = HpLocalizeManager.GetMessage("splesson/all_lesson_end").message;
			// With every lesson done, the stat label is cleared and both numbers show 0.
			this.paramUpLessonTypeText.text = string.Empty;
			this.remaindLessonCountText.text = 0.ToString();
			this.paramUpValueText.text      = 0.ToString();
		}


		// レッスンの種類に応じてtextの色を決める
		var lessonType = (pMenu != null)
						? pMenu.GetLessonType()
						: HpDef.eSP_LESSON_TYPE.LIMITBREAK;
		// When pMenu is null because all lessons are done, the LIMITBREAK color is used. The plus
		// sign, the value and the stat label share one color.
		var paramUpColor = HpScreenSpecialLesson.I.GetTextColor(lessonType);

		this.plusText.color = paramUpColor;
		this.paramUpValueText.color = paramUpColor;
		this.paramUpLessonTypeText.color = paramUpColor;
	}

	/// <summary>
	/// 選択中のボタンのUIのアクティブ状態を更新. 
	/// </summary>
	/// <param name="pConditions"> マスタから取得した解放条件情報</param>
	/// <param name="bEnoughMemo"> メモが足りているか </param>
	private void ActiveSelectedUi(HpMasterSpLessonCellCond pConditions, bool bEnoughMemo)
    {
        // 表示状態を更新
		this.lessonStartUi.gameObject.SetActive(pConditions == null && bEnoughMemo);
		// The states are exclusive: an unmet cell condition wins over missing memo, and start is
		// shown only when neither applies. Example: when a condition is set and memo is short,
		// only notEnoughConditionsUi is shown.
		this.notEnoughConditionsUi.SetActive(pConditions != null);
		this.notEnoughMemoUi.SetActive(pConditions == null && !bEnoughMemo);

		// レッスン挑戦可能の時は、解放条件が満たしている時
		this.selectedLessonAvailableEffect.SetActive(pConditions == null && bEnoughMemo);

		// 表示条件の計算
		if (pConditions != null)
		{
			// タイトルと数値が条件に応じて変わる
            var eCondsType  = pConditions.GetCellConditionsType();
			// Level wording is the default, and only LIMITBREAKING conditions switch to the
			// limit-break texts.
			var titlePath   = "splesson/not_enough_level";
			var numberPath  = "splesson/conditions_level";

			// 列解放条件がリミットブレイクの時は表示変更
			if (eCondsType == HpDef.eCELL_COND_TYPE.LIMITBREAKING)
			{
				titlePath   ="splesson/not_enough_limitbreak";
				numberPath  ="splesson/conditions_limitbreak";
			}

			// 各値を外部から読み込んで表示.
			this.conditionsTitleText.text   = HpLocalizeManager.GetMessage(titlePath).message;
			// requiringValue is formatted into the localized message as its {0} argument.
			this.conditionsNumText.text     = string.Format(HpLocalizeManager.GetMessage(numberPath).message, pConditions.requiringValue);
		}
	}

	/// <summary>
	/// 上昇させるParam名の文字を生成する
	/// </summary>
	/// <param name="eLessonType"> スペシャルレッスンの種類</param>
	/// <returns> ステータス名 </returns>
	private string CreateParamUpTargetString(HpDef.eSP_LESSON_TYPE eLessonType)
	{
		string path = string.Empty;
		// VOCAL, DANCE and VISUAL each map to a stat label key. Other types, LIMITBREAK included,
		// reach the default branch with path left empty.
		switch (eLessonType)
		{
			case HpDef.eSP_LESSON_TYPE.VOCAL:
				path = "splesson/lesson_btn_vo";
				break;

			case HpDef.eSP_LESSON_TYPE.DANCE:
				path = "splesson/lesson_btn_da";
				break;

			case HpDef.eSP_LESSON_TYPE.VISUAL:
				path = "splesson/lesson_btn_vi";
				break;

			default:
				// エラー対策に'LIMITBREAK'のステータス名はない。
				break;
		}

		return HpLocalizeManager.GetMessage(path).message;
	}

	/// <summary>
	/// 挑戦するスペシャルレッスンのタイプからテキストを生成
	/// </summary>
	/// <param name="eLessonType"> レッスンの種類 </param>
	/// <returns> レッスンのタイトル </returns>
	private string CreateLessonTitleString(HpDef.eSP_LESSON_TYPE eLessonType)
	{
		// レッスンの種類によってテキストを変える
        var path = string.Empty;
        // Each of the four lesson types maps to its own title key, and LIMITBREAK uses the
        // special-lesson title.
        switch (eLessonType)
        {
            case HpDef.eSP_LESSON_TYPE.LIMITBREAK:
                path = "splesson/sp_lesson";
                break;

            case HpDef.eSP_LESSON_TYPE.VOCAL:
                path = "splesson/vocal_lesson";
                break;

            case HpDef.eSP_LESSON_TYPE.DANCE:
                path = "splesson/dance_lesson";
                break;

            case HpDef.eSP_LESSON_TYPE.VISUAL:
                path = "splesson/visual_lesson";
                break;
        }

		// 設定したパスのテキストを返す
		return HpLocalizeManager.GetMessage(path).message;
	}
}
