/*
 * Drives a loading percentage label and bar. SetProgress sets a target, and each Update moves the
 * shown value toward it by 0.5 per frame, or jumps straight to 100 once the target reaches 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenCommonLoadingProgress : MonoBehaviour {
	private const float c_UPDATE_PROGRESS_PER_FRAME = 0.5f;		// パーセンテージが1フレームで増加する量

	public Text loadingProgressText;	// パーセンテージを表示するテキスト
	public RectTransform loadingProgressBar;	// gauge部分のScale X座標で調整

	private string mbrPercentageText;

	// 画面に表示中のパーセンテージ
	private float mbrDisplayingProgress;
	// 現在のパーセンテージ
	private float mbrCurrentProgress;
	// 最終パーセンテージ
	private float mbrMaxProgress;

	void Start(){
		mbrPercentageText = HpLocalizeManager.GetMessage( "common/percentage" ).message;
	}
		
	void Update()
	{
		if (mbrMaxProgress >= 100f){
			ApplyProgressToUI(100f);
			return;
		}
		
		// Example: shown 40, target 42 gives 40.5, 41, 41.5, 42 over four frames; a target below
		// the current value makes it drop to that target at once.
		mbrCurrentProgress = Mathf.Min(mbrMaxProgress, mbrCurrentProgress + c_UPDATE_PROGRESS_PER_FRAME);
		ApplyProgressToUI(mbrCurrentProgress);
	}

	public void SetProgress(float progress)
	{
		mbrMaxProgress = progress;
	}

	/// <summary>
	/// Writes the text and bar only when the value differs from the last one written; the bar's x
	/// scale is progress/100, so 50 gives 0.5.
	/// </summary>
	private void ApplyProgressToUI(float progress)
	{
		if (mbrDisplayingProgress == progress)
		{
			return;
		}
		
		loadingProgressText.text = string.Format(mbrPercentageText, progress.ToString("f1"));
		loadingProgressBar.localScale = new Vector3(progress / 100f, 1f, 1f);
		mbrDisplayingProgress = progress;
	}
}
