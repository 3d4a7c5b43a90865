/*
 * Shows a confirmation dialog for abandoning a challenge or encore stage, driven by a stage data
 * set that SetInputParameter stores in a static field before the dialog starts. Start fills every
 * label from that data set and wires the two buttons. Update then re-derives the remaining seconds
 * from the stage end time each frame while the countdown is positive. The OK button calls
 * IgnoreLive on the data set, and its completion callback hides the loading overlay, finishes the
 * challenge stage and requests the WORK screen. The Cancel button only closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

//##################################################################################
//
// HpDialogChallengeStageCancelConfirm : チャレンジステージ中止確認ダイアログクラス
//
//##################################################################################
public class HpDialogChallengeStageCancelConfirm : MonoBehaviour
{
	//##############################################################################
	// 変数(Private)
	//##############################################################################
	private int				mbrLimitTime;
	
	//##############################################################################
	// ビュー要素
	//##############################################################################
	public HpDialog			thisDialog;				//インスペクタより接続
	public HpButton			buttonOK;				//インスペクタより接続
	public HpButton			buttonCancel;
	public Text				V_TITLE;
	public Text				V_DESCRIPTION;
	public Text				V_STAGE_NAME;
	public Text				V_LIMIT_TIME;
	public Text				V_AUDIENCE_RECRUITMENT;
	public Text				V_REST_VOLTAGE;
	public HpUIGauge		VoltageGauge;
	public Text				V_VOLTAGE_PERCENTAGE;

		
	//##############################################################################
	// 関数(Public)
	//##############################################################################
	public void Start()
	{
		ErrorCheck();

		//各要素の初期化		
		Init();
		
		// コールバックの追加
		buttonOK.OnClickUp(cbIgnoreLive);
		buttonCancel.OnClickUp(() =>
		{
			// ダイアログを閉じる
			thisDialog.CloseDialog();
		});
	}

	public void Update()
	{
		// The countdown only refreshes while the stored value is positive, so once it has been
		// clamped to 0 the label stays at the last text written and no further time lookups
		// happen.
		if ( mbrLimitTime > 0 )
		{
			mbrLimitTime = (int)(s_STAGE_DATA_SET.stageData.endAt - HpDef.GetCurrentClientTime());
			// Clamping keeps an expired stage from showing a negative time and also makes the
			// guard above stop the updates from the next frame on.
			mbrLimitTime = Mathf.Max(mbrLimitTime,0);
			SetLimitTime();
		}
	}

	//##############################################################################
	// 関数(Private)
	//##############################################################################
	//■ ビュー要素の初期化
	//※ リソースアクセスが必要となるため、Start関数で実行しています
	private void Init()
	{
		string		title   	   = string.Empty;
		string		description	   = string.Empty;
		string		stageName	   = string.Empty;
		// Any stage type other than NORMAL_STAGE or ENCORE_STAGE leaves all three localization
		// keys as empty strings.
		if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.NORMAL_STAGE )
		{
			title          = "marathon/challenge_stage_confirm";
			description    = "marathon/challenge_stage_confirm_detail";
			stageName	   = "marathon/challenge_stage";
		}
		else if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
		{
			title          = "marathon/encore_stage_confirm";
			description    = "marathon/encore_stage_confirm_detail";
			stageName	   = "marathon/encore_stage";
		}
		
		//タイトル
		string	message      = HpLocalizeManager.GetMessage(title).message;
		V_TITLE.text = message;

		//詳細
		string	detail      = HpLocalizeManager.GetMessage(description).message;
		V_DESCRIPTION.text = detail;


		
		
		//ステージ名
		string	message2    = HpLocalizeManager.GetMessage("marathon/challenge_stage_name").message;
		string	stageNameStr      = HpLocalizeManager.GetMessage(stageName).message;
		// The localized pattern receives the stage-type name first and the stage level second, so
		// its placeholders must follow that order.
		V_STAGE_NAME.text = string.Format(message2, stageNameStr, s_STAGE_DATA_SET.stageData.stage.level);
		
		//観客動員数
		string	message3    = HpLocalizeManager.GetMessage("marathon/audience_recruitment_unit").message;
		V_AUDIENCE_RECRUITMENT.text = string.Format(message3, s_STAGE_DATA_SET.stageData.stage.acquireCompetitionExp);
		
		//残りボルテージ
		string	message4    = HpLocalizeManager.GetMessage("marathon/challenge_stage_rest_voltage").message;
		// Remaining voltage is the required score minus the score reached so far; for example, a
		// requirement of 10000 with 7500 reached shows 2500.
		V_REST_VOLTAGE.text = string.Format(message4, s_STAGE_DATA_SET.stageData.stage.requiringScore - s_STAGE_DATA_SET.stageData.totalScore);
		
		//割合
		float rate                  = (float)s_STAGE_DATA_SET.stageData.totalScore / (float)s_STAGE_DATA_SET.stageData.stage.requiringScore;
		VoltageGauge.UpdateGauge(rate);
		string	message5    = HpLocalizeManager.GetMessage("common/percentage").message;
		// The cast truncates rather than rounds, so 0.999 becomes 99 and 100 appears only when the
		// total reaches the requirement.
		int percentage              = (int)(rate * 100);
		V_VOLTAGE_PERCENTAGE.text = string.Format(message5, percentage);
		
		//制限時間
		mbrLimitTime = (int)(s_STAGE_DATA_SET.stageData.endAt - HpDef.GetCurrentClientTime());
		SetLimitTime();
	}

	private void SetLimitTime()
	{
		int	min = 0;
		int	sec = 0;
		HpDef.DevideSecondToMinuteAndSeconds(mbrLimitTime,out min,out sec);
		string	message0 = HpLocalizeManager.GetMessage("marathon/limit_tile").message;
		// The localized pattern receives minutes first and seconds second.
		V_LIMIT_TIME.text = string.Format(message0, min, sec);
	}
	
	/// <summary>
	/// The loading overlay is shown before the request and hidden only in the completion callback.
	/// The challenge stage is then finished before the WORK screen is requested.
	/// </summary>
	private void cbIgnoreLive()
	{
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		s_STAGE_DATA_SET.IgnoreLive(()=>
		{
			HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			
			HpScreenWorkGroup.FinishChallengeStage();
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.WORK , HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		}
		);
	}

	
	//##############################################################################
	//■ エラーチェック関数
	//##############################################################################
	private void ErrorCheck()
	{
	}
	
	//##############################################################################
	//■ 使用するためのパラメータインターフェース
	//##############################################################################
	private static HpChallengeStageDataSet s_STAGE_DATA_SET = null;
	
	/// <summary>
	/// Must be called before this dialog's Start runs, because Init and Update read the static data
	/// set without a null check.
	/// </summary>
	public static void SetInputParameter(HpChallengeStageDataSet pStageDataSet)
	{
		s_STAGE_DATA_SET = pStageDataSet;
	}
}
