/*
 * Input state for one lane, created once per lane by the model's InitParams4Multi and read and
 * written through its lane accessors.
 */
using System;

/// <summary>
/// マルチレーンのパラメータをまとめたクラス.
/// </summary>
public class OrModelMember_MultiLane {
	public OrDef.eNOTE_TYPE          eNowNoteType    = OrDef.eNOTE_TYPE.NONE;
	public OrDef.eNOTE_JUDGE_TYPE    eNowJudge       = OrDef.eNOTE_JUDGE_TYPE.NONE;
	public OrDef.eNOTE_JUDGE_TYPE    eNowQteJudge    = OrDef.eNOTE_JUDGE_TYPE.NONE;	// QTE向けのレーンごとのJudge.eNowJudgeは「ロングのおわり」向けに利用されるため.
	public bool                      bExitLongNote   = false;
	public OrNote                    pNowHoldingNote = null;
	public Int32                     sNowNoteScore   = 0;
	public Int64                     lPrevHoldSample = 0;

/**
 * コンストラクタ.
 */
	public OrModelMember_MultiLane() {
	}
	
/**
 * ノーツのジャッジをリセットする.
 */	
	public void ResetNoteJudge() {
		// Clears the judge, the note type, the exit flag and the holding note, but leaves
		// eNowQteJudge, sNowNoteScore and lPrevHoldSample as they are.
		eNowJudge       = OrDef.eNOTE_JUDGE_TYPE.NONE;
		eNowNoteType    = OrDef.eNOTE_TYPE.NONE;
		bExitLongNote   = false;
		pNowHoldingNote = null;
	}
}
