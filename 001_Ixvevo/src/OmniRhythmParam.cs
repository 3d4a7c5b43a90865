/*
 * Plain serializable containers for what a play needs, with defaults and no logic.
 * OmniRhythmSkillParam describes one skill effect, OmniRhythmCardParam holds the display and skill
 * data of one card, and OmniRhythmParam gathers judge values, voltage changes, section times, rank
 * thresholds, feature switches and assets for a whole play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 演奏ロジックに必要なパラメータ.
/// OmniRhythmManager#CreateCardParamList にて設定.
/// </summary>
[Serializable]
public class OmniRhythmSkillParam {
	/// <summary>
	/// スキル種別.
	/// </summary>
	public enum eSKILL_TYPE {
		SKILL_ADD_SCORE,	///< スコア加-算
		SKILL_ADD_VOLTAGE,	///< ボルテージ加算スキル
	};
	
	/// <summary>
	/// Tells which kind of effect this entry is, and the two values below hold its amounts.
	/// </summary>
	public OmniRhythmSkillParam.eSKILL_TYPE	eSkillType;
	public HpSecureInt				sAddValue = (HpSecureInt)0;
	public HpSecureInt				sAddValueKizuna = (HpSecureInt)0;
}


/// <summary>
/// カードパラメータ.
/// アプリ側で利用していたcard_myクラスから演奏に必要な情報を抽出したもの.
/// </summary>
[Serializable]
public class OmniRhythmCardParam {
	public Int32	sCardId;						///< card.datでのindex.
	public Int32	sCharacterId;					///< キャラ種別.
	public Int32	sCardRarity;					///< レアリティ.
	public Int32	sCardElement;					///< 属性.
	public Int32	sAssetInBytesIndex;				///< バイナリに同梱されているのリソースのindex.
	/// <summary>
	/// The text fields start as string.Empty rather than null.
	/// </summary>
	public String	pCardSkillName = string.Empty;	///< スキル名.
	public String	pCardSkillDesc = string.Empty;	///< 解説文.
	public String	pCardSpSkillName = string.Empty;///< SP演出名.
	public String	pCardSpSkillDesc = string.Empty;///< SP演出解説文.
	public String	pCardName = string.Empty;		///< カード名.
	public String	pCharaName = string.Empty;		///< キャラ名.
	public Single	fMotivation;					///< やる気.
	public Int32	sRarityImageIndex;				///< レアリティ表示用のアトラスID.
	public Int32	sFrameImageIndex;				///< レアリティ表示用のアトラスID.
	/// <summary>
	/// These three indexes start at -1, outside any valid list index, until they are assigned.
	/// </summary>
	public Int32	sSoloPerformanceIndex = -1;
	public Int32	sSpecialPerformanceIndex = -1;
	public Int32	sKizunaIndex = -1;
	public Sprite	pCardSpriteLarge;				///< 大画像.
	public Sprite	pCardSpriteSmall;				///< 小画像.
	public String	pPerformVoiceCueName;			///< 演出用ボイスのキュー名.
	public bool		bHasSpPfm;
	/// <summary>
	/// Two separate lists, one for normal skills and one for SP skills, matching the pCardSkill and
	/// pCardSpSkill text fields.
	/// </summary>
	public List<OmniRhythmSkillParam> pSkillParamList;
	public List<OmniRhythmSkillParam> pSpSkillParamList;
	public List<Single> pOutroWaitTimeList;			///< アウトロの待ち時間.
}

/// <summary>
/// 演奏に必要なパラメータ
/// </summary>
[Serializable]
public class OmniRhythmParam {
	//アラームチェック
	public Single	fAlarmCheckIntervalTime		= 5.0f;
	public Single	fAlarmCheckThresholdTime	= 1.0f;
	
	/// <summary>
	/// The defaults fall from 160 through 120 and 70 to 20 in the order Miss, Good, Great, Perfect,
	/// and sJudgeMulTap stands apart at 100.
	/// </summary>
	public HpSecureInt	sJudgeMiss 		= (HpSecureInt)160;
	public HpSecureInt	sJudgeGood 		= (HpSecureInt)120;
	public HpSecureInt	sJudgeGreat		= (HpSecureInt)70;
	public HpSecureInt	sJudgePerfect	= (HpSecureInt)20;
	public HpSecureInt	sJudgeMulTap	= (HpSecureInt)100;
	public OrDef.eDIFFICULTY	eDifficulty;
	[HideInInspector]
	public OrDef.eRHYTHM_MODE	eRhythmMode;
	[HideInInspector]
	public TextAsset		pAcbData		= null;
	[HideInInspector]
	public TextAsset		pAwbData		= null;
	[HideInInspector]
	public TextAsset		pBntData		= null;
	[HideInInspector]
	public OlLyrics			pLyrics			= null;
	public Int32			sLatency		= 0;
	public Boolean			bMovieMode		= false;
	public Boolean			bLive2D			= false;
	public Boolean			bAutoPlay		= false;
	public Boolean			bPracticeLive	= false;
	public Boolean			bShowLyrics		= false;
	public Boolean			bTrimCheck		= false;
	[HideInInspector]
	public Int32			sMusicId		= 0;
	[HideInInspector]
	public Single			fGroove1StartSec      = Single.MaxValue;
	[HideInInspector]
	public Single			fGroove2StartSec      = Single.MaxValue;
	[HideInInspector]
	public Single			fGroove3StartSec      = Single.MaxValue;
	[HideInInspector]
	public Single			fGroove3EndSec        = Single.MaxValue;
	[HideInInspector]
	public Single			fPerform1StartSec     = Single.MaxValue;
	[HideInInspector]
	public Single			fPerform2StartSec     = Single.MaxValue;
	public HpSecureInt		sBaseScore     = (HpSecureInt)100;
	/// <summary>
	/// Voltage change per judge: negative for Miss and Lost, positive for Great and Perfect and
	/// zero for Good by default, with separate AboveFever variants for Good, Miss and Lost.
	/// </summary>
	public Int32			sVoltageAddGood		= 0;
	public Int32			sVoltageAddGoodAboveFever = 0;
	public Int32			sVoltageAddLost			= -3;
	public Int32			sVoltageAddMiss			= -2;
	public Int32			sVoltageAddGreat			= 1;
	public Int32			sVoltageAddPerfect			= 2;
	public Int32			sVoltageAddLostAboveFever	= -3;
	public Int32			sVoltageAddMissAboveFever	= -2;
	public Int32			sVoltageValueExitFever		= 90;	
	public String			pSongTitle;
	public HpSecureInt		sInitialScore	= (HpSecureInt)0;
	public HpSecureInt		sInitialVoltage = (HpSecureInt)0;
	public Single			fFlickThreshold	= 0.1f;
	public Single			fTraceLineLength= 3.0f;
	public OrDef.eNOTE_VISUAL_TYPE	eNoteVisualType;
	public List<OmniRhythmCardParam>	pCardParamList;
	
	/// <summary>
	/// Thresholds rise from C at 2000 to S at 12000.
	/// </summary>
	public Int32			sRankThreshold_C	= 2000;
	public Int32			sRankThreshold_B	= 5000;
	public Int32			sRankThreshold_A	= 9000;
	public Int32			sRankThreshold_S	= 12000;
	
	public Boolean			bRhythmUiEffect		= true;
	public Boolean			bRhythmSe			= true;
	public Boolean			bRhythmVoice		= true;

	public Action cbOnExit = null;
	public Boolean bOmit3D = false;

	public Int32			sLiveType;
	
	//4種類ダブルボルテージ関連
	public GameObject pIntroObj					= null;
	/// <summary>
	/// Intro start and end both default to 0, an empty span until set.
	/// </summary>
	public Single fIntroStartTime					= 0.0f;
	public Single fIntroEndTime					= 0.0f;
}
