/*
 * Shows the result at the end of a special lesson. It activates the label for the lesson type and
 * fills in the parameter before and after the lesson, with the increase shown in brackets. It then
 * rewinds and plays the "SpecialLesson_EndEffect" animation. All values come from the
 * HpScreenSpecialLesson instance, which must exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenSpecialLessonEndUI
	: MonoBehaviour
{
	private const string c_ANIM_NAME = "SpecialLesson_EndEffect";
	[SerializeField]
	public HpUnityAnimation lessonStartEffectAnim;

	[Header("EndEffect UI")]
	[SerializeField]
	public Text lessonBeforeParamText;
	[SerializeField]
	public Text lessonAfterParamText;
	[SerializeField]
	public Text additionParam;
	[SerializeField]
	public GameObject[] lessonTypeLabels;

	// ==================================================
	// Base Method(Unity)
	// ==================================================

	/// <summary>
	/// デフォルトセットアップ処理。
	/// </summary>
	public void Start()
	{
		ErrorCheckObject();
	}

	// ==================================================
	// Public Method
	// ==================================================

	/// <summary>
	/// SPエフェクト再生
	/// </summary>
	public void PlayLessonEndEffect(HpDef.eSP_LESSON_TYPE eLessonType)
	{
		UpdateEffectUI(eLessonType);

		lessonStartEffectAnim.Reset();
		lessonStartEffectAnim.Play(null, c_ANIM_NAME);
	}

	/// <summary>
	/// 再生中のエフェクト停止
	/// </summary>
	public void StopLessonEndEffect()
	{
		lessonStartEffectAnim.Stop();
	}

	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// エフェクトUI更新
	/// </summary>
	/// <param name="eLessonType">レッスン種別</param>
	private void UpdateEffectUI(HpDef.eSP_LESSON_TYPE eLessonType)
	{
		// Labels are matched to the lesson type by array index. For example, a lesson type with
		// value 1 shows only the label at index 1 and hides the others.
		for (int nTypeIndex = 0; nTypeIndex < lessonTypeLabels.Length; nTypeIndex++)
		{
			int nLessonType = nTypeIndex;
			lessonTypeLabels[nTypeIndex].SetActive(nLessonType == (int)eLessonType);
		}

		// Subtracting one turns the count of lessons done into the zero-based index of the menu
		// just finished. For example, 3 lessons give index 2; the count must be at least 1 and no
		// more than the list's length.
		int nLessonCount = HpScreenSpecialLesson.I.GetTotalLessonedCount(eLessonType) - 1;

		System.Collections.Generic.List<HpMasterSpLessonMenus> sameTypeMenuList
			= HpScreenSpecialLesson.I.FindLessonMenuList(eLessonType);

		// 適切なパラメーター取得
		int fAfterScore = HpScreenSpecialLesson.I.GetCurrentCardParam(eLessonType);

		// The before value is derived by taking the menu's increase off the current value. For
		// example, 120 with an increase of 15 shows 105, then 120, then "(+15)".
		int nBeforeScore = fAfterScore - sameTypeMenuList[nLessonCount].additionalValue;
		lessonBeforeParamText.text = nBeforeScore.ToString();
		lessonAfterParamText.text = fAfterScore.ToString();
		additionParam.text = string.Format("(+{0})", sameTypeMenuList[nLessonCount].additionalValue);
	}
}
