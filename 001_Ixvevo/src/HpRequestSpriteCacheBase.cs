/*
 * Shared base for batched sprite requests: it owns one result slot per URL, counts filled slots
 * and turns raw image bytes into sprites. A subclass's StartProcess is launched on the first
 * Update and reports each sprite via SetSprite with its index. The state switches to DONE once
 * every slot is filled, and OnLoadingFinish passes the slots in URL order to the success callback.
 */
#region Namespace		======================================
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using U3D = UnityEngine;
#endregion					======================================

[Serializable]
public
abstract class
HpRequestSpriteCacheBase
{
	#region	enum			:::::::::::::::::::::::::::::::::::::
	private enum eSTATE : int
	{
		IDLE = 0,
		WAIT,
		DONE,
	}
	#endregion				:::::::::::::::::::::::::::::::::::::
	#region	const			:::::::::::::::::::::::::::::::::::::
	public const	int		c_TMP_TEXTURE_SIZE		=	2;
	public const	int		c_ERROR_TEXTURE_SIZE	=	8;
	#endregion				:::::::::::::::::::::::::::::::::::::

	private static U3D.Vector2	s_pivot					= new U3D.Vector2(0.5f, 0.5f);	// 全テクスチャ共通
	private static int			s_mbrUniqueId			= 0;

	private eSTATE				mbrState				= eSTATE.IDLE;
	/// <summary>
	/// Each instance takes the next number from a static counter, so ids start at 1 and rise with
	/// each construction.
	/// </summary>
	private int					mbrId					= ++HpRequestSpriteCacheBase.s_mbrUniqueId;
	protected string			mbrDirectoryName;
	protected List<string>		mbrUrls;
	private int					mbrLoadedSpriteNum		= 0;
	private U3D.Sprite[]		mbrLoadedSprites;
	private Action<List<U3D.Sprite>>	mbrCbSuccess;
	private U3D.SpriteMeshType	mbrSpriteMeshType;
	private U3D.TextureWrapMode	mbrTextureWrapMode		= U3D.TextureWrapMode.Clamp;

	public HpRequestSpriteCacheBase(string currentScreen, string directoryName, List<string> urlList, Action<List<U3D.Sprite>> cbSuccess, U3D.SpriteMeshType spriteMeshType = U3D.SpriteMeshType.FullRect, U3D.TextureWrapMode textureWrapMode = U3D.TextureWrapMode.Clamp)
	{
		this.mbrDirectoryName	= directoryName;
		this.mbrUrls			= urlList;
		this.mbrLoadedSprites	= new U3D.Sprite[this.mbrUrls.Count];
		this.mbrCbSuccess		= cbSuccess;
		this.mbrSpriteMeshType	= spriteMeshType;
		this.mbrTextureWrapMode	= textureWrapMode;
	}

	public void Update()
	{
		switch(this.mbrState)
		{
		case eSTATE.IDLE:
			StartProcess();
			this.mbrState			= eSTATE.WAIT;
			break;
		}
	}

	public void OnLoadingFinish()
	{
		this.mbrCbSuccess(this.mbrLoadedSprites.ToList());
	}

	public float GetProgress()
	{
		// Loaded fraction; for example, 3 of 4 sprites gives 0.75.
		return (float)this.mbrLoadedSpriteNum / (float)this.mbrUrls.Count;
	}

	public int GetId()
	{
		return this.mbrId;
	}

	public bool IsDone()
	{
		return this.mbrState == eSTATE.DONE;
	}

	protected abstract void StartProcess();

	protected void SetSprite(int index, U3D.Sprite sprite)
	{
		// Only the first sprite for a slot counts, so a repeated report for one index can't push
		// the counter past the URL count.
		if(this.mbrLoadedSprites[index] == null)
		{
			this.mbrLoadedSprites[index] = sprite;
			++this.mbrLoadedSpriteNum;
			if(this.mbrLoadedSpriteNum == this.mbrUrls.Count)
			{
				this.mbrState = eSTATE.DONE;
			}
		}
	}

	protected U3D.Sprite CreateSprite(byte[] bytes)
	{
		// A 2x2 placeholder that LoadImage resizes to the decoded image's dimensions.
		U3D.Texture2D tex		= new U3D.Texture2D(c_TMP_TEXTURE_SIZE, c_TMP_TEXTURE_SIZE, U3D.TextureFormat.ARGB32, false);
						tex.wrapMode = this.mbrTextureWrapMode;
		bool result				= tex.LoadImage(bytes, true);
		// An 8x8 result is treated as a failed decode: the texture is destroyed and replaced with
		// a copy of the manager's fallback texture.
		if(tex.width == c_ERROR_TEXTURE_SIZE && tex.height == c_ERROR_TEXTURE_SIZE)
		{
			U3D.Object.Destroy(tex);
			tex = U3D.Object.Instantiate(HpSpriteManager.I.textureForBogus);
		}
		// Covers the whole texture with a centered pivot at 100 pixels per unit.
		return U3D.Sprite.Create(tex, new U3D.Rect(0, 0, tex.width, tex.height), HpRequestSpriteCacheBase.s_pivot, 100, 0, this.mbrSpriteMeshType);
	}
}
