/*
 * Describes a same-timing link from one lane and tick to another, with every position at -1 and
 * the timing at MAX until assigned.
 */
using System;

/// <summary>
/// 前後左右の同時タイプを扱うためのクラス.
/// </summary>
public class OrSameNoteData {
	public OrDef.eSAME_NOTE_TIMING	eSameTiming	  = OrDef.eSAME_NOTE_TIMING.MAX;
	public Int32					sFromLaneNumber = -1;
	public Int32					sFromTickNumber = -1;
	public Int32					sToLaneNumber	  = -1;
	public Int32					sToTickNumber	  = -1;
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public OrSameNoteData() {
	}
}
