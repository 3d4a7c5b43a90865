/*
 * Holds a chain flag plus the lane and tick of the previous and next note, with the flag FALSE and
 * every position -1 until assigned.
 */
using System;

/// <summary>
/// フリックチェインのパラメータデータクラス.
/// </summary>
public class OrFlickChainData {
	public OrDef.eFLICKCHAINFLAG	eChainFlag			= OrDef.eFLICKCHAINFLAG.FALSE;
	public Int32					sPreviousLaneNumber	= -1;
	public Int32					sPreviousTickNumber	= -1;
	public Int32					sNextLaneNumber		= -1;
	public Int32					sNextTickNumber		= -1;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public OrFlickChainData() {
	}
}
