using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントランキング
/// </summary>
public class HpScreenEventRankingList : MonoBehaviour {

	//=============================================================================
	// 本クラスの処理に必要な構造体・列挙体
	//=============================================================================
	public enum eRANKINGTYPE {
		/// <summary>
		/// The integer order matters only as a default: an unset field is MYRANK, so Start loads
		/// the user's surrounding ranking first.
		/// </summary>
		MYRANK,		//自分周辺
		TOPRANK,	//上位
		REWARDRANK,	//報酬対象
		FRIENDRANK,	//フレンド
		// ★ 必要があれば増やして下さい
	}

	//=============================================================================
	// 本クラスの処理に必要な定数
	public static HpScreenEventRankingList I = null;
	/// <summary>
	/// Row height in pixels. CalcScrollContentTopPosY adds the scroll list's spacing to it to get
	/// the step between rows.
	/// </summary>
	private const int c_LIST_ITEM_HEIGHT = 140;		//scrollの高さ
	private const int c_LIST_CONTENT_BASE_Y = 535;	//listの基準値

	//=============================================================================
	/** フィールド */
	/// <summary> 自分のランキング周辺ボタン </summary>
	public HpButtonEX myRankButton;

	/// <summary> 上位ランキングボタン </summary>
	public HpButtonEX topRankButton;

	/// <summary> 報酬対象ランキングボタン </summary>
	public HpButtonEX rewardRankButton;

	/// <summary> フレンドランキングボタン </summary>
	public HpButtonEX friendRankButton;

	/// <summary> リストを動かすscrollオブジェクト </summary>
	public HpScrollList thisScrollList;

	/// <summary> リストが0件の場合のテキスト </summary>
	public Text noListAlertText;

	/// <summary> リストが0件の場合のオブジェクト </summary>
	public GameObject noListAlertObject;

	/// <summary> リスト位置設定用のコンテンツ </summary>
	public RectTransform listContentObject;

	//=============================================================================
	/** メンバー変数 */
	/// <summary> イベントのポイント・ランキングを管理しているクラス </summary>
	private HpEventRewardDataManager mbrRewardDataManager;

	/// <summary> 現在表示しているランキングの種類 </summary>
	private eRANKINGTYPE mbrCurrentRankingType;

	/// <summary> 自分のランキング </summary>
	private List<HpResponseEventRanker> mbrMyRankRankers;

	/// <summary> 上位のランキング </summary>
	private List<HpResponseEventRanker> mbrTopRankRankers;

	/// <summary> 報酬対象のランキング </summary>
	private List<HpResponseEventRanker> mbrRewardRankRankers;

	/// <summary> フレンドのランキング </summary>
	private List<HpResponseEventRanker> mbrFriendRankRankers;

	//=============================================================================
	// Unity標準メソッド
	//=============================================================================
	/// <summary>
	/// Awake
	/// </summary>
	void Awake ()
	{
		I = this;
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

		// マネージャ取得
		mbrRewardDataManager = HpScreenEventRankingAndReward.I.GetRewardDataManager();

		// BGMの再生
		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.EVENT, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0021_EVENT_01);

		// 自分のランキングデータから
		SwitchRanking(mbrCurrentRankingType);

		// ランキング表示の切替ボタン
		myRankButton.OnClickUp(()=>SwitchRankingCheck(eRANKINGTYPE.MYRANK));
		topRankButton.OnClickUp(()=>SwitchRankingCheck(eRANKINGTYPE.TOPRANK));
		rewardRankButton.OnClickUp(()=>SwitchRankingCheck(eRANKINGTYPE.REWARDRANK));
		friendRankButton.OnClickUp(()=>SwitchRankingCheck(eRANKINGTYPE.FRIENDRANK));
	}

	/// <summary>
	/// 現在のランキングデータ取得
	/// </summary>
	public List<HpResponseEventRanker> GetCurrentRankers()
	{
		//現在のランキングデータを返すが、取得済みかどうかで返却するので、保険
		List<HpResponseEventRanker> aRankers = null;
		// Returns the cache for the current type. That cache is still null while its first request
		// is in flight, and items must cope with that.
		switch (mbrCurrentRankingType)
		{
			case eRANKINGTYPE.MYRANK:
				aRankers = mbrMyRankRankers;
				break;
			case eRANKINGTYPE.TOPRANK:
				aRankers = mbrTopRankRankers;
				break;
			case eRANKINGTYPE.REWARDRANK:
				aRankers = mbrRewardRankRankers;
				break;
			case eRANKINGTYPE.FRIENDRANK:
				aRankers = mbrFriendRankRankers;
				break;
			default:
				break;
		}
		return aRankers;
	}

	//=============================================================================
	// scroll更新系メソッド
	//=============================================================================
	/**
	 * ランキング切替ボタンから、ランキング切替するかどうかを判断する
	 *
	 * @param type 切替後のランキング
	 */
	private void SwitchRankingCheck(eRANKINGTYPE type)
	{
		// Re-selecting the ranking already shown is ignored, so such a click never refetches or
		// resets the scroll position.
		if (mbrCurrentRankingType == type)
		{
			// 切り替わらない
			return;
		}
		// 切替可能
		SwitchRanking(type);
	}

	/**
	 * ランキングの切り替え
	 *
	 * @param rankType 切替後のランキング
	 */
	private void SwitchRanking(eRANKINGTYPE rankType)
	{
		// The type is set before the update because the API callback files the response under
		// whatever type is current when the response arrives.
		mbrCurrentRankingType = rankType;
		UpdateRankingListData();

		//----------------------
		//トグルボタンのON移行
		//----------------------
		myRankButton.SwitchToggle(rankType == eRANKINGTYPE.MYRANK);
		topRankButton.SwitchToggle(rankType == eRANKINGTYPE.TOPRANK);
		rewardRankButton.SwitchToggle(rankType == eRANKINGTYPE.REWARDRANK);
		friendRankButton.SwitchToggle(rankType == eRANKINGTYPE.FRIENDRANK);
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

	/**
	 * ランキングリスト更新
	 */
	private void UpdateRankingListData()
	{

		switch (mbrCurrentRankingType)
		{
			case eRANKINGTYPE.MYRANK:
				// A non-null field means that ranking was already fetched, so it is redrawn from
				// memory without a request. An empty list still counts as fetched.
				if (mbrMyRankRankers != null)
				{
					UpdateRankingList(mbrMyRankRankers);
					return;
				}
				break;
			case eRANKINGTYPE.TOPRANK:
				if (mbrTopRankRankers != null)
				{
					UpdateRankingList(mbrTopRankRankers);
					return;
				}
				break;
			case eRANKINGTYPE.REWARDRANK:
				if (mbrRewardRankRankers != null)
				{
					UpdateRankingList(mbrRewardRankRankers);
					return;
				}
				break;
			case eRANKINGTYPE.FRIENDRANK:
				if (mbrFriendRankRankers != null)
				{
					UpdateRankingList(mbrFriendRankRankers);
					return;
				}
				break;
			default:
				break;
		}

		// Reached only on a cache miss. The dialog is hidden again in SetRankingResponseData.
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

		mbrRewardDataManager.ReqRankingApi(mbrCurrentRankingType, (response)=>SetRankingResponseData(response));

	}

	/// <summary>
	/// ランキングレスポンス格納
	/// </summary>
	private void SetRankingResponseData(HpResponseEventRanking response)
	{
		HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

		// The response is stored under the type current at callback time, and later switches to
		// that type reuse the stored list.
		switch (mbrCurrentRankingType)
		{
			case eRANKINGTYPE.MYRANK:
				mbrMyRankRankers = response.rankers;
				break;
			case eRANKINGTYPE.TOPRANK:
				mbrTopRankRankers = response.rankers;
				break;
			case eRANKINGTYPE.REWARDRANK:
				mbrRewardRankRankers = response.rankers;
				break;
			case eRANKINGTYPE.FRIENDRANK:
				mbrFriendRankRankers = response.rankers;
				break;
			default:
				break;
		}

		UpdateRankingList(response.rankers);
	}

	/**
	 * ランキングリストに情報を格納
	 *
	 * @param rankers リストに格納するランキング
	 */
	private void UpdateRankingList(List<HpResponseEventRanker> rankers)
	{
		// The empty-list notice is hidden first and shown again only for an empty MYRANK or
		// FRIENDRANK result. An empty TOPRANK or REWARDRANK list just shows no rows.
		noListAlertObject.SetActive(false);

		if (!rankers.Any())
		{
			if (mbrCurrentRankingType == eRANKINGTYPE.MYRANK)
			{
				noListAlertText.text = HpLocalizeManager.GetMessage("marathon/no_my_rank_alert").message;
				noListAlertObject.SetActive(true);
			}
			else if (mbrCurrentRankingType == eRANKINGTYPE.FRIENDRANK)
			{
				noListAlertText.text = HpLocalizeManager.GetMessage("marathon/no_friend_rank_alert").message;
				noListAlertObject.SetActive(true);
			}
		}

		//HpScreenEventRankingListItem用リストセット
		thisScrollList.itemNumPerGroup = rankers.Count;

		// itemNumPerGroup is set to the ranker count before Create, and each created item looks up
		// its ranker by its own itemIndex.
		thisScrollList.Create();

		//表示位置を初期化する
		listContentObject.localPosition = Vector3.zero;

		//自分のランキング
		if (mbrCurrentRankingType == eRANKINGTYPE.MYRANK)
		{
			// In MYRANK, the row whose id equals the user's id is scrolled into view. Its ranking
			// is pushed to the parent screen's rank text, replacing the manager's value shown at
			// Start.
			int userid = (int)HpUserData.I.userId;

			for (int i = 0; i < rankers.Count(); i++)
			{
				if (rankers[i].id == userid)
				{
					float index = CalcScrollContentTopPosY(i);
					listContentObject.localPosition = new Vector3(listContentObject.localPosition.x, index, 0f);
					HpScreenEventRankingAndReward.I.SetRankText(rankers[i].competition.ranking);
				}
			}
		}
	}

	/// <summary>
	/// リスト位置計算メソッド
	/// </summary>
	private float CalcScrollContentTopPosY(int sScrollIndex)
	{
		// The step per row is the row height plus spacing, and the start offset is half the scroll
		// list's height. Example: spacePerItem 10 and a height of 800 give 150 per row and a base
		// of 400, so index 3 yields 400 + 450 = 850.
		float aListItemHeight = c_LIST_ITEM_HEIGHT + thisScrollList.spacePerItem;
		float aBaseHeight = thisScrollList.GetComponent<RectTransform>().sizeDelta.y / 2;
		return aBaseHeight + (aListItemHeight * sScrollIndex);
	}
}
