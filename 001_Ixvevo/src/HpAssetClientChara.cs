/*
 * Client subclass whose _Init and _Destroy hooks are empty, leaving bundle loading and unloading
 * wholly to the base class.
 */
using UnityEngine;

public class HpAssetClientChara : HpAssetClient
{
	//--------------------------------------------------------------------------
	public HpAssetClientChara()		: base()
	{
	}

	//--------------------------------------------------------------------------
	protected override void _Init()
	{
	}

	protected override void _Destroy()
	{
	}
}
