/*
 * Client that, after its bundle loads, passes the first Texture2D in it to
 * HpDef.LoadSpriteFromTexture and keeps the result in texIllust. The base Unload calls _Destroy,
 * which destroys that sprite, before it unloads the bundle.
 */
using UnityEngine;

public class HpAssetClientIllust : HpAssetClient
{
	public Sprite texIllust = null;

	//--------------------------------------------------------------------------
	public HpAssetClientIllust()		: base()
	{
	}

	//--------------------------------------------------------------------------
	protected override void _Init()
	{
		if (mbrTheAssetBundle == null)
		{
			return;
		}

		Texture2D[] objs = mbrTheAssetBundle.LoadAllAssets<Texture2D>();

		// A bundle with no textures leaves texIllust null.
		if (objs.Length > 0)
		{
            texIllust = HpDef.LoadSpriteFromTexture(objs[0]);
		}
	}

	protected override void _Destroy()
	{
		UnityEngine.Object.Destroy(texIllust);
		texIllust = null;
	}
}
