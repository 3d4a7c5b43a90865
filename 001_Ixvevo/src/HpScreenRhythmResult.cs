/*
 * Runs the result screen shown after a rhythm live. Start reads the live params, rhythm params and
 * live-ending response from HpScreenRhythmResultGroup.I, and fills in the fixed texts, images,
 * level, difficulty, BGM and a system voice chosen by rank. Update then dispatches on mbrNowState
 * each frame. After a wait, the judge, max chain and score values count up against the shared
 * timer mbrCountUpTime, and then the rank is shown. Event lives add a tap step, an animated switch
 * to an event-points panel, and exp and reward count-ups. The skip button jumps the current phase
 * to its end, and the OK button picks the next screen by live type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using static OrDef;

public class HpScreenRhythmResult : MonoBehaviour
{
	public HpSwitchListItem switchListItem;
	public Text questInfo;
	public Text musicDifficulty;
	public Text musicLevel;
	public Text liveLevel;
	public Text musicName;
	public Text totalScoreValue;
	public Text countMaxChainValue;
	public Text countMissValue;
	public Text countGoodValue;
	public Text countGreatValue;
	public Text countPerfectValue;
	public Image centerIdolImage;
	public Image centerIdolShadowImage;
	public Image musicJacketImage;
	public Image musicDifficultyImage;
	public List<GameObject> imageRanks;
	public List<Image> levelImages;
	public List<Sprite> difficultySprites;
	public HpButtonEX buttonOK;
	public HpButtonEX buttonSkip;
	public GameObject musicLevelContainer;
	public GameObject liveLevelContainer;
	public GameObject rightTopElement;
	public GameObject perfectChain;
	public GameObject fullChain;
	public GameObject highScore;
	/// <summary>
	/// Seconds counted in WAIT_SWITCH before the count-up phases start.
	/// </summary>
	public float waitTimeSwitchIn;
	/// <summary>
	/// The judge rows are staggered by multiples of this delay: perfect starts at 0, great at 1x,
	/// good at 2x and miss at 3x.
	/// </summary>
	public float judgeCountUpDelay;
	public float chainCountUpDelay;
	/// <summary>
	/// This value can be overwritten with chainCountUpDelay in _Process_COUNT_CHAINS, and the
	/// change stays on this component for the rest of its life.
	/// </summary>
	public float scoreCountUpDelay;
	public float judgeCountUpDuration;
	public float chainCountUpDuration;
	public float scoreCountUpDuration;

	[Header("RightBottom ResultUI")]
	public GameObject liveResultUi;
	public HpScreenRhythmResultGetEventPoint eventResultUi;

	[Header("EventLiveResult SwitchAnim")]
	public HpAnimPlayer switchOutLiveResultAnim;
	public HpAnimPlayer switchInEventResultAnim;

	/// <summary>
	/// Each frame Update runs one handler for the current value. The skip states are reached either
	/// from _OnPushSkip or when the matching count phase ends on its own.
	/// </summary>
	private enum eState
	{
		WAIT_SWITCH,
		STATE_INIT,
		COUNT_JUDGES,
		COUNT_CHAINS,
		COUNT_SCORES,
		SKIP_COUNT,
		EVENT_WAIT_TAP,
		EVENT_SKIP_WAIT_TAP,
		EVENT_SWITCHING_UI,
		EVENT_COUNT_EXP,
		EVENT_SKIP_EXP,
		EVENT_COUNT_REWARD,
		EVENT_SKIP_REWARD,
		ACTIVATE_OK,
		OK_ACTIVATED,
	}

	private const string c_DEFAULT_SCORE_TEXT = "0";
	private const string c_DEFAULT_AUTO_LIVE_TEXT = "-";

	private eState mbrNowState;
	/// <summary>
	/// Seconds accumulated in the current phase. It is reset to 0 in STATE_INIT and again when
	/// moving from judges to chains and from chains to scores.
	/// </summary>
	private float mbrCountUpTime;

	/// <summary>
	/// Assigned only by one of the three _Set...Response calls in Start. It stays null when the
	/// live is none of the types checked there.
	/// </summary>
	private HpResponseLiveEnding mbrLiveEndingParam;

	private HpRhythmResultLiveParams mbrLiveParams;
	private HpRhythmResultParams mbrRhythmResultParams;

	//-------------------------------------------------------
	public static HpScreenRhythmResult I = null;

	// ==============================================================
	public void Awake()
	{
		I = this;
	}

	// ==============================================================
	public void OnDestroy()
	{
		I = null;

		// リズムを遊んだ後に音量バー操作をするときはプロデュースデータを削除する
		// （リズムの曲名が日本語のときにアプリを落とす原因になる）
		if ( mbrLiveParams != null && mbrLiveParams.IsStandardLive() )
		{
			HpLocalDataManager.Unload("PRODUCE");
		}

		//リザルトのボイスはフェードインしないので、
		//アンロードには気をつける
		//こうやって呼んでいないと次のアンロード処理まで残ることがわかった…
		HpUIAudioPlayer.StopVoice();

		if (mbrLiveParams != null)
		{
			// Releases the system voice that Start played for the center character. The null check
			// covers destruction before Start has assigned mbrLiveParams.
			HpUIAudioPlayer.UnloadSystemVoice(mbrLiveParams.deck.GetCenterCharaId());
		}
	}

	// ==============================================================
	private void Start()
	{
		_ErrorCheck();

		// These params must be read before any other step in Start, because every later branch
		// depends on the live type and the deck.
		mbrLiveParams = HpScreenRhythmResultGroup.I.GetLiveParams();
		mbrRhythmResultParams = HpScreenRhythmResultGroup.I.GetRhythmParams();

		// センタートレイン Lv アップユーザーデータ再取得
		if ( HpScreenWorkGroup.CheckIsTrustLevelUpped() )
		{
			HpDef.UpdateIdolMemoryNewBatch();
		}

		if ( mbrLiveParams.IsStandardLive() )
		{
			_SetStandardLiveResponse( HpScreenRhythmResultGroup.I.GetResponseLiveEnding() );
		}
		else if ( mbrLiveParams.IsSaikoLive() )
		{
			_SetSaikoLiveResponse( HpScreenRhythmResultGroup.I.GetResponseLiveEnding() );
		}
		else if ( mbrLiveParams.IsEventLive() || mbrLiveParams.IsEitherCycleLive() )
		{
			_SetEventLiveResponse( HpScreenRhythmResultGroup.I.GetResponseLiveEnding() );
		}

		// Puts zero (or a dash) in the count texts so nothing shows before STATE_INIT begins
		// counting.
		_InitScoreTexts();

		buttonOK.OnClickUp( _OnPushOk );
		buttonSkip.OnClickUp( _OnPushSkip );

		//右上の情報テキスト
		if ( mbrLiveParams.IsStandardLive() )
		{
			rightTopElement.SetActive( true );

			questInfo.text = HpLocalDataManager.Get<string>("CHAPTER_NAME", string.Empty, "PRODUCE")
				+ " "
				+ HpLocalDataManager.Get<string>("EPISODE_NAME", string.Empty, "PRODUCE");
		}
		else
		{
			rightTopElement.SetActive( false );
		}

		// Both images stay hidden until the standing sprite arrives in the callback, so an empty
		// image is never drawn.
		centerIdolImage.enabled = false;
		centerIdolShadowImage.enabled = false;

		// センターカード
		HpMasterCardCostume masterCardCostume = HpDef.GetCardCostumeFromUserCard( mbrLiveParams.deck.GetCenterCard() );

		// 表示位置
		centerIdolImage.transform.localPosition        += new Vector3( (float)masterCardCostume.resultPositionRight, (float)masterCardCostume.resultPositionTop );
		// The costume offsets are added to the prefab's local position, with x taken from
		// resultPositionRight and y from resultPositionTop.
		centerIdolShadowImage.transform.localPosition  += new Vector3( (float)masterCardCostume.resultPositionRight, (float)masterCardCostume.resultPositionTop );

		// スタンディング
		masterCardCostume.GetSpriteStanding( (Sprite sprite) =>
		{
			// Unity's overloaded null check also catches images destroyed before the sprite
			// callback runs.
			if( centerIdolImage != null )
			{
				centerIdolImage.sprite = sprite;
				centerIdolImage.SetNativeSize();
				centerIdolImage.enabled = true;
			}

			if( centerIdolShadowImage != null )
			{
				centerIdolShadowImage.sprite = sprite;
				centerIdolShadowImage.SetNativeSize();
				centerIdolShadowImage.enabled = true;
			}
		} );

		//ジャケット画像
		musicJacketImage.sprite = HpScreenRhythmResultGroup.I.GetMusicJacket();

		//曲名
		musicName.text = mbrLiveParams.selectedSongSet.pMaster.title;

		//レベル
		if ( mbrLiveParams.IsEitherCycleLive() )
		{
			musicLevelContainer.SetActive(false);
			liveLevelContainer.SetActive(true);

			// Cycle lives show the user's cycle level from the response instead of the song level.
			liveLevel.text = mbrLiveEndingParam.user.cycle.level.ToString();
		}
		else
		{
			// Shows the first sSongLevel icons. For example, level 3 with 5 images makes indices 0
			// to 2 active and 3 to 4 inactive.
			int sSongLevel = mbrLiveParams.selectedSongSet.pDifficulties[mbrRhythmResultParams.eDifficulty].pMaster.level;
			musicLevel.text = sSongLevel.ToString();
			for (int i = 0; i < levelImages.Count; ++i)
			{
				levelImages[i].gameObject.SetActive(i < sSongLevel);
			}
		}

		//難易度
		switch( mbrRhythmResultParams.eDifficulty )
		{
		case eDIFFICULTY.DEBUT:
			musicDifficulty.text = HpDef.GetSongDifficultyString( mbrRhythmResultParams.eDifficulty );
			musicDifficulty.color = HpDef.CreateColorFromHtmlString( "#3a86ff" );
			musicDifficultyImage.sprite = difficultySprites[0];
			musicDifficultyImage.SetNativeSize();
			break;

		case eDIFFICULTY.REGULAR:
			musicDifficulty.text = HpDef.GetSongDifficultyString( mbrRhythmResultParams.eDifficulty );
			musicDifficulty.color = HpDef.CreateColorFromHtmlString( "#fd8a03" );
			musicDifficultyImage.sprite = difficultySprites[1];
			musicDifficultyImage.SetNativeSize();
			break;

		case eDIFFICULTY.PRO:
			musicDifficulty.text = HpDef.GetSongDifficultyString( mbrRhythmResultParams.eDifficulty );
			musicDifficulty.color = HpDef.CreateColorFromHtmlString( "#ed1b23" );
			musicDifficultyImage.sprite = difficultySprites[2];
			musicDifficultyImage.SetNativeSize();
			break;
		}


		//ネクストステート
		mbrNowState = eState.WAIT_SWITCH;

		//BGM再生開始
		HpUIAudioPlayer.PlayBgmAfterLoading(
			HpUIAudioPlayer.eBGM_TYPE.PRODUCE,
			name,
			HpAcbManager.eBGM_CUE_ID.BGM0018_JOBRESULT,
			true
		);

		//リザルトボイス
		HpAcbManager.eSYSTEM_VOICE_CUE_ID sSystemVoice = HpAcbManager.eSYSTEM_VOICE_CUE_ID.NONE;
		// Ranks C, B and A share the normal voice, S gets the good voice and SS the best voice.
		// Any other rank keeps NONE.
		switch( mbrRhythmResultParams.eRankType )
		{
		case OrDef.eRANK_TYPE.RANK_C:sSystemVoice = HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM10001_LIVE_RESULT_NORMAL;break;//Cはない
		case OrDef.eRANK_TYPE.RANK_B:sSystemVoice = HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM10001_LIVE_RESULT_NORMAL;break;
		case OrDef.eRANK_TYPE.RANK_A:sSystemVoice = HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM10001_LIVE_RESULT_NORMAL;break;
		case OrDef.eRANK_TYPE.RANK_S:sSystemVoice = HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM10002_LIVE_RESULT_GOOD;break;
		case OrDef.eRANK_TYPE.RANK_SS:sSystemVoice = HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM10003_LIVE_RESULT_BEST;break;
		}
		HpUIAudioPlayer.PlaySystemVoice(mbrLiveParams.deck.GetCenterCharaId(), sSystemVoice);
	}

	// ==============================================================
	private void Update()
	{
		switch( mbrNowState )
		{
		case eState.WAIT_SWITCH:		_Process_WAIT_SWITCH();		break;
		case eState.STATE_INIT:			_Process_STATE_INIT();		break;
		case eState.COUNT_JUDGES:		_Process_COUNT_JUDGES();	break;
		case eState.COUNT_CHAINS:		_Process_COUNT_CHAINS();	break;
		case eState.COUNT_SCORES:		_Process_COUNT_SCORES();	break;
		case eState.SKIP_COUNT:			_Process_SKIP_COUNT();		break;
		case eState.EVENT_WAIT_TAP:		_Process_EVENT_WAIT_TAP();	break;
		case eState.EVENT_SKIP_WAIT_TAP:_Process_SKIP_WAIT_TAP();	break;
		case eState.EVENT_SWITCHING_UI:	_Process_EVENT_SWITCHING_UI();	break;
		case eState.EVENT_COUNT_EXP:	_Process_EVENT_COUNT_EXP();	break;
		case eState.EVENT_SKIP_EXP:		_Process_EVENT_SKIP_EXP();	break;
		case eState.EVENT_COUNT_REWARD:	_Process_EVENT_COUNT_REWARD();break;
		case eState.EVENT_SKIP_REWARD:	_Process_EVENT_SKIP_REWARD();break;
		case eState.ACTIVATE_OK:		_Process_ACTIVATE_OK();		break;
		case eState.OK_ACTIVATED:		_Process_OK_ACTIVATED();	break;
		}
	}

	// ==============================================================
	/// 呼ばれた場所によって定義されていないボタンハンドルなので
	/// GUIのみをコントロールするような一方通行の仕組みです
	/// IsInput()の情報も変わりません
	private void _OnPushSkip()
	{
		// These checks are separate ifs, not else-ifs. None of the states they set is tested again
		// afterwards, so one press advances at most one step. A press during WAIT_SWITCH or
		// STATE_INIT does nothing.
		if( mbrNowState == eState.COUNT_JUDGES
		||  mbrNowState == eState.COUNT_CHAINS
		||  mbrNowState == eState.COUNT_SCORES )
		{
			mbrNowState = eState.SKIP_COUNT;

		}

		if( mbrNowState == eState.EVENT_WAIT_TAP )
		{
			mbrNowState = eState.EVENT_SKIP_WAIT_TAP;
		}

		if( mbrNowState == eState.EVENT_COUNT_EXP )
		{
			mbrNowState = eState.EVENT_SKIP_EXP;
		}

		if( mbrNowState == eState.EVENT_COUNT_REWARD )
		{
			mbrNowState = eState.EVENT_SKIP_REWARD;
		}

		// Once the OK button is active, the skip button acts as OK.
		if( mbrNowState == eState.OK_ACTIVATED )
		{
			_OnPushOk();
		}
	}

	// ==============================================================
	//ポイントカウントが終わった時の場所
	private void _CompletedCountEventPoint()
	{
		// Moves to ACTIVATE_OK, which enables the OK button on the next Update.
		mbrNowState = eState.ACTIVATE_OK;
	}

	// ==============================================================
	private void _OnPushOk()
	{
		// Only _Process_ACTIVATE_OK and _Process_SKIP_WAIT_TAP set this component back to enabled.
		buttonOK.enabled = false;

		if( mbrLiveParams.IsStandardLive() )
		{
			// 達成条件あり
			if ( mbrLiveEndingParam.questResult.clearedConditionMissionIds.Count > 0 )
			{
				switchListItem.SwitchScreen((int)HpScreenRhythmResultGroup.eSCREEN_INDEX.RHYTHM_RESULT_MISSION);
			}
			else
			{
				// The cleared quest and mission IDs go into the quest cache only on this path,
				// where no mission condition was cleared.
				HpAPICacheData.GetQuestsCache().AddIds( mbrLiveEndingParam.questResult.clearedQuestId, mbrLiveEndingParam.questResult.clearedConditionMissionIds );
				switchListItem.SwitchScreen((int)HpScreenRhythmResultGroup.eSCREEN_INDEX.RHYTHM_RESULT_GET_EXP);
			}
		}
		else if( mbrLiveParams.IsSaikoLive() )
		{
			switchListItem.SwitchScreen((int)HpScreenRhythmResultGroup.eSCREEN_INDEX.RHYTHM_RESULT_GET_EXP);
		}
		else if( mbrLiveParams.IsEventLive() )
		{
			// 全てのフロア特別報酬を獲得/予告開催中の場合設定
			HpScreenMarathonEvent.SetMarathonUserDetail(mbrLiveEndingParam.user.marathon);

			HpResponseEventAppealTime spseudoAppealTimeDetail = mbrLiveEndingParam.user.marathon.appealTime;
			long current = HpDef.GetCurrentClientTime();

			// The appeal-time input is set only when the response carries a positive end time that
			// is still in the future by client time.
			if ( spseudoAppealTimeDetail != null && spseudoAppealTimeDetail.endAt > 0 && spseudoAppealTimeDetail.endAt > current)
			{
				HpResponseEventAppealTime appealTimeDetail = HpScreenMarathonEvent.GetAppealTime();
				HpScreenMarathonAppealTime.SetInputParam(HpDef.eSCREENPATHTYPE.MARATHON_TOP, appealTimeDetail, spseudoAppealTimeDetail, HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE);
			}

			switchListItem.SwitchScreen((int)HpScreenRhythmResultGroup.eSCREEN_INDEX.RHYTHM_RESULT_GET_EXP);
		}
		else if( mbrLiveParams.IsEitherCycleLive() )
		{
			HpResponseEventLimitedAppealTime responseAppealTime = mbrLiveEndingParam.user.cycle.appealTime;
			long current = HpDef.GetCurrentClientTime();

			if ( responseAppealTime != null && responseAppealTime.endAt > 0 && responseAppealTime.endAt > current )
			{
				// The cast assumes the event in session is a cycle event whenever the live is a
				// cycle live.
				HpCycleEventData eventData = (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
				HpResponseEventLimitedAppealTime currentAppealTime = eventData.GetAppealTime();
				HpCycleAppealTimeData data = new HpCycleAppealTimeData(
					eventData, currentAppealTime, responseAppealTime, HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpDef.eEVENT_STAGE_TYPE.PARTY_LIVE);
				
				HpScreenEventLimitedAppealTime.SetInputParam(data);
			}

			switchListItem.SwitchScreen((int)HpScreenRhythmResultGroup.eSCREEN_INDEX.RHYTHM_RESULT_PARTY);
		}
	}

	// ==============================================================
	private void _ErrorCheck()
	{
	}

	// ==============================================================
	private void _InitScoreTexts()
	{
		totalScoreValue.text = c_DEFAULT_SCORE_TEXT;
		// Auto cycle lives skip the judge and chain phases, so those rows show the dash instead of
		// a number.
		string IsAutoLive = mbrLiveParams.IsCycleAutoLive() ? c_DEFAULT_AUTO_LIVE_TEXT : c_DEFAULT_SCORE_TEXT;
		countMaxChainValue.text = IsAutoLive;
		countMissValue.text = IsAutoLive;
		countGoodValue.text = IsAutoLive;
		countGreatValue.text = IsAutoLive;
		countPerfectValue.text = IsAutoLive;
	}

	// ==============================================================
	private bool _IsFullChain()
	{
		// A suspended live never counts as a full chain. Otherwise, for example, 500 notes with a
		// max chain of 500 counts as full.
		if( mbrRhythmResultParams.bSuspended )
		{
			return false;
		}

		return mbrRhythmResultParams.sTotalNotesCount <= mbrRhythmResultParams.sMaxChainCount;
	}

	// ==============================================================
	private bool _IsPerfectChain()
	{
		if( mbrRhythmResultParams.bSuspended )
		{
			return false;
		}

		// Perfect chain means every note was judged perfect. For example, 500 perfects out of 500
		// notes.
		return mbrRhythmResultParams.sPerfectCount >= mbrRhythmResultParams.sTotalNotesCount;
	}

	// ==============================================================
	private bool _IsHighScore()
	{
		if( mbrRhythmResultParams.bSuspended )
		{
			return false;
		}

		// The high-score flag comes from the server response, not from a local comparison.
		return mbrLiveEndingParam.liveResult.score.isUpdated;
	}

	// ==============================================================
	private string _CountToText( int sSrcCount, float fCountUpDuration, float fDelay = 0.0f )
	{
		// Returns 0 before the delay, the full value after delay plus duration, and a truncated
		// linear value in between. For example, src 200, delay 0.5, duration 1 and time 0.75 give
		// 200*0.25/1 = 50. A zero duration never divides, because the first branch catches every
		// time at or after the delay.
		int sDstCount = 0;
		if( fDelay + fCountUpDuration <= mbrCountUpTime )
		{
			sDstCount = sSrcCount;
		}
		else if( fDelay <= mbrCountUpTime )
		{
			sDstCount = (int)( sSrcCount * ( mbrCountUpTime - fDelay ) / fCountUpDuration );
		}

		return sDstCount.ToString();
	}

	// ==============================================================
	private void _Process_WAIT_SWITCH()
	{
		mbrCountUpTime += Time.deltaTime;

		//シーツ切り替え待ち時間終了
		if( waitTimeSwitchIn <= mbrCountUpTime )
		{
			mbrNowState = eState.STATE_INIT;
		}
	}

	// ==============================================================
	private void _Process_STATE_INIT()
	{
		// INIT
		mbrNowState = mbrLiveParams.IsCycleAutoLive() ? eState.COUNT_SCORES : eState.COUNT_JUDGES;

		mbrCountUpTime = 0.0f;
	}

	// ==============================================================
	private void _Process_COUNT_JUDGES()
	{
		// ジャッジカウントアップ
		countMissValue.text = _CountToText( mbrRhythmResultParams.sMissCount, judgeCountUpDuration, judgeCountUpDelay * 3.0f );
		countGoodValue.text = _CountToText( mbrRhythmResultParams.sGoodCount, judgeCountUpDuration, judgeCountUpDelay * 2.0f );
		countGreatValue.text = _CountToText( mbrRhythmResultParams.sGreatCount, judgeCountUpDuration, judgeCountUpDelay );
		countPerfectValue.text = _CountToText( mbrRhythmResultParams.sPerfectCount, judgeCountUpDuration );

		mbrCountUpTime += Time.deltaTime;

		// ジャッジカウントアップ待ち時間終了
		if( judgeCountUpDuration + judgeCountUpDelay * 3.0f <= mbrCountUpTime )
		{
			mbrNowState = eState.COUNT_CHAINS;
			mbrCountUpTime = 0.0f;
		}
	}

	// ==============================================================
	private void _Process_COUNT_CHAINS()
	{
		// チェインカウントアップ
		if( _IsPerfectChain() && chainCountUpDelay <= mbrCountUpTime )
		{
			perfectChain.SetActive( true );
		}
		else if( _IsFullChain() && chainCountUpDelay <= mbrCountUpTime )
		{
			fullChain.SetActive( true );
		}

		countMaxChainValue.text = _CountToText( mbrRhythmResultParams.sMaxChainCount, chainCountUpDuration, chainCountUpDelay );

		mbrCountUpTime += Time.deltaTime;

		// チェインカウントアップ待ち時間終了
		if( chainCountUpDuration + chainCountUpDelay <= mbrCountUpTime )
		{
			if( ! _IsPerfectChain() && ! _IsFullChain() )
			{
				// SCORE は PERFECT かFULL だったら chainCountUpDelay 時間から、それ以外なら scoreCountUpDelay 時間から開始
				scoreCountUpDelay = chainCountUpDelay;
			}

			mbrNowState = eState.COUNT_SCORES;
			mbrCountUpTime = 0.0f;
		}
	}

	// ==============================================================
	private void _Process_COUNT_SCORES()
	{
		// ハイスコア確認
		highScore.SetActive( _IsHighScore() && scoreCountUpDelay <= mbrCountUpTime );

		// スコアカウントアップ
		totalScoreValue.text = _CountToText( mbrRhythmResultParams.sTotalScore, scoreCountUpDuration, scoreCountUpDelay );

		mbrCountUpTime += Time.deltaTime;

		// スコアカウントアップ待ち時間終了
		if( scoreCountUpDuration + scoreCountUpDelay <= mbrCountUpTime )
		{
			// Natural completion also goes through SKIP_COUNT, which writes the exact final
			// values.
			mbrNowState = eState.SKIP_COUNT;
		}
	}

	/// <summary>
	/// Writes every final value at once, for both a skip and a natural end. The final miss value
	/// adds sLostCount to sMissCount, so 3 misses and 2 lost show 5.
	/// </summary>
	void _Process_SKIP_COUNT()
	{
		//スキップした場合は即時表示する
		if( ! mbrLiveParams.IsCycleAutoLive() )
		{
			if( _IsPerfectChain() )
			{
				perfectChain.SetActive( true );
			}
			else if( _IsFullChain() )
			{
				fullChain.SetActive( true );
			}

			countMissValue.text		= ( mbrRhythmResultParams.sMissCount + mbrRhythmResultParams.sLostCount ).ToString();
			countGoodValue.text		= mbrRhythmResultParams.sGoodCount.ToString();
			countGreatValue.text	= mbrRhythmResultParams.sGreatCount.ToString();
			countPerfectValue.text	= mbrRhythmResultParams.sPerfectCount.ToString();
			countMaxChainValue.text	= mbrRhythmResultParams.sMaxChainCount.ToString();
		}
		highScore.SetActive( _IsHighScore() );

		totalScoreValue.text = mbrRhythmResultParams.sTotalScore.ToString();

		//ランク表示
		int sRank = (int)mbrRhythmResultParams.eRankType;
		// The rank enum's integer value is used as an index into imageRanks, so exactly the
		// matching image is active when the list is in enum order.
		for( int i = 0 ; i < imageRanks.Count ; ++i )
		{
			imageRanks[i].SetActive( sRank == i );
		}

		// Event lives show the OK button with its component disabled. The next skip press moves on
		// to EVENT_SKIP_WAIT_TAP.
		if( mbrLiveParams.IsEventLive() )
		{
			mbrNowState = eState.EVENT_WAIT_TAP;

			buttonOK.gameObject.SetActive(true);
			buttonOK.enabled = false;
		}
		else
		{
			mbrNowState = eState.ACTIVATE_OK;
		}
	}

	/// <summary>
	/// Idle; only _OnPushSkip leaves this state.
	/// </summary>
	private void _Process_EVENT_WAIT_TAP()
	{		
		//タップをして、SKIPへ
	}

	private void _Process_SKIP_WAIT_TAP()
	{
		//スキップした場合は即時表示する
		eventResultUi.gameObject.SetActive(true);
		buttonOK.gameObject.SetActive(false);

		buttonOK.enabled = true;

		// The switch-out animation chains the switch-in animation. When both end, the exp counter
		// is set up and counting begins.
		switchOutLiveResultAnim.SetOnEndAll( () =>
		{
			switchInEventResultAnim.SetOnEndAll( () =>
			{
				eventResultUi.InitExpCounter();
				mbrNowState = eState.EVENT_COUNT_EXP;
			});
			switchInEventResultAnim.PlayAll();
		});
		switchOutLiveResultAnim.PlayAll();
		// Setting this state right away makes this handler run only once. From here only the
		// animation callback advances the state.
		mbrNowState = eState.EVENT_SWITCHING_UI;
	}

	/// <summary>
	/// Idle until the switch-in animation's end callback sets EVENT_COUNT_EXP.
	/// </summary>
	private void _Process_EVENT_SWITCHING_UI()
	{
		//スイッチ完了を待つ
	}

	//経験値カウントを表示
	private void _Process_EVENT_COUNT_EXP()
	{
		// Counts every frame. When the count finishes, the flow passes through EVENT_SKIP_EXP,
		// which finalizes and then starts the reward counter.
		eventResultUi.ProcessCountExp();

		if( eventResultUi.IsCountEnd() )
		{
			mbrNowState = eState.EVENT_SKIP_EXP;
		}
	}

	//経験値スキップの時にここに
	private void _Process_EVENT_SKIP_EXP()
	{
		//スキップ開始
		eventResultUi.SkipCountExpProcess();

		//スキップ処理でカウントが終了すれば報酬のスキップへ
		if( eventResultUi.IsCountEnd() )
		{
			eventResultUi.InitRewardCounter();
			mbrNowState = eState.EVENT_COUNT_REWARD;
		}
		else
		{
			mbrNowState = eState.EVENT_COUNT_EXP;
		}
	}

	//報酬カウントを表示
	private void _Process_EVENT_COUNT_REWARD()
	{
		// Works like the exp phase. When the count finishes, EVENT_SKIP_REWARD finalizes it and
		// hands over to ACTIVATE_OK.
		eventResultUi.ProcessCountReward();

		if( eventResultUi.IsCountEnd() )
		{
			mbrNowState = eState.EVENT_SKIP_REWARD;
		}
	}

	//報酬スキップの時にここに
	private void _Process_EVENT_SKIP_REWARD()
	{
		//スキップ開始
		eventResultUi.SkipCountRewardProcess();

		//スキップ処理でカウントが終了すればOKボタンの有効化へ
		if( eventResultUi.IsCountEnd() )
		{
			mbrNowState = eState.ACTIVATE_OK;
		}
		else
		{
			mbrNowState = eState.EVENT_COUNT_REWARD;
		}
	}

	// ==============================================================
	private void _Process_ACTIVATE_OK()
	{
		//共通
		buttonSkip.gameObject.SetActive(false);
		buttonOK.gameObject.SetActive(true);

		buttonOK.enabled = true;

		//STARTのアクティベート
		if( mbrLiveParams.IsEventLive() )
		{
			// ユーザー情報更新
			HpUserDataCommon userDateCommon = HpUserData.GetUserDataCommon();
			//もしもレベルが上がっていれば
			if(userDateCommon.level < mbrLiveEndingParam.user.level)
			{
				// プロデューサーレベルアップダイアログ表示
				HpDialogProducerLvUp.SetInputParam(mbrLiveEndingParam.user.level, mbrLiveEndingParam.user.ap, mbrLiveEndingParam.user.lp, userDateCommon.level, userDateCommon.ap, userDateCommon.lp, () =>
				{
					_ProcessReleaseSongsDialog();
				});
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRODUCER_LEVEL_UP);
			}

			// Local user data is overwritten with the response values after the dialog request,
			// which has already received the old values.
			userDateCommon.SetStatusPoints(mbrLiveEndingParam.user);
			userDateCommon.exp = mbrLiveEndingParam.user.exp;
			userDateCommon.level = mbrLiveEndingParam.user.level;
			userDateCommon.producePoint = mbrLiveEndingParam.user.producePoint;
		}

		mbrNowState = eState.OK_ACTIVATED;
	}

	// ==============================================================
	private void _Process_OK_ACTIVATED()
	{
		//押されたらシーン移動する構造なので強制移動する時以外使わない
	}

	// ==============================================================
	void _ProcessReleaseSongsDialog(int sIndex = 0)
	{
		// Shows one dialog per released song, chained through callbacks. For example, with 2 songs
		// it shows index 0, then 1, and index 2 returns. An empty list returns at once.
		var cnt = mbrLiveEndingParam.user.releasedSongs.Count;
		if(sIndex >= cnt){
			return;
		}

		var sSongId = mbrLiveEndingParam.user.releasedSongs[sIndex].id;

		HpDialogReleaseSong.SetInputParam(sSongId, () =>
		{
			_ProcessReleaseSongsDialog(sIndex + 1);
		});

		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_SONG);
	}

	// ==============================================================
	private void _SetStandardLiveResponse( HpResponseLiveEnding pResponse )
	{
		// Unlike the other two live types, a standard live also drops the local produce data here,
		// except during the tutorial.
		mbrLiveEndingParam = pResponse;

		// チュートリアル時のプロデュース情報予約は外さない
		if ( ! HpTutorialManager.IsInTutorial() )
		{
			// プロデュース情報削除（CacheTimeは非適用）
			HpScreenWorkGroup.DeleteOnlyOnLocal();
		}
	}

	// ==============================================================
	private void _SetSaikoLiveResponse( HpResponseLiveEnding pResponse )
	{
		mbrLiveEndingParam = pResponse;
	}

	// ==============================================================
	private void _SetEventLiveResponse( HpResponseLiveEnding pResponse )
	{
		mbrLiveEndingParam = pResponse;
	}
}
