/*
 * Places the voltage gauge's rank markers along the local x axis between the start and end
 * transforms, each in proportion to its rank's minimum score out of the maximum voltage score.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージリザルトのボルテージ情報
/// </summary>
public class HpMarathonEventStageResultVoltage : MonoBehaviour {

	#region member variable

	/// <summary>
	/// ボルテージ始点
	/// </summary>
	public RectTransform	minVoltageTransform;

	/// <summary>
	/// ボルテージ終点
	/// </summary>
	public RectTransform	maxVoltageTransform;

	/// <summary>
	/// ボルテージランク「B」の表示位置
	/// </summary>
	[Header("Rank Scale")]
	public RectTransform		rankBVoltageRectTrans;

	/// <summary>
	/// ボルテージランク「A」の表示位置
	/// </summary>
	public RectTransform		rankAVoltageRectTrans;

	/// <summary>
	/// ボルテージランク「S」の表示位置
	/// </summary>
	public RectTransform		rankSVoltageRectTrans;

	/// <summary>
	/// ボルテージランク「SS」の表示位置
	/// </summary>
	public RectTransform		rankSSVoltageRectTrans;
	#endregion

	// ========================================================================

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start() {
		ErrorCheckObject();
	}
	
	#region public method

	/// <summary>
	/// ボルテージの目盛りを更新する
	/// </summary>
	public void UpdateRankScalePosition( HpMasterMarathonQuest pQuest, int sMaxVoltageScore )
	{
		// The sum of absolute values equals the distance between the endpoints only when the start
		// lies at or left of local x = 0 and the end at or right of it.
		var fTotalDistans	= Mathf.Abs( maxVoltageTransform.localPosition.x ) + Mathf.Abs( minVoltageTransform.localPosition.x );
		var fMinPosition	= minVoltageTransform.localPosition.x;
		var fRankBRate		= (float)pQuest.rankAMinScore / sMaxVoltageScore;
		var fRankARate		= (float)pQuest.rankSMinScore / sMaxVoltageScore;
		var fRankSRate		= (float)pQuest.rankSsMinScore / sMaxVoltageScore;

		// B sits at the gauge start, and each higher marker sits at its rank's minimum score as a
		// fraction of the span, with y and z reset to 0. Example: endpoints at -200 and 200 (span
		// 400) and rankAMinScore 1000 of 4000 put the A marker at -200 + 400 × 0.25 = -100.
		rankBVoltageRectTrans.localPosition  = new Vector3( fMinPosition, 0, 0 );
		rankAVoltageRectTrans.localPosition  = new Vector3( fMinPosition + fTotalDistans * fRankBRate, 0, 0 );
		rankSVoltageRectTrans.localPosition  = new Vector3( fMinPosition + fTotalDistans * fRankARate, 0, 0 );
		rankSSVoltageRectTrans.localPosition = new Vector3( fMinPosition + fTotalDistans * fRankSRate, 0, 0 );
	}

	#endregion
	
	#region private method

	/// <summary>
	/// 外部変数やオブジェクト参照エラーのチェック
	/// </summary>
	private void ErrorCheckObject()
	{
	}

	#endregion
}
