/*
 * Shows the high-score ranking of the saiko live for the chart picked in a music select. Awake
 * makes ReqSongs the screen's loading step: it fetches the saiko live song list, builds the music
 * select, and loading ends once the select has set its list. A song change (CbSongChanged) or a
 * play type change calls ReqRanking, which either requests that chart's ranking or shows an empty
 * list. SetRankers rebuilds the scroll list, whose items read their rows back through I.GetRanker.
 * Going back hands the current pick to the saiko live top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 最高位ライブのハイスコアランキング画面です。
/// 楽曲と難易度を選ぶと、その譜面の今シーズンのハイスコアで全プロデューサーを順位付けした一覧を表示します。
/// </summary>
public class HpScreenHiScoreRanking : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the list items read their rankers through it.
	/// </summary>
	public static HpScreenHiScoreRanking I = null;

	#region EXPOSE_PARAM
	[SerializeField]
	Transform headerParent;

	/// <summary>
	/// 楽曲選択の親
	/// </summary>
	[SerializeField]
	Transform musicSelectParent;

	/// <summary>
	/// ランキング一覧
	/// </summary>
	[SerializeField]
	HpScrollList scrollList;

	/// <summary>
	/// ランキングがないときの表示
	/// </summary>
	[SerializeField]
	GameObject noListObject;
	#endregion

	/// <summary>
	/// Set by the saiko live top before this screen opens; the music select starts on this song.
	/// </summary>
	static HpSongSet s_pSongSet = null;
	/// <summary>
	/// The play type to start on, set together with the song before the screen opens.
	/// </summary>
	static HpPlayType s_pPlayType = null;

	/// <summary>
	/// Created only when the song list response arrives, so it is null until then; CbBack checks
	/// for that.
	/// </summary>
	HpMusicSelect mbrMusicSelect;

	/// <summary>
	/// The song the music select last reported; play type changes are ranked against it.
	/// </summary>
	HpSongSet mbrSongSet;

	/// <summary>
	/// Rows behind the scroll list, replaced whole by SetRankers.
	/// </summary>
	List<HpResponseEventRanker> mbrRankers = new List<HpResponseEventRanker>();

	void Awake()
	{
		I = this;
		// Loading stays open until the music select has its list, since EndLoading is passed to
		// SetMusicList.
		HpLoadingManager.SetLoadingProcessOnAwake( ReqSongs );
	}

	void OnDestroy()
	{
		I = null;
	}

	void Start()
	{
		HpUIScreenTitle.Load( headerParent, "common/ranking_title", CbBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD );
	}

	public static void SetInputParam( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		s_pSongSet = pSongSet;
		s_pPlayType = pPlayType;
	}

	/// <summary>
	/// 楽曲リスト（最高位ライブのハイスコア付き）を取得して楽曲選択を作る
	/// </summary>
	void ReqSongs()
	{
		var reqData = new HpRequestSongAll();
		reqData.user_id = HpDef.GetUserID();
		// Restricts the song list to the saiko live type.
		reqData.targetType = HpDef.GetStringFromLiveType( HpDef.eLIVE_TYPE.SAIKO_LIVE );

		HpAPIManager.ReqAPI<HpResponseSong>( HpAPIDef.eAPITYPE.SONG_GET, ( pRes ) => {
			mbrMusicSelect = HpMusicSelect.Load( musicSelectParent, CbSongChanged );
			// Without a play type from the caller, the select starts on the DEBUT difficulty.
			mbrMusicSelect.SetMusicList( pRes, s_pSongSet, s_pPlayType ?? HpPlayType.CreateDifficulty( OrDef.eDIFFICULTY.DEBUT ), HpLoadingManager.EndLoading );
			mbrMusicSelect.SetHiScoreVisible( true );
			// A play type change re-ranks the current song; a song change goes through
			// CbSongChanged instead.
			mbrMusicSelect.SetOnPlayTypeChanged( ( pPlayType ) => ReqRanking( mbrSongSet, pPlayType ) );
			mbrMusicSelect.SetMusicInfoUi( HpMusicSelect.eMUSICINFO_UI_TYPE.SAIKO_LIVE );
		}, reqData );
	}

	void CbSongChanged( HpSongSet pSongSet )
	{
		mbrSongSet = pSongSet;
		ReqRanking( pSongSet, mbrMusicSelect.GetCurrentPlayType() );
	}

	/// <summary>
	/// 選択中の譜面のランキングを取得する。MVにはランキングがない。
	/// </summary>
	void ReqRanking( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		// In these cases no request is sent and the list is emptied, which shows noListObject;
		// e.g. a song without the picked difficulty gets an empty ranking.
		if ( pSongSet == null || pPlayType == null || pPlayType.IsMV() || !pSongSet.pDifficulties.ContainsKey( pPlayType.GetDifficulty() ) ) {
			SetRankers( new List<HpResponseEventRanker>() );
			return;
		}

		var reqData = new HpRequestSaikoLiveRanking();
		reqData.user_id = HpDef.GetUserID();
		// The ranking is keyed by the chart's id, taken from the song's entry for the picked
		// difficulty.
		reqData.songDifficultyId = pSongSet.pDifficulties[ pPlayType.GetDifficulty() ].pData.id;

		HpAPIManager.ReqAPI<HpResponseEventRanking>( HpAPIDef.eAPITYPE.SAIKO_LIVE_RANKING_GET, ( pRes ) => {
			// Unity's overloaded == makes this true once the screen is destroyed, so a late
			// response is dropped.
			if ( this == null ) {
				return;
			}
			SetRankers( pRes.rankers );
		}, reqData );
	}

	void SetRankers( List<HpResponseEventRanker> pRankers )
	{
		mbrRankers = pRankers;
		noListObject.SetActive( pRankers.Count == 0 );
		// The scroll list is rebuilt with itemNumPerGroup set to the ranker count.
		scrollList.itemNumPerGroup = pRankers.Count;
		scrollList.Create();
	}

	/// <summary>
	/// 一覧の項目にランカーを渡す
	/// </summary>
	public HpResponseEventRanker GetRanker( int sIndex )
	{
		// sIndex is a list item's itemIndex; it must be below the ranker count.
		return mbrRankers[ sIndex ];
	}

	/// <summary>
	/// 選んだ楽曲のまま最高位ライブのトップへ戻る
	/// </summary>
	void CbBack()
	{
		// A chosen song and its play type are handed back so the top reopens on them.
		if ( mbrMusicSelect != null && mbrSongSet != null ) {
			HpScreenSaikoLiveTop.SetDefaultSelectSong( mbrSongSet, mbrMusicSelect.GetCurrentPlayType() );
		}
		// Selects the TOP screen of the saiko live group before the screen request.
		HpScreenSaikoLiveGroup.SetInputParam( (int)HpScreenSaikoLiveGroup.eSCREEN_INDEX.TOP );
		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}
}
