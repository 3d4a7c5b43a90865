using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントランキングと報酬画面
/// </summary>
public class HpScreenEventRankingAndReward : MonoBehaviour {

	// リストの種類
	public enum eLISTTYPE {
		// ポイント報酬
		POINTREWARD,
		// ランキング報酬
		RANKINGREWARD,
		// ランキング
		RANKING,
		// 必要があれば追加する
		NONE,
	}

	/// <summary>
	/// Shown in place of a rank number when the rank is 0, as SetRankText does.
	/// </summary>
	public const string c_NO_RANK_STRING = " - ";


	//=============================================================================
	/** マラソン一時保持データ群 */

	/// <summary> イベント固有ID </summary>
	public static int s_EVENT_ID = 0;

	/// <summary> どのスクリーンから呼び出されたか </summary>
	public static eEVENT_TYPE s_EVENT_TYPE;

	//=============================================================================
	/** アサインオブジェクトID */
	/// <summary> ユーザーのポイント数 </summary>
	public Text userPointNumText;

	/// <summary> ユーザーのランキング </summary>
	public Text userRankingText;

	/// <summary> 各リストの切り替え </summary>
	public HpSwitchList hpSwitchList;

	/// <summary> ポイント報酬リストのトグルボタン </summary>
	public HpButtonEX switchPointRewardButton;

	/// <summary> ランキング報酬リストのトグルボタン </summary>
	public HpButtonEX switchRankingRewardButton;

	/// <summary> ランキングリストのトグルボタン </summary>
	public HpButtonEX switchRankingButton;

	/// <summary> タイトルバーを格納するゲームオブジェクト </summary>
	public Transform titleContainer;

	//=============================================================================
	// 本クラスの処理に必要な構造体・列挙体
	//=============================================================================

	//=============================================================================
	// 本クラスの処理に必要な定数
	static public HpScreenEventRankingAndReward I = null;

	//=============================================================================
	/** 変数宣言 */

	/// <summary> 現在選択中リストの識別子 </summary>
	public eLISTTYPE currentListType;

	/// <summary>
	/// イベントランキング報酬情報管理クラス
	/// </summary>
	private HpEventRewardDataManager mbrRewardDataManager;

	/// <summary>
	/// スクリーンタイトル
	/// </summary>
	private HpUIScreenTitle mbrHeaderScreenTitle;

	/// <summary> ヘッダータイトル </summary>
	private Dictionary<eLISTTYPE, string> mbrHeaderTitles ;

	/// <summary>ポイント報酬のscrollデータ</summary>
	private List<HpScreenEventRewardListScrollData> mbrPointRewardData;

	/// <summary> ランキング報酬のscrollデータ </summary>
	private List<HpScreenEventRewardListScrollData> mbrRankingRewardData;

	/// <summary> 最も高い点数で報酬が発生する値 </summary>
	private int mbrHighestRewardPoint = 0;

	/// <summary> 初期表示リストにしたいタブの種類 </summary>
	private static eLISTTYPE s_defaultListType;

	//=============================================================================
	// Unity標準メソッド
	//=============================================================================
	/// <summary>
	/// Awake
	/// </summary>
	void Awake ()
	{
		// Set in Awake so the list and item components can reach this screen from their Start. It
		// is cleared again in OnDestroy so no reference to a destroyed screen is kept.
		I = this;
		// 初期時点で該当のリストにしておきたいとき
		currentListType = s_defaultListType;
		// The tab index is the enum's integer value, so the pages in hpSwitchList follow eLISTTYPE
		// order: POINTREWARD 0, RANKINGREWARD 1, RANKING 2.
		hpSwitchList.SetIndex((int)s_defaultListType);
		// Toggle states are read from currentListType, so it has to be assigned first.
		UpdateListToggleButtons();
	}

	private void OnDestroy()
	{
		I = null;
	}

	/// <summary>
	/// Start
	/// </summary>
	void Start ()
	{
		// 必須アサイン漏れ確認
		ErrorCheckPublicObject();

		// Each button routes to SwitchList, which ignores a click on the tab already selected or a
		// click during a switch animation.
		switchPointRewardButton.OnClickUp(()=>SwitchList(eLISTTYPE.POINTREWARD));
		switchRankingRewardButton.OnClickUp(()=>SwitchList(eLISTTYPE.RANKINGREWARD));
		switchRankingButton.OnClickUp(()=>SwitchList(eLISTTYPE.RANKING));

		// マネージャ生成及びデータ取得
		if(s_EVENT_TYPE == eEVENT_TYPE.MARATHON) {
			// Only MARATHON and CYCLE create a manager. The marathon one takes no event id, while
			// the cycle one is built from s_EVENT_ID.
			mbrRewardDataManager = new HpMarathonEventRewardDataManager();
		} else if(s_EVENT_TYPE == eEVENT_TYPE.CYCLE) {
			mbrRewardDataManager = new HpCycleEventRewardDataManager(s_EVENT_ID);
		}

		// ランキング表示の可否を作者側に準拠するか、特異的なイベントか
		bool aShowRanking = mbrRewardDataManager.IsRanking();
		// While results are being aggregated, the ranking tab is hidden but the ranking reward tab
		// stays visible. If the event has no ranking, both are hidden and only point rewards can
		// be reached.
		bool isAggregating = mbrRewardDataManager.IsAggregating();

		switchRankingButton.gameObject.SetActive(aShowRanking && !isAggregating);
		switchRankingRewardButton.gameObject.SetActive(aShowRanking);

		// scrollListへのデータの橋渡し
		mbrPointRewardData = mbrRewardDataManager.GetPointRewardData();
		// Both lists and the highest required point are copied into fields once, here.
		// GetPointRewardData, GetRankingRewardData and GetHighestRewardPoint only return these
		// fields, so they give null or 0 until Start has run.
		mbrRankingRewardData = mbrRewardDataManager.GetRankingRewardData();
		mbrHighestRewardPoint = mbrRewardDataManager.CalcHighestRequiringPoint();

		// スクリーンタイトル
		mbrHeaderScreenTitle = HpUIScreenTitle.Load(
			titleContainer,
			string.Empty,
			()=>mbrRewardDataManager.BackScreen()
		);

		// グローバルメニュー
		HpGlobalMenu.Load(transform);

		//// ヘッダー
		HpUIScreenHeader aHeader = HpUIScreenHeader.Load(titleContainer, HpDef.eHEADER_TYPE.EVENT_TOP);
		// ライブレベル
		float aLiveLevelExpRate = mbrRewardDataManager.GetLiveLevelExpRate();
		bool aIsMaxLiveLevel = mbrRewardDataManager.IsMaxLiveLevel();
		aHeader.SetLiveLevel(mbrRewardDataManager.GetLiveLevel(), aLiveLevelExpRate, aIsMaxLiveLevel);

		// タイトル文をセット
		mbrHeaderTitles = new Dictionary<eLISTTYPE, string>();
		// Only the three selectable list types get a title. NONE has no entry, so it must not be
		// the list type whose title is looked up.
		mbrHeaderTitles.Add(eLISTTYPE.RANKING, HpLocalizeManager.GetMessage("common/ranking_title").message);
		mbrHeaderTitles.Add(eLISTTYPE.POINTREWARD, HpLocalizeManager.GetMessage("marathon/point_reward").message);
		mbrHeaderTitles.Add(eLISTTYPE.RANKINGREWARD, HpLocalizeManager.GetMessage("marathon/ranking_reward").message);
		// s_defaultListType is POINTREWARD, the enum's first value, when SetDefaultListType was
		// never called.
		mbrHeaderScreenTitle.SetTitle(mbrHeaderTitles[s_defaultListType]);


		// 上部ユーザー情報テキスト
		SetPointText(mbrRewardDataManager.GetTotalPoint());
		// This rank comes from the manager. The ranking list later overwrites it with the user's
		// own row when the MYRANK list loads.
		SetRankText(mbrRewardDataManager.GetRanking());

		// On切替スタートリストに切替演出のコールバックを設定
		hpSwitchList.OnSwitchInStart = SetTitle;
	}

	/// <summary>
	/// 初期表示したいリストを下から選択します。
	/// </summary>
	public static void SetDefaultListType(eLISTTYPE type)
	{
		// Must be called before the screen's Awake, because Awake reads the value once to choose
		// the starting tab. Being static, the value also carries over to later openings of the
		// screen.
		s_defaultListType = type;
	}

	/// <summary>
	/// 入力パラメータの受取
	/// </summary>
	public static void SetInputParameter(
		int sEventId					// イベント固有ID
		, eEVENT_TYPE eEventType		// どのスクリーンから呼び出されたのか
	) {
		// Static so the values outlive the scene change into this screen. Start reads them to pick
		// and build the data manager.
		s_EVENT_ID = sEventId;
		s_EVENT_TYPE = eEventType;
	}

	//=============================================================================
	// 本クラス独自のメソッド
	//=============================================================================

	//=============================================================================
	// scrollList作成用
	//=============================================================================
	/**
	 * ポイント報酬リストのscrollデータ取得
	 */ 
	public List<HpScreenEventRewardListScrollData> GetPointRewardData()
	{
		return mbrPointRewardData;
	}

	/**
	 * ランキング報酬リストのscrollデータ取得
	 */ 
	public List<HpScreenEventRewardListScrollData> GetRankingRewardData()
	{
		return mbrRankingRewardData;
	}

	/**
	 * 必要最大ポイント取得
	 */
	public int GetHighestRewardPoint()
	{
		return mbrHighestRewardPoint;
	}

	//=============================================================================
	// ユーザ情報表示用メソッド
	//=============================================================================
	/// <summary>
	/// ポイントテキストの表示
	/// </summary>
	public void SetPointText(int point)
	{
		string aTextMessage = HpLocalizeManager.GetMessage("marathon/point_text").message;
		userPointNumText.text = string.Format(aTextMessage, mbrRewardDataManager.GetTotalPoint());
	}

	/// <summary>
	/// ランキングテキストの表示
	/// </summary>
	public void SetRankText(int rank)
	{
		// While aggregating, the aggregating message replaces the rank, whatever value was passed
		// in.
		bool isAggregating = mbrRewardDataManager.IsAggregating();
		if(isAggregating) {
			userRankingText.text = HpLocalizeManager.GetMessage("marathon/aggregating").message;
		} else {
			string aTextMessage = HpLocalizeManager.GetMessage("marathon/rank_text").message;
			// Rank 0 means no rank and shows " - ". Any other value, such as 12, is inserted as
			// "12" into the rank_text format.
			string aRankStr = (rank == 0) ? c_NO_RANK_STRING : "" + rank;
			userRankingText.text = string.Format(aTextMessage, aRankStr);
		}
	}

	//=============================================================================
	// 各scrollで共通して使用するプロパティ
	//=============================================================================
	/// <summary> イベントランキング報酬情報管理クラス </summary>
	public HpEventRewardDataManager GetRewardDataManager() { return this.mbrRewardDataManager; }

	/// <summary>
	/// リストの切り替え
	/// </summary>
	private void SwitchList(eLISTTYPE listType) {
		// A click on the tab already shown, or on any tab while hpSwitchList is still animating,
		// is ignored. This keeps the current type and the visible page in step.
		if(listType == currentListType) {
			return;
		}
		if(hpSwitchList.IsSwitching()) {
			return;
		}

		// currentListType is updated before SwitchScreen so that SetTitle, called back when the
		// new page starts sliding in, reads the new type.
		currentListType = listType;
		UpdateListToggleButtons();
		hpSwitchList.SwitchScreen((int)listType);
	}

	private void SetTitle()
	{
		// Runs as hpSwitchList.OnSwitchInStart, so the title changes when the incoming list starts
		// to appear rather than at the click.
		mbrHeaderScreenTitle.SetTitle(mbrHeaderTitles[currentListType]);
	}
	private void UpdateListToggleButtons() {
		// Exactly one toggle is on, the one matching currentListType; for NONE all three are off.
		switchPointRewardButton.SwitchToggle(currentListType == eLISTTYPE.POINTREWARD);
		switchRankingRewardButton.SwitchToggle(currentListType == eLISTTYPE.RANKINGREWARD);
		switchRankingButton.SwitchToggle(currentListType == eLISTTYPE.RANKING);
	}

	//=============================================================================
	// エラーチェック用メソッド
	//=============================================================================
	/// <summary>
	/// インスペクタで外部からアサインされている必要があるオブジェクトをチェックします
	/// </summary>
	private void ErrorCheckPublicObject()
	{
	}

}
