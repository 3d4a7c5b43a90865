/*
 * Holds an immutable pair of a dialog path type and a message code; the constructor is private, so
 * values are built only through Make.
 */
using UnityEngine;

//------------------------------------------------------------
//! \brief cancelするときに必要な情報をまとめたもの
//------------------------------------------------------------
public struct HpWorkPartCancelPack
{
	public readonly HpDef.eDIALOGPATHTYPE  eDialog;
	public readonly string pMessageCode;

	private HpWorkPartCancelPack(HpDef.eDIALOGPATHTYPE eDialog, string pMessageCode)
	{
		this.eDialog = eDialog;
		this.pMessageCode = pMessageCode;
	}

	public static HpWorkPartCancelPack Make(HpDef.eDIALOGPATHTYPE eDialog, string pMessageCode)
	{
		return new HpWorkPartCancelPack(eDialog, pMessageCode);
	}
}
