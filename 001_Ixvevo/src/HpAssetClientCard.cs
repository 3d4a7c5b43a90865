/*
 * Client subclass with empty load and unload hooks, so the base class alone loads, holds and
 * unloads the bundle.
 */
using UnityEngine;

public class HpAssetClientCard : HpAssetClient
{
	//--------------------------------------------------------------------------
	public HpAssetClientCard()		: base()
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
