/*
 * OrNote is one scheduled note: its key-on and key-off sample times, type, judge results, spawned
 * display objects, and links to neighbouring same-time, chain and slide notes. OrNoteSorted pairs
 * a note with its lane and a tail flag. Reset clears play state for a restart, while the type
 * queries group eType values into long, short, flick and tap-count sets and eFlickChain values
 * into slide sets. The model counts notes through GetChainCount and saves the judge and chain-keep
 * fields.
 */
using UnityEngine;
using System;

/// <summary>
/// レーンとノーツの組を保持するクラス.
/// </summary>
public class OrNoteSorted {
	public Int32	sLaneId;
	public OrNote	pTheNote;
	public Boolean	bIsTail;
}

/// <summary>
/// ノーツ情報を記録したデータクラス.
/// </summary>
public class OrNote {


// ================================================================
// Public変数.

	public Int64	lKeyOn;				///< Keyon  の時間[sample base].
	/// <summary>
	/// The model compares this with the reset time: notes whose lKeyOff is later are reset, and the
	/// others count as finished.
	/// </summary>
	public Int64	lKeyOff;			///< Keyoff の時間[sample base].
	public Int32	sGenerateIndex;		///< map.pelから読み出してindexとして保持.
	public Int32	sScoreKeyOn		= 0;	///< スコア加算時のスコア.
	public Int32	sScoreKeyOff	= 0;	///< スコア加算時のスコア.
	
	public GameObject               pGo				= null;	///< SpawnしたGameObject.
	public GameObject				pGoKeyOn		= null;	///< rhymback.bntのprefabから生成されるKeyonカラーのGameObject.
	public GameObject				pGoKeyOff		= null;	///< Keyoffカラーのノーツ.
	public OrVisualizedLongNote		pLongNote		= null;	///< ロングの場合、可視化用のメッシュを持ったビジュアルオブジェクトのPrefab.
	public OrVisualizedLongNoteOutline    pLongNoteOutline= null;	///< ロングの場合、可視化用のメッシュを持ったビジュアルオブジェクトのPrefab.
	public OrDef.eNOTE_TYPE			eType;
	public OrDef.eNOTE_JUDGE_TYPE	eJudgeKeyOn		= OrDef.eNOTE_JUDGE_TYPE.NONE;	///< 当該ノーツのKeyonジャッジ.
	public OrDef.eNOTE_JUDGE_TYPE	eJudgeKeyOff	= OrDef.eNOTE_JUDGE_TYPE.NONE;	///< 当該ノーツのKeyoffジャッジ.
	public Int64					lValidHoldCount	= 0;
	
	/* フラグ群 */
	public Boolean	bSpawnKeyOn			= false;	//!< Keyonの生成があったかどうか.
	public Boolean	bSpawnKeyOff		= false;	//!< Keyoffの生成があったかどうか.
	public Boolean	bKeyOnFadeoutTrgd	= false;	//!< keyoffでのジャッジをしていないか.
	public Boolean	bKeyOffFadeoutTrgd	= false;	//!< keyonでのジャッジをしていないか.
	
	public Int32    sFirstFingerId		= -1;		//!< 操作を受けた場合のFingerId.
	public Int32    sLaneId				= -1;		//!< 操作を受けたレーンのId.
	
	public OrDef.eFirstFlick		eFirstFlick		= OrDef.eFirstFlick.LEFT; ///< 派生元のノードからどちらにフリックしなければならないかを記録し、フリック開始位置に利用する.


	
	public OrDef.eFLICKCHAINFLAG	eFlickChain	= OrDef.eFLICKCHAINFLAG.FALSE;		///< フリックチェイン（有無、次の方向）を記録.
	public GameObject				pGoLine_SAME_On		= null;		///< 左右の繋がりを可視化用のクラス・ビジュアルオブジェクトのPrefabを保持.
	public GameObject				pGoLine_SAME_Off	= null;		///< 上記参照.
	public GameObject				pGoLine_CHAIN		= null;		///< フリック連結線のPrefabを保持.
	public GameObject               pGoMarker_SLIDE     = null;     ///< スライドの目印を保持.
	/// <summary>
	/// Four slots, all null until filled.
	/// </summary>
	public OrNote[] pNextNote_SAME = new OrNote[ 4 ];	///< 左右の表現で利用する次のノーツ.
	public OrNote pNextNote_CHAIN = null;															///< フリック連結方向表現で利用する次のノーツ.
	public OrNote pNextNote_SLIDE = null;                                                           ///< スライドの次のノーツ.
	public Int64  lJudgeKeyOnSample = 0;															///< ノーツに対してKeyonした場合のサンプル値を保持.
	/// <summary>
	/// The model saves and restores this with eJudgeKeyOn, eJudgeKeyOff, bStartPosKept_CHAIN and
	/// vKeepDir_CHAIN as one record.
	/// </summary>
	public OrDef.eNOTE_JUDGE_TYPE eJudgeKeyOnTmp = OrDef.eNOTE_JUDGE_TYPE.NONE;						///< Keyonの暫定ジャッジ.
	public Boolean bStartPosKept_CHAIN = false;														///< チェインの距離が継続したか.
	public Vector3 vKeepDir_CHAIN = new Vector3();													///< フリックの方向の保存.

    public Boolean bSlideFail = false;                                                              ///< スライド中に指が離された場合trueになる
    public Boolean bStopSlideSE = false;
    public Boolean bPlayedSlideSE = false;                                                              ///< スライドSEが再生されたかどうか

// ================================================================
// Public関数.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public OrNote( Int64 lKeyOn_, Int64 lKeyOff_, Int32 sGenerate_, Int32 sType_ ) {
		// sType_ is cast to eNOTE_TYPE with no range check, so any integer is accepted.
		lKeyOn = lKeyOn_;
		lKeyOff = lKeyOff_;
		sGenerateIndex = sGenerate_;
		eType = (OrDef.eNOTE_TYPE)sType_;
	}
	
	/// <summary>
	/// 演奏の再スタート（シリアライズしたデータから復帰させる際など）に用いるリセット処理.
	/// 再スタートしない場合、一度もヒットしていない場合にのみリセットが行われる.
	/// </summary>
	public void Reset( Boolean bResetJudge ) {
		// Scores are cleared on every reset, judges and display references only when bResetJudge
		// is true; the neighbour links, eFlickChain, sLaneId, the chain-keep fields and the slide
		// flags are never touched here.
		sScoreKeyOff = 0;
		sScoreKeyOn  = 0;
		if ( true == bResetJudge ) {
			eJudgeKeyOnTmp  = OrDef.eNOTE_JUDGE_TYPE.NONE;
			eJudgeKeyOff  = OrDef.eNOTE_JUDGE_TYPE.NONE;
			eJudgeKeyOn   = OrDef.eNOTE_JUDGE_TYPE.NONE;
			
			/* Prefabや表示オブジェクトをリセット */
			pGo					= null;
			pGoKeyOn			= null;
			pGoKeyOff			= null;
			pLongNote			= null;
			pLongNoteOutline	= null;
			
			pGoLine_SAME_On = null;
			pGoLine_SAME_Off = null;
			pGoLine_CHAIN = null;
            pGoMarker_SLIDE = null;
		}
		
		this.lValidHoldCount = 0;
		
		/* Spawn系フラグをリセット */
		bSpawnKeyOn		= false;
		bSpawnKeyOff	= false;
		
		bKeyOnFadeoutTrgd	= false;
		bKeyOffFadeoutTrgd	= false;
		
		sFirstFingerId	= -1;
		
		eFirstFlick		= OrDef.eFirstFlick.LEFT;
		
		lJudgeKeyOnSample = 0;
	}
	
	public OrDef.eNOTE_TYPE GetVisualKeyOnNoteType() {
		// LONG_DOUBLE and LONG_TRIPLE both map to LONG_DOUBLE, and every other type, long or not,
		// maps to LONG_NORMAL.
		OrDef.eNOTE_TYPE eRet = OrDef.eNOTE_TYPE.LONG_NORMAL;
		switch ( eType ) {
		case OrDef.eNOTE_TYPE.LONG_DOUBLE:
			eRet = OrDef.eNOTE_TYPE.LONG_DOUBLE;
			break;
		case OrDef.eNOTE_TYPE.LONG_TRIPLE:
			eRet = OrDef.eNOTE_TYPE.LONG_DOUBLE;
			break;
		default:
			eRet = OrDef.eNOTE_TYPE.LONG_NORMAL;
			break;
		}
		return eRet;
	}
	
	/// <summary>
	/// チェイン数を取得.
	/// （ロングはエントリー時とリリース時に別ジャッジになるのでそれを考慮したもの）.
	/// </summary>
	public Int32 GetChainCount() {
		// Long notes count twice toward the model's sTotalNotesCount; for example, 3 long and 4
		// other notes give 10.
		if( this.IsLongNote() ) {
			return 2;
		}
		else {
			return 1;
		}
	}
	
	/// <summary>
	/// 必要なステップ数を返却.
	/// </summary>
	public Int32 GetNeedTapCount() {
		// Both FLICK_UP_DOUBLE and FLICK_LEFT_RIGHT need two touches, while LONG_TRIPLE needs
		// three like TRIPLE.
		Int32 sRet = 1;
		// Any type not listed, long flick types included, needs one.
		switch ( eType ) {
		case OrDef.eNOTE_TYPE.FLICK_UP_DOUBLE:
		case OrDef.eNOTE_TYPE.FLICK_LEFT_RIGHT:
		case OrDef.eNOTE_TYPE.DOUBLE:
		case OrDef.eNOTE_TYPE.LONG_DOUBLE:
			sRet = 2;
			break;
		case OrDef.eNOTE_TYPE.TRIPLE:
		case OrDef.eNOTE_TYPE.LONG_TRIPLE:
			sRet = 3;
			break;
		default:
			sRet = 1;
			break;
		}
		return sRet;
	}

	/// <summary>
	/// 非フリックの単発ノートか.
	/// </summary>
	public Boolean IsNonFlickShortNote() {
		Boolean bRet = false;
		// Only NORMAL, DOUBLE and TRIPLE count; flick and long types do not.
		switch( this.eType ) {
		case OrDef.eNOTE_TYPE.DOUBLE:
		case OrDef.eNOTE_TYPE.TRIPLE:
		case OrDef.eNOTE_TYPE.NORMAL:
			bRet = true;
			break;
		}
		return bRet;
	}

	/// <summary>
	/// 左右フリックの単発ノートか.
	/// </summary>
	public Boolean IsLeftRightFlickShortNote() {
		switch( this.eType ) {
		case OrDef.eNOTE_TYPE.FLICK_LEFT_RIGHT:
			return true;
		}
		return false;
	}

	/// <summary>
	/// 上ダブルフリックの単発ノートか.
	/// </summary>
	public Boolean IsDoubleUplickShortNote() {
		switch( this.eType ) {
		case OrDef.eNOTE_TYPE.FLICK_UP_DOUBLE:
			return true;
		}
		return false;
	}

	/// <summary>
	/// ロングノートか.
	/// </summary>
	public Boolean IsLongNote() {
		// Nine long types, including LONG_DOUBLE and LONG_TRIPLE; GetChainCount depends on this
		// list.
		switch ( eType ) {
		case OrDef.eNOTE_TYPE.LONG_NORMAL:
		case OrDef.eNOTE_TYPE.LONG_FLICK_UP:
		case OrDef.eNOTE_TYPE.LONG_FLICK_DOWN:
		case OrDef.eNOTE_TYPE.LONG_FLICK_LEFT:
		case OrDef.eNOTE_TYPE.LONG_FLICK_RIGHT:
		case OrDef.eNOTE_TYPE.LONG_FLICK_UP_DOUBLE:
		case OrDef.eNOTE_TYPE.LONG_FLICK_LEFT_RIGHT:
			
		case OrDef.eNOTE_TYPE.LONG_DOUBLE:
		case OrDef.eNOTE_TYPE.LONG_TRIPLE:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Chainフラグが設定したか。
	/// </summary>
	public Boolean IsFlickChainFalse() {
		// True only when eFlickChain is FALSE, that is, when no chain is set.
		Boolean bRet = false;
		if ( eFlickChain == OrDef.eFLICKCHAINFLAG.FALSE ) {
			bRet = true;
		}
		return bRet;
	}

	/// <summary>
	/// 対象ノーツがスライド用ノーツかどうか.
	/// </summary>
	public Boolean IsSlideNote( Boolean bIncludeTail = true) {
		Boolean bFoundFlickChain = false;
		// Head and next flags mark the slide members before the end, and the tail flags count as
		// well only when bIncludeTail is true.
		if ( ( eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_HEAD ) ||
		     ( eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_LEFT ) ||
		     ( eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_RIGHT ) ||
             ( eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_LEFT_RIGHT ) ||
             ( eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_RIGHT_LEFT ) ) {
			bFoundFlickChain = true;
		}
        Boolean bSlideTail = IsSlideTail();

        if( bIncludeTail ) {
		    return ( bFoundFlickChain || bSlideTail );
        } else {
            return bFoundFlickChain;
        }
	}

    /// <summary>
    /// 対象ノーツがスライドシリーズの最後かどうか。
    /// </summary>
    public Boolean IsSlideTail() {
        // SLIDE_TAIL and its two flick variants end a slide.
        if( ( eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL ) ||
            ( eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK ) ||
            ( eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK_REV )
            ) {
            return true;
        }

        return false;
    }

	// ================================================================
	// デバッグ情報ここから.
	
	/// <summary>
	/// 文字列化する.
	/// </summary>
	public override string ToString() {
		// Debug text with the key-on, key-off, generate index and type.
		String pStr = String.Empty;
		pStr += "[OrNote]" + "\n";
		pStr += "   keyon " + lKeyOn + "\n";
		pStr += "  keyoff " + lKeyOff + "\n";
		pStr += "    gene " + this.sGenerateIndex + "\n";
		pStr += "    type " + this.eType + "\n";
		return pStr;
	}
}
