/*
 * Keeps the cycle event objects built from the CYCLES API response and answers list-wide queries
 * over them. RequestEventData registers that call on the shared cache cluster, and its response
 * goes through SetCycleData. SetCycleData reuses an existing HpCycleEventData with the same id, so
 * detail data already fetched for it survives a refresh. Lookups walk the list in response order
 * and return the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 絆指標イベントデータのリスト
/// </summary>
public class HpCycleEventDataList : HpEventDataList
{
	/// <summary>
	/// データのリスト
	/// </summary>
	private List<HpCycleEventData> mbrDatas = null;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public HpCycleEventDataList()
		: base()
	{
		// リスト作成
		mbrDatas = new List<HpCycleEventData>();
	}

	/// <summary>
	/// The caller's callback runs only after the response's cycles have been stored; a callback
	/// must be supplied because it is invoked directly.
	/// </summary>
	public override void RequestEventData( HpAPICacheCluster pCluster, Action cbCallback )
	{
		AddCyclesApiCacheToCluster( pCluster, ( pRes ) => {
			SetCycleData( pRes.cycles );

			cbCallback();
		});
	}

	/// <summary>
	/// 存在しているイベントを探す
	/// </summary>
	/// <returns>見つからなかったらnull</returns>
	public override HpEventData GetInSessionEvent()
	{
		// Returns the first event in list order whose session window holds the current time, or
		// null.
		for( int i = 0; i < mbrDatas.Count; ++i ) {
			if ( mbrDatas[i].CheckInSessionEvent() ) {
				return mbrDatas[ i ];
			}
		}
		return null;
	}

	/// <summary>
	/// 受け取り可能な絆指標を探す
	/// </summary>
	public override List<HpEventData> GetAccessibleEvent()
	{
		List<HpEventData> tList = new List<HpEventData>();
		for( int i = 0; i < mbrDatas.Count; ++i ) {
			if ( mbrDatas[i].CheckAccessibleEvent() ) {
				tList.Add( mbrDatas[ i ] );
			}
		}
		return tList;
	}

	/// <summary>
	/// 絆指標データ取得
	/// </summary>
	/// <returns>データ</returns>
	/// <param name="sId">取得したいイベントのID</param>
	public HpCycleEventData GetEventData( int sId )
	{
		// Matches by id through IsEqualId; null when the id is not in the current list.
		for( int i = 0; i < mbrDatas.Count; ++i ) {
			if ( mbrDatas[i].IsEqualId( sId ) ) {
				return mbrDatas[ i ];
			}
		}
		return null;
	}

	/// <summary>
	/// キャッシュされているかどうか
	/// </summary>
	/// <returns>キャッシュされているかどうか</returns>
	public override bool IsCached()
	{
		return ( mbrDatas != null );
	}

	/// <summary>
	/// 絆指標のデータIDから該当クエストIDを探して
	/// 該当クエストIDから前後のドラマを持っているか探して、IDを探す
	/// </summary>
	/// <returns>存在したドラマのリスト</returns>
	/// <param name="sCycleId">データ指定</param>
	public static List<int> FindDramaIds( int sCycleId ) {
		// Quest ids are the keyIds of this cycle's quest rows; each quest flagged as having drama
		// contributes its before and then its after drama id, and results not above zero are
		// skipped.
		System.Collections.Generic.List<int> quest_ids = HpMasterManager.GetMasterData<HpMasterCycleQuest> ()
			.Values.Where ( q => q.cycleId == sCycleId ).Select ( q => (int)q.keyId ).ToList ();

		var tRetDramaIds = new List<int>();
		foreach( int quest in quest_ids ) {
			if (HpDef.CheckIfQuestHasDrama (quest, HpDef.eCHARAGEKI_EVENT.CYCLE_QUEST)) {
				int drama_before = HpDef.FindDramaIdByQuestId (HpDef.eCHARAGEKI.CYCLE_QUEST_BEFORE, quest, -1);
				if (drama_before > 0) {
					tRetDramaIds.Add (drama_before);
				}

				int drama_after = HpDef.FindDramaIdByQuestId (HpDef.eCHARAGEKI.CYCLE_QUEST_AFTER, quest, -1);
				if (drama_after > 0) {
					tRetDramaIds.Add (drama_after);
				}
			}
		}

		return tRetDramaIds;
	}

	/// <summary>
	/// レスポンスから絆指標データセットに成功
	/// </summary>
	/// <param name="pCycleDataList">データ</param>
	private void SetCycleData( List<HpResponseCycleData> pCycleDataList )
	{
		// 保存されているデータを退去
		var tPrevDatas = mbrDatas;
		// Building a new list drops cycles missing from the response; the old list is kept only to
		// find reusable instances.
		mbrDatas = new List<HpCycleEventData>();

		//--- データ数確認
		for( int i = 0; i < pCycleDataList.Count; ++i ) {
			HpCycleEventData tData = null;

			// Reusing the cached instance keeps its user data and coefficient lists, and only its
			// list record is replaced.
			HpCycleEventData tCacheData = tPrevDatas.Find( pCache => ( pCache.GetId() == pCycleDataList[ i ].id ) );
			if (tCacheData == null) {
				tData = new HpCycleEventData (pCycleDataList [i], eEVENT_TYPE.CYCLE);
			} else {
				tData = tCacheData;
				tData.SetResponseEventData (pCycleDataList [i]);
			}

			mbrDatas.Add( tData );
		}
	}

	/// <summary>
	/// 詳細データ取得
	/// </summary>
	private void RequestCycleDetail( int sId, Action cbCallback )
	{
		// 詳細取得リクエスト
		var tData = GetEventData( sId );
		// An unknown id does nothing, and the callback is not called.
		if( tData != null ){
			tData.RequestDetail ( cbCallback );
		}
	}

	/// <summary>
	/// 絆指標データAPIキャッシュ予約
	/// </summary>
	/// <param name="pCluster">キャッシュクラスター</param>
	/// <param name="cbCallback">取得時コールバック</param>
	private static void AddCyclesApiCacheToCluster( HpAPICacheCluster pCluster, Action<HpResponseCycles> cbCallback )
	{
		HpRequestGeneric tReq = new HpRequestGeneric ();
		tReq.user_id = HpDef.GetUserID ();

		pCluster.AddCache<HpResponseCycles> ( HpAPIDef.eAPITYPE.CYCLES, cbCallback, tReq );
	}
}
