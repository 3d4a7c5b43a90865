/*
 * Holds the changing state of one play: the note lanes, the timeline blocks, the score and judge
 * counters, and the input state of each lane. _InternalReset is reached through the two Reset
 * methods. It rewinds each note whose key-off is later than a given time, rebuilds
 * sTotalNotesCount and may restore the initial score, while ResetScore on its own restores only
 * the counters. Serialize writes the counters, the QTE values, the selected cards and three notes
 * per lane around the current index to the file at OrDef.GetSerializePath(), and Deserialize reads
 * them back in the same order, so the two must change together. InitParams4Multi has to run before
 * any of the per-lane accessors.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;


/// <summary>
/// 演奏データクラス.
/// アプリ側と依存しないデータを保持する.
/// </summary>
[Serializable]
public class OmniRhythmModel {
// Public変数.
	public HpSecureInt               sBaseScore          = (HpSecureInt)0;
	public HpSecureInt               sTotalScore         = (HpSecureInt)0;
	/// <summary>
	/// Starting score that ResetScore copies into sTotalScore instead of zero; sTotalScore also
	/// takes the saved score at the end of a successful Deserialize.
	/// </summary>
	public HpSecureInt               sInitialTotalScore  = (HpSecureInt)0;
	public OrDef.eRANK_TYPE          eRankType;
	public OrDef.eDIFFICULTY         eDifficulty;
	public OrDef.eLIVE_TYPE          eLiveType;
	public float                     fBPM                = 140.0f;
	public List<OmniRhythmCardParam> pCardParamList;
	/// <summary>
	/// One inner list per lane, and lane indexes line up with pParams4Multi, with
	/// OmniRhythmManager.I.pNowNoteIndex in Serialize and with the per-lane counts that Reset
	/// returns.
	/// </summary>
	public List<List<OrNote>>        pNotes;
	public List<OrModelMember_MultiLane> pParams4Multi  = new List<OrModelMember_MultiLane>();
	public List<OrTimeLineBlock>     pBlockList          = new List<OrTimeLineBlock>();
	public List<List<Int32>>         pSelectedCardIdListOfList = new List<List<Int32>>();	// SelectedCardsのラインごとのリザルト表示用.
	/// <summary>
	/// Saved and restored whole, as a count followed by the values.
	/// </summary>
	public List<Int32>               pQteValueList       = new List<Int32>();
	public Int32                     sTotalChainBonus    = 0;
	public Int32                     sTotalFeverBonus    = 0;
	public Int32                     sTotalExtraBonus    = 0;
	public Int32                     sMaxChainCount      = 0;
	public Int32                     sNowChainCount      = 0;
	public Int32                     sVoltageGauge       = 0;
	public Int32                     sPerfectCount       = 0;
	public Int32                     sGreatCount         = 0;
	public Int32                     sGoodCount          = 0;
	public Int32                     sMissCount          = 0;
	public Int32                     sLostCount          = 0;
	/// <summary>
	/// Playback position in samples, -1 before play starts; Serialize writes nothing while it is
	/// zero or below, and GetNowBlock tests it against each block's range.
	/// </summary>
	public Int64                     lNowSample          = -1;
	public Int32                     sNowChainBonus      = 0;
	public Boolean                   bPerformanceMode    = false;
	public Boolean                   bFeverTrgd          = false;
	/// <summary>
	/// Sum of GetChainCount over all notes and blocks, rebuilt on every reset; IsPerfectCombo and
	/// IsFullCombo compare against it.
	/// </summary>
	public Int32                     sTotalNotesCount    = 0;
	/// <summary>
	/// While true, _InternalReset skips ResetScore, so counters restored from a save are kept.
	/// </summary>
	public Boolean                   bDeserializing      = false;
	public OlLyrics                  pLyricsData;
	/// <summary>
	/// Value that ResetScore restores to sVoltageGauge.
	/// </summary>
	public Int32                     sInitialVoltageGauge = 0;


// Static変数.
	public static String	c_pPLAYDATA_HEADER	= "pd_v:";
	/// <summary>
	/// Note records are written only while this is above zero; as a static field rather than a
	/// constant, it can be changed at run time.
	/// </summary>
	public static Int32	c_sPLAYDATA_VERSION	= 200;
	
// Private変数.
	Int64  m_sSampleLength  = 0;



/**
 * トレース距離をサンプルスケールで計算して返す.
 * 1秒間はlSampleRatFrequence[サンプル] * 1秒[s].
 * 1拍はfBPM[/min] * 1min[s/60min] * 1拍[sec].
 */
	public Int64 GetTraceLengthInSampleScale( float fTraceLineLength ) {
		// The first call with a positive result caches it, and later calls return the cached value
		// whatever fTraceLineLength or fBPM now hold, until _InternalReset sets the cache back to
		// zero.
		if ( 0 >= m_sSampleLength ) {
			// Beats become seconds as beats × 60 / BPM and are then multiplied by the sample rate;
			// for example, 3 beats at 140 BPM is about 1.286 s, which at a rate of 48000 gives
			// 61714 samples after truncation.
			m_sSampleLength = (long)( fTraceLineLength * 60.0f * OrDef.s_sSampleRate / fBPM );
		}
		return m_sSampleLength;
	}


// ================================================================
// Protected関数.

	/// <summary>
	/// リセットする.
	/// </summary>
	List<Int32> _InternalReset( float fTime, bool bResetNote, bool bResetScore ) {

		// Seconds to samples, rounded to the nearest integer; with the default fTime of -1 the
		// result is negative, so every note with a non-negative lKeyOff gets reset.
		long lNowTime = System.Convert.ToInt64 ( (float)OrDef.s_sSampleRate * fTime );
		// One counter per lane for notes already finished by lNowTime; for example, key-offs at
		// 100, 200 and 300 with lNowTime 250 give 2, which is the index of the first unfinished
		// note when the lane is in time order.
		List<Int32> pRet = new List<int>();
		for ( int i = 0; i < pNotes.Count; i++ ) {
			pRet.Add ( 0 );
		}

		// 表裏二本のレーンのジャッジリセット
		sTotalNotesCount = 0;
		for ( int m = 0; m < pNotes.Count; m++ ) {
			List<OrNote> pTrgLane = pNotes[m];
			pTrgLane.ForEach( ( OrNote e ) => {
				// Only strictly later key-offs are reset; a note ending exactly at lNowTime counts
				// as finished and keeps its state.
				if ( e.lKeyOff > lNowTime ) {
					// bResetNote decides whether judges and display references are cleared too;
					// scores and spawn flags are cleared either way.
					e.Reset ( bResetNote );
				} else {
					pRet[m]++;
				}
				// Long notes add 2 and all others add 1.
				sTotalNotesCount += e.GetChainCount();
			});
		}
		
		// ブロック列のジャッジリセット
		pBlockList.ForEach ( ( OrTimeLineBlock e ) => { 
			// Blocks are always reset in full, whatever fTime is.
			e.Reset();
			sTotalNotesCount += e.GetChainCount();
		});
		
		// スコアのリセット.
		if ( (0 < fTime) && bResetScore && !bDeserializing ) {
			// Runs only for a positive fTime with bResetScore set and no deserialization under
			// way, so a reset with the default fTime of -1 leaves the score and counters as they
			// are.
			ResetScore();
		}
		
		// Makes GetTraceLengthInSampleScale compute again, picking up any new fBPM.
		m_sSampleLength = 0;
		
		return pRet;
	}


// ================================================================
// Public関数.

	/// <summary>
	/// リセットする.
	/// </summary>
	public List<Int32> Reset( float fTime = -1, Boolean bResetScore = true ) {		
		// Judges and display references are cleared only when fTime is zero or below; restarting
		// from a positive time keeps the judges of notes that have not finished.
		return _InternalReset( fTime, ( 0.0f >= fTime ), bResetScore );
	}

	/// <summary>
	/// 100%Achievementの練習用のリセット関数
	/// </summary>
	public List<Int32> Reset_100ProPractice( float fTime = -1, Boolean bResetScore = true )
	{
		// Unlike Reset, this always clears judges and display references, even when restarting
		// from a positive time.
		return _InternalReset( fTime, true, bResetScore );
	}

	
	/// <summary>
	/// スコア等のプロパティをリセットする.
	/// </summary>
	public void ResetScore() {
		// Score and voltage go back to their initial values rather than zero, while all chain,
		// bonus and judge counts go to zero.
		sTotalScore           = sInitialTotalScore;
		sTotalChainBonus      = 0;
		sTotalFeverBonus      = 0;
		sTotalExtraBonus      = 0;
		sNowChainCount        = 0;
		sNowChainBonus        = 0;
		sMaxChainCount        = 0;
		sVoltageGauge         = sInitialVoltageGauge; 
		sPerfectCount         = 0;
		sGreatCount           = 0;
		sGoodCount            = 0;
		sMissCount            = 0;
		sLostCount            = 0;
	}


	/// <summary>
	/// 現在のBlockを返す.
	/// </summary>
	public OrTimeLineBlock GetNowBlock() {
		// Returns the first block in list order whose range from lTimingNotice to
		// lTimingBlockTail, with both ends inclusive, holds lNowSample, or null if none does.
		foreach ( OrTimeLineBlock trgBlock in pBlockList ) {
			if ( ( trgBlock.lTimingNotice <= lNowSample ) && ( lNowSample <= trgBlock.lTimingBlockTail ) ) {
				return trgBlock;
			}
		}
		return null;
	}

	/// <summary>
	/// リザルトブロックを返す.
	/// </summary>
	public OrTimeLineBlockResult GetResultBlock() {
		if ( 0 < pBlockList.Count ) {
			// The last block must be an OrTimeLineBlockResult or the cast throws
			// InvalidCastException; an empty list gives null.
			return (OrTimeLineBlockResult)pBlockList[pBlockList.Count - 1];
		}
		return null;
	}

	public bool IsPerfectCombo()
	{
		// Compares against the chain-count total; for example, 10 short and 5 long notes make 20,
		// so sPerfectCount must reach 20.
		return (sTotalNotesCount <= sPerfectCount);
	}

	public bool IsFullCombo()
	{
		// Uses the current chain, sNowChainCount, rather than sMaxChainCount.
		return (sTotalNotesCount <= sNowChainCount);
	}

	/// <summary>
	/// 指定した時間に該当するBlockを返す.
	/// </summary>
	public OrTimeLineBlock GetNowBlockByTime( float fTime ) {
		// The sample is truncated to a whole number before it is held as a float, then tested with
		// the same inclusive range as GetNowBlock.
		float fTargetSample = (long)( (float)OrDef.s_sSampleRate * fTime );
		foreach ( OrTimeLineBlock trgBlock in pBlockList ) {
			if ( ( trgBlock.lTimingNotice <= fTargetSample ) && ( fTargetSample <= trgBlock.lTimingBlockTail ) ) {
				return trgBlock;
			}
		}
		return null;
	}
	
	
	// ================================================================

	/// <summary>
	/// 現在時刻を中心にノーツ情報をシリアライズする関数.
	/// </summary>
	void _WriteNotesDataInSerialize( Int32 sNoteId, OrNote pTheNote, BinaryWriter pBw ) {
		// Each record holds the note index, three judge values as Int32, a Boolean and three
		// Singles, 29 bytes in all, and _ReadNotedDataInDeserialize reads it back field by field
		// in this exact order.
		pBw.Write( sNoteId );
		pBw.Write( (Int32)pTheNote.eJudgeKeyOnTmp );
		pBw.Write( (Int32)pTheNote.eJudgeKeyOn );
		pBw.Write( (Int32)pTheNote.eJudgeKeyOff );
		pBw.Write( (Boolean)pTheNote.bStartPosKept_CHAIN );
		Vector3 v = pTheNote.vKeepDir_CHAIN;
		pBw.Write( v.x );
		pBw.Write( v.y );
		pBw.Write( v.z );
	}

	/// <summary>
	/// 途中経過のシリアライズ.
	/// </summary>
	public void Serialize( Boolean bForce = false ) {
		// Any exception is swallowed, so a failed write gives the caller no signal.
		try {
			if ( 0 < lNowSample ) {
				
				// ムービーモードの場合はかならずシリアライズする.
				Boolean bMovieMode = OmniRhythmManager.I.bMovieMode;
				
				// The position turned back into seconds, which is the value Deserialize returns.
				Single fSerializeTime = (Single)lNowSample / (Single)OrDef.s_sSampleRate;
				OrTimeLineBlock pNowBlock = GetNowBlockByTime( fSerializeTime );
				// Exact type match, so a subclass of OrTimeLineBlockPerformance does not count.
				Boolean bBlockIsPerformance = ( null != pNowBlock ) ? pNowBlock.GetType().Equals( typeof ( OrTimeLineBlockPerformance ) ) : false;
				
				// パフォーマンスの場合１秒前の時間で記録する.
				if ( bBlockIsPerformance && !bMovieMode ) {
					// The stored time moves back one second, which matters only when bForce lets
					// the write happen inside such a block.
					fSerializeTime -= 1.0f;
				}
				
				// Inside a performance block nothing is written unless the call is forced or in
				// movie mode; outside one, every call writes.
				if ( bForce || !bBlockIsPerformance || bMovieMode ) {					
					Int32 sSerializeScore = (Int32)sTotalScore;
					
					String pPath = OrDef.GetSerializePath();

					// FileMode.Create replaces any earlier save at the path.
					FileStream pFs = new FileStream( pPath, FileMode.Create );
					BinaryWriter pBw = new BinaryWriter( pFs );
					
					// BinaryWriter.Write(String) adds a length prefix, which ReadString in
					// Deserialize relies on.
					pBw.Write ( ( c_pPLAYDATA_HEADER + c_sPLAYDATA_VERSION.ToString() ) );
					
					pBw.Write ( fSerializeTime );
					pBw.Write ( sSerializeScore );
					
					// The eleven counters that follow must stay in the same order as the reads in
					// Deserialize.
					pBw.Write ( this.sTotalChainBonus );
					pBw.Write ( this.sTotalFeverBonus );
					pBw.Write ( this.sTotalExtraBonus );
					pBw.Write ( this.sMaxChainCount );
					pBw.Write ( this.sNowChainCount );
					pBw.Write ( this.sVoltageGauge );	
					
					pBw.Write ( this.sPerfectCount ); 
					pBw.Write ( this.sGreatCount ); 
					pBw.Write ( this.sGoodCount );  
					pBw.Write ( this.sMissCount );  
					pBw.Write ( this.sLostCount );  
					
					
					// Lists are saved as a count followed by the items, and the card lists nest
					// the same pattern one level deeper.
					pBw.Write ( this.pQteValueList.Count );
					this.pQteValueList.ForEach ( ( Int32 e ) => { pBw.Write ( e ); });
					
					pBw.Write ( this.pSelectedCardIdListOfList.Count );
					this.pSelectedCardIdListOfList.ForEach ( ( List<Int32> e ) => { 
						pBw.Write ( e.Count );
						e.ForEach ( ( Int32 f ) => { pBw.Write ( f ); }); 
					});
					
					if ( (OmniRhythmModel.c_sPLAYDATA_VERSION > 0) ) {
						// The lane count here comes from the manager's index list, while
						// Deserialize loops over pNotes.Count, so the two lengths must agree.
						List<Int32> pNowNoteIndex = OmniRhythmManager.I.pNowNoteIndex;
						for ( Int32 sLane = 0; sLane < pNowNoteIndex.Count; sLane++ ) {
							Int32 sTotalNoteNum = pNotes[sLane].Count;
							
							Int32 sNowIndex = pNowNoteIndex[sLane];
							// Keeps the index inside the lane even after it has run past the last
							// note.
							sNowIndex = Mathf.Clamp( sNowIndex , 0, sTotalNoteNum - 1 );
							// The neighbours clamp at the ends; for example, in a lane of 5 notes
							// an index of 7 becomes 4, with next 4 and previous 3, and an index of
							// 0 has previous 0.
							Int32 sNextIndex = ( ( sNowIndex + 1 ) < sTotalNoteNum ) ? ( sNowIndex + 1 ) : ( sTotalNoteNum - 1 );
							Int32 sPrevIndex = ( ( sNowIndex - 1 ) >= 0 ) ? ( sNowIndex - 1 ) : ( 0 );

							// Written as current, next and previous, the order in which
							// Deserialize reads them.
							_WriteNotesDataInSerialize( sNowIndex , pNotes[sLane][sNowIndex] , pBw );
							_WriteNotesDataInSerialize( sNextIndex, pNotes[sLane][sNextIndex], pBw );
							_WriteNotesDataInSerialize( sPrevIndex, pNotes[sLane][sPrevIndex], pBw );
						}
					}
					
					pBw.Close();
					pFs.Close();
				}
			}
		} catch ( Exception ) {
		}
	}
	
	Int32 _GetVersionFromPlayDataHeader( String pHeaderStr ) {
		// "pd_v:200" splits into "pd_v" and "200" and gives 200; with fewer than two parts the
		// version is 0, and a second part that is not a number makes Int32.Parse throw, which the
		// catch in Deserialize handles.
		String[] pArr = pHeaderStr.Split( new char[]{':'},System.StringSplitOptions.RemoveEmptyEntries );
		if ( 2 <= pArr.Length ) {
			return Int32.Parse( pArr[1] );
		}
		else {
			return 0;
		}
	}
	
	void _ReadNotedDataInDeserialize( ref OrNote pTargetNote, BinaryReader pBr ) {
		// Reads the fields in the order _WriteNotesDataInSerialize wrote them; the caller has
		// already read the index.
		Int32 sTmp = 0;
		sTmp = pBr.ReadInt32();
		pTargetNote.eJudgeKeyOnTmp = (OrDef.eNOTE_JUDGE_TYPE)sTmp;
		sTmp = pBr.ReadInt32();
		pTargetNote.eJudgeKeyOn    = (OrDef.eNOTE_JUDGE_TYPE)sTmp;
		sTmp = pBr.ReadInt32();
		pTargetNote.eJudgeKeyOff   = (OrDef.eNOTE_JUDGE_TYPE)sTmp;
		pTargetNote.bStartPosKept_CHAIN = pBr.ReadBoolean();
		
		Vector3 v;
		v = new Vector3();
		v.x = pBr.ReadSingle();
		v.y = pBr.ReadSingle();
		v.z = pBr.ReadSingle();
		pTargetNote.vKeepDir_CHAIN = v;	
	}

	/// <summary>
	/// デシリアライズし、当時の時間を返す.
	/// 取得出来なかった場合0.
	/// </summary>
	public Single Deserialize() {
		// Any read failure, such as a missing or short file, deletes the save and returns 0;
		// counters assigned before the failure keep their new values.
		try {

			String pPath = OrDef.GetSerializePath();

			FileStream pFs = new FileStream( pPath, FileMode.Open, FileAccess.Read );
			BinaryReader pBr = new BinaryReader( pFs );
			Single fSerializeTime = -1.0f;
			Int32  sSerializeScore = -1;
		
			Int32 sPlayDataVersion = 0;
			String pReadStr = pBr.ReadString();
			// A file without the header is read from the start as version 0, which skips the note
			// records.
			if ( pReadStr.Contains( c_pPLAYDATA_HEADER ) ) {
				sPlayDataVersion = _GetVersionFromPlayDataHeader( pReadStr );
			}
			else {
				// Rewinds past the string just read, so the time and score are read from offset 0.
				pFs.Seek( 0, SeekOrigin.Begin );
			}
		
			fSerializeTime = pBr.ReadSingle();
			// The score is held back until every read has succeeded and only then stored in
			// sTotalScore.
			sSerializeScore = pBr.ReadInt32();
			
			this.sTotalChainBonus = pBr.ReadInt32();
			this.sTotalFeverBonus = pBr.ReadInt32();
			this.sTotalExtraBonus = pBr.ReadInt32();
			this.sMaxChainCount   = pBr.ReadInt32();
			this.sNowChainCount   = pBr.ReadInt32();
			this.sVoltageGauge    = pBr.ReadInt32();	
			
			this.sPerfectCount    = pBr.ReadInt32();
			this.sGreatCount      = pBr.ReadInt32();
			this.sGoodCount       = pBr.ReadInt32();
			this.sMissCount       = pBr.ReadInt32();
			this.sLostCount       = pBr.ReadInt32();
			
			pQteValueList.Clear();
			Int32 sQteValueCount = pBr.ReadInt32();
			for ( Int32 i = 0; i < sQteValueCount; i++ ) {
				Int32 sQteValue = pBr.ReadInt32();
				pQteValueList.Add ( sQteValue );
			}
			
			List<Int32> pSelectedCard = new List<Int32>();
			pSelectedCardIdListOfList.Clear();
			Int32 sSelectedCardCountPerLine = pBr.ReadInt32();
			for ( Int32 m = 0; m < sSelectedCardCountPerLine; m++ ) {
				List<Int32> pSelectedCardId = new List<Int32>(); 
				Int32 sSelectedCardId = pBr.ReadInt32();
				for ( Int32 n = 0; n < sSelectedCardId; n++ ) {
					Int32 sSelectId = pBr.ReadInt32();
					pSelectedCardId.Add ( sSelectId );
					if ( ( m == 0 ) || ( m == 1 ) ) {				
						pSelectedCard.Add ( sSelectId );
					}
				}
				// Empty lines are not added, so after a load the positions in
				// pSelectedCardIdListOfList can differ from the saved ones.
				if ( 0 < pSelectedCardId.Count ) {
					pSelectedCardIdListOfList.Add ( pSelectedCardId );
				}
			}
			
			if ( ( sPlayDataVersion > 0 ) ) {
				// Three records per lane in the order current, next, previous, each preceded by
				// its index, which picks the note to overwrite.
				for ( Int32 m = 0; m < pNotes.Count; m++ ) {
					OrNote pTargetNote = null;
					Int32 sNoteIndexNow= pBr.ReadInt32();
					// The saved index is used as it is; an index outside the lane throws and the
					// save is deleted.
					pTargetNote = pNotes[m][sNoteIndexNow];
					this._ReadNotedDataInDeserialize( ref pTargetNote, pBr );
					pNotes[m][sNoteIndexNow] = pTargetNote;
					
					Int32 sNoteIndexNext= pBr.ReadInt32();
					pTargetNote = pNotes[m][sNoteIndexNext];
					this._ReadNotedDataInDeserialize( ref pTargetNote, pBr );				
					pNotes[m][sNoteIndexNext] = pTargetNote;
					
					Int32 sNoteIndexPrev= pBr.ReadInt32();
					pTargetNote = pNotes[m][sNoteIndexPrev];
					this._ReadNotedDataInDeserialize( ref pTargetNote, pBr );
					pNotes[m][sNoteIndexPrev] = pTargetNote;
				}
			}
			
			pBr.Close();
			pFs.Close();

			sTotalScore = (HpSecureInt)sSerializeScore;
			// Selected cards reach the view only after the file has been read and closed without
			// error.
			OrRhythmView.I.pSelectCard.Reset ( pSelectedCard );
			OrRhythmView.I.pSelectCard.GetPrevSelectedCardIdList();
			
			// May be one second earlier than the saved position if it was written inside a
			// performance block.
			return fSerializeTime;
		} catch ( Exception ) {
			DeletePlayData();
		}
		// Reached only after an exception.
		return 0.0f;
	}
	
	public void DeletePlayData() {
		String pPath = OrDef.GetSerializePath();
		if ( File.Exists( pPath ) ) {
			File.Delete( pPath );
		}
	}

	/// <summary>
	/// 文字列化する.
	/// </summary>
	public override string ToString() {
		// Debug text with one field per line; pNotes must be set, since its Count is read.
		String pRet = Environment.NewLine;
		String pStr = "[OmniRhythmModel]" + pRet;
		pStr += "       sBaseScore " + this.sBaseScore + pRet;
		pStr += "      sTotalScore " + this.sTotalScore + pRet;
		pStr += " sTotalChainBonus " + this.sTotalChainBonus + pRet;
		pStr += " sTotalFeverBonus " + this.sTotalFeverBonus + pRet;
		pStr += " sTotalExtraBonus " + this.sTotalExtraBonus + pRet;
		pStr += "   sMaxChainCount " + this.sMaxChainCount + pRet;
		pStr += "   sNowChainCount " + this.sNowChainCount + pRet;
		pStr += "    sVoltageGauge " + this.sVoltageGauge + pRet;
		pStr += "    sPerfectCount " + this.sPerfectCount + pRet;
		pStr += "      sGreatCount " + this.sGreatCount + pRet;
		pStr += "       sGoodCount " + this.sGoodCount + pRet;
		pStr += "       sMissCount " + this.sMissCount + pRet;
		pStr += "       sLostCount " + this.sLostCount + pRet;
		pStr += "        eRankType " + this.eRankType + pRet;
		pStr += "             fBPM " + this.fBPM + pRet;
		pStr += "     pNotes.Count " + this.pNotes.Count + pRet;
		pStr += " pBlockList.Count " + this.pBlockList.Count + pRet;
		pStr += " sTotalNotesCount " + this.sTotalNotesCount + pRet;
		pStr += "  m_sSampleLength " + this.m_sSampleLength + pRet;
		return pStr;
	}
	

	// マルチレーン対応のグローバル変数やメソッドを記述.

	/// <summary>
	/// マルチレーン専用パラメータの初期化.
	/// </summary>
	public void InitParams4Multi() {
		// A new list with one entry per lane, or an empty one when pNotes is null or empty; each
		// entry starts with NONE judge and note type, no holding note, and zero score and hold
		// sample.
		this.pParams4Multi = new List<OrModelMember_MultiLane>();
		if ( (null != this.pNotes ) && ( 0 < this.pNotes.Count ) ) {
			for ( Int32 i = 0; i < this.pNotes.Count; i++ ) {
				this.pParams4Multi.Add ( new OrModelMember_MultiLane() );
			}
		}
	}

	/// <summary>
	/// 対象レーンのJudgeタイプ設定.
	/// </summary>
	public void SetNowJudge( OrDef.eNOTE_JUDGE_TYPE eJudge, Int32 sLaneId ) {
		// Like every lane accessor below, this indexes pParams4Multi directly, so InitParams4Multi
		// must have run and sLaneId must be below the lane count, or ArgumentOutOfRangeException
		// is thrown.
		this.pParams4Multi[sLaneId].eNowJudge = eJudge;
	}

	/// <summary>
	/// 対象レーンのJudgeタイプ取得.
	/// </summary>
	public OrDef.eNOTE_JUDGE_TYPE GetNowJudge( Int32 sLaneId ) {
		return this.pParams4Multi[sLaneId].eNowJudge;
	}

	/// <summary>
	/// 対象レーンのノーツタイプ設定.
	/// </summary>
	public void SetNowNoteType( OrDef.eNOTE_TYPE eNoteType, Int32 sLaneId ) {
		this.pParams4Multi[sLaneId].eNowNoteType = eNoteType;
	}
	
	/// <summary>
	/// 対象レーンのノーツタイプ取得.
	/// </summary>
	public OrDef.eNOTE_TYPE GetNowNoteType( Int32 sLaneId ) {
		return this.pParams4Multi[sLaneId].eNowNoteType;
	}

	/// <summary>
	/// 対象レーンのロングノーツを抜けたフラグセット.
	/// </summary>
	public void SetFlagExitLongNote( Boolean bFlag, Int32 sLaneId ) {
		this.pParams4Multi[sLaneId].bExitLongNote = bFlag;
	}

	/// <summary>
	/// 対象レーンのノーツ（ロング）セット.
	/// </summary>
	public void SetNowHoldingNote ( OrNote pHoldingNote, Int32 sLaneId ) {
		this.pParams4Multi[sLaneId].pNowHoldingNote = pHoldingNote;
	}
	
	/// <summary>
	/// 対象レーンのノーツ（ロング）ゲット.
	/// </summary>
	public OrNote GetNowHoldingNote( Int32 sLaneId ) {
		return this.pParams4Multi[sLaneId].pNowHoldingNote;
	}

	/// <summary>
	/// 全レーンのノーツスコアをリセット.
	/// </summary>
	public void ResetNowNoteScore() {
		// Clears only the per-lane note score; judges, note types and holding notes stay.
		for ( Int32 i = 0; i < this.pParams4Multi.Count; i++ ) {
			this.pParams4Multi[i].sNowNoteScore = 0;
		}
	}

	/// <summary>
	/// 対象レーンのノーツスコアセット.
	/// </summary>
	public void SetNowNoteScore( Int32 sScore, Int32 sLaneId ) {
		this.pParams4Multi[sLaneId].sNowNoteScore = sScore;
	}
	
	/// <summary>
	/// 対象レーンのノーツスコアゲット.
	/// </summary>
	public Int32 GetNowNoteScore( Int32 sLaneId ) {
		return this.pParams4Multi[sLaneId].sNowNoteScore;
	}

	/// <summary>
	/// 対象レーンのホールドのサンプルセット.
	/// </summary>
	public void SetPrevHoldSample( Int64 lSample, Int32 sLaneId ) {
		this.pParams4Multi[sLaneId].lPrevHoldSample = lSample;
	}
	
	/// <summary>
	/// 対象レーンのホールドのサンプルゲット.
	/// </summary>
	public Int64 GetPrevHoldSample( Int32 sLaneId ) {
		return this.pParams4Multi[sLaneId].lPrevHoldSample;
	}
}
