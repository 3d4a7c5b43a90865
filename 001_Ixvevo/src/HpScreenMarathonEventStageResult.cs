/*
 * Runs the stage result screen. It loads the pre-stage marathon data, the result and the quest
 * from shared screen objects, shows the centre idol with a line of dialogue, then plays the score
 * presentation and after it the point presentation, each handed to its own UI component. A state
 * machine steps through these phases, and each component reports back through a callback that
 * moves to a completed state and turns on the touch effect. Depending on the current state, the
 * Next button skips the running phase, starts the next one or leaves for the next screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// ステージリザルト画面
/// </summary>
public class HpScreenMarathonEventStageResult : MonoBehaviour {

	/// <summary>
	/// 処理状態
	/// </summary>
	private enum ePROCESS_STATE	{
		WAIT,					// 待機
		INIT_SCORE,				// スコア演出を再生する
		COUNT_SCORE,			// スコアをカウント演出する
		COMPLETE_SCORE,			// スコア演出終了
		INIT_POINT,				// ポイント報酬演出を再生する
		COUNT_POINT,			// ポイントをカウント演出する
		COMPLETE_ALL_PROCESS,	// 全演出終了
	}

	#region member variable

	private const float c_COUNTER_DURATION = 2f;

	private const float c_REWARD_FACE_ICON_SCALE = 0.6f;

	/// <summary>
	/// 演出切替用
	/// </summary>
	public HpSwitchListItem	switchItem;

	/// <summary>
	/// イベント用アイドルの画像
	/// </summary>
	public Image		imageEventIdol;

	/// <summary>
	/// イベント用アイドルのセリフ
	/// </summary>
	public Text			textIdolSerif;

	/// <summary>
	/// 次へボタン
	/// </summary>
	public HpButtonEX	nextButton;

	/// <summary>
	/// タッチ有効演出アニメ
	/// </summary>
	public GameObject	touchEffect;

	/// <summary>
	/// スコア結果UI
	/// </summary>
	[Header("Result UI")]
	public HpMarathonEventStageResultScoreUI	scoreResultUI;

	/// <summary>
	/// ポイント結果UI
	/// </summary>
	public HpMarathonEventStageResultPointUI	pointResultUI;

	/// <summary>
	/// リザルトデータ
	/// </summary>
	private HpResponseMarathonEventStageResult	mbrStageResult;

	/// <summary>
	/// マラソンクエストマスタデータ
	/// </summary>
	private HpMasterMarathonQuest				mbrMarathonQuest;

	/// <summary>
	/// プレイ前マラソンデータ
	/// </summary>
	private HpResponseMarathonUserDataDetail	mbrStageBeforeData;

	/// <summary>
	/// 現在処理状態
	/// </summary>
	private ePROCESS_STATE		mbrCurrentState;

	#endregion

	// ========================================================================

	/// <summary>
	/// 初期化
	/// </summary>
	public void Start() {
		// The pre-stage values read here are the starting point of both count presentations.
		mbrStageBeforeData	= HpScreenMarathonEvent.GetMarathonDetail().user.marathon;

		// データ受け取り
		mbrStageResult		= HpScreenMarathonEventStageResultGroup.I.GetEventStageResult();
		mbrMarathonQuest	= HpScreenMarathonEventStageResultGroup.I.GetQuestData();

		// エラーチェック
		ErrorCheckObject();

		nextButton.OnClickUp( CbOnNextClicked );

		InitResultUi();
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {
		UpdateProcess();
	}

	#region public method

	/// <summary>
	/// Nextボタンを押したときのコールバック
	/// </summary>
	private void CbOnNextClicked()
	{
		// Presses in INIT_POINT and WAIT have no case and are ignored. A skip in a count state
		// leaves the state unchanged, because the components' callbacks are what advance it.
		switch( mbrCurrentState )
		{
		case ePROCESS_STATE.INIT_SCORE:
		case ePROCESS_STATE.COUNT_SCORE:
			scoreResultUI.SkipScoreCount();
			break;
		case ePROCESS_STATE.COMPLETE_SCORE:
			SetProcessState( ePROCESS_STATE.INIT_POINT );
			break;
		case ePROCESS_STATE.COUNT_POINT:
			pointResultUI.SkipCountProcess();
			break;
		case ePROCESS_STATE.COMPLETE_ALL_PROCESS:
			TransitToNextScreen();
			break;
		}
	}

	/// <summary>
	/// 次の画面に遷移する
	/// </summary>
	public void TransitToNextScreen()
	{
		// Switches switchItem to entry 1; WAIT then leaves both Update and the Next button with
		// nothing to do.
		switchItem.SwitchScreen( 1 );
		SetProcessState( ePROCESS_STATE.WAIT );
	}

	#endregion

	#region private method
	/// <summary>
	/// 外部変数やオブジェクト参照エラーのチェック
	/// </summary>
	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// 結果UIを初期化する
	/// </summary>
	private void InitResultUi()
	{
		imageEventIdol.sprite = HpScreenMarathonEventStageResultGroup.I.GetCenterIdolSprite();
		imageEventIdol.SetNativeSize();
		var classCenter = HpScreenMarathonEventStageResultGroup.I.GetCenterCharacter();
		textIdolSerif.text = HpScreenMarathonEvent.FindCharacterWord( classCenter.characterId, true );

		scoreResultUI.gameObject.SetActive( true );
		pointResultUI.gameObject.SetActive( false );

		// Playback begins on the next Update, which sees INIT_SCORE.
		SetProcessState( ePROCESS_STATE.INIT_SCORE );
	}
	
	/// <summary>
	/// 演出処理を行う
	/// </summary>
	private void UpdateProcess()
	{
		switch( mbrCurrentState )
		{
		case ePROCESS_STATE.INIT_SCORE:						// 演出を開始する準備
			InitScore();
			break;
		case ePROCESS_STATE.COUNT_SCORE:					// カウント演出中
			// scoreResultUIで実装
			break;
		case ePROCESS_STATE.INIT_POINT:						// ポイント演出の開始する準備
			InitPoint();
			break;
		case ePROCESS_STATE.COUNT_POINT:					// ポイント演出のカウント中
			// pointResultUIで実装
			break;
		}
	}

	/// <summary>
	/// 処理状態を切り替える
	/// </summary>
	private void SetProcessState( ePROCESS_STATE eNextState, bool bActiveTouch = false )
	{
		// The touch effect is off unless requested, so it shows only in the two completed states
		// that wait for a Next press.
		mbrCurrentState = eNextState;
		touchEffect.SetActive( bActiveTouch );
	}

	/// <summary>
	/// スコア演出を初期化する
	/// </summary>
	private void InitScore()
	{
		// Finishing the score count only moves to COMPLETE_SCORE, so the point presentation waits
		// for a Next press.
		scoreResultUI.PlayScoreCountProcess( mbrStageResult, mbrMarathonQuest, mbrStageBeforeData, ()=>{
			SetProcessState( ePROCESS_STATE.COMPLETE_SCORE, true );
		});

		// Set directly rather than through SetProcessState, so the touch effect is left as it is.
		mbrCurrentState = ePROCESS_STATE.COUNT_SCORE;
	}

	/// <summary>
	/// ポイント演出を初期化する
	/// </summary>
	private void InitPoint()
	{
		// 表示UI変更
		scoreResultUI.gameObject.SetActive( false );
		pointResultUI.gameObject.SetActive( true );

		// 表示 演出開始
		pointResultUI.PlayPointCountProcess( mbrStageResult, mbrStageBeforeData, ()=>{
			SetProcessState( ePROCESS_STATE.COMPLETE_ALL_PROCESS, true );
		});

		// From here, only pointResultUI's completion callback or a Next press acting on it moves
		// the screen forward.
		mbrCurrentState = ePROCESS_STATE.COUNT_POINT;
	}

	#endregion
}
