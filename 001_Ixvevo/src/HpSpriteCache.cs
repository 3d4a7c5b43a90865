/*
 * Per-name handle that fetches one sprite through the sprite manager, keeps it in memory and can
 * release it again. GetAsync answers from the held sprite when present; otherwise it sends a
 * single-name request and stores the first returned sprite. Unload destroys both sprite and
 * texture, so the next GetAsync requests again.
 */
#region Namespace		======================================
using System.Linq;
using System.Collections.Generic;
using Constants = UnityEngine.SpriteMeshType;
using U3D = UnityEngine;
#endregion					======================================

/// シングルトンのマネージャに触る時にだけ使用するクラス。
public class HpSpriteCache
{
	private U3D.Sprite							mbrCachedSprite;
	private string								mbrSpriteName;
	private bool								mbrEnableVersionControl;

	public HpSpriteCache(string name, bool enableVersionControl=false)
	{
		this.mbrSpriteName			= name;
		this.mbrEnableVersionControl= enableVersionControl;
	}

	/// テクスチャを取得する。メモリ上にあればそこから取得し、なければマネージャへリクエストする。
	public void GetAsync(System.Action<U3D.Sprite> cbLoadCompleted)
	{
		if(this.mbrCachedSprite != null)
		{
			// Cached results still go through HpWait.WaitFrame instead of a direct call.
			HpWait.WaitFrame(0, ()=> {cbLoadCompleted(this.mbrCachedSprite);});
		}
		else
		{
			HpSpriteManager.RequestSprites(
				new List<string>{this.mbrSpriteName},
				(sprites)=>{
					this.mbrCachedSprite		= sprites.First();
					cbLoadCompleted(this.mbrCachedSprite);
				},
				HpSpriteManager.GetCurrentScreenName(),
				string.Empty,
				this.mbrEnableVersionControl
			);
		}
	}

	/// メモリからテクスチャを削除する
	public void Unload()
	{
		if(this.mbrCachedSprite != null)
		{
			// The texture reference is taken before the sprite is destroyed so that both can be
			// freed.
			U3D.Texture2D tex = this.mbrCachedSprite.texture;
			U3D.Object.Destroy(this.mbrCachedSprite);
			U3D.Object.Destroy(tex);
			this.mbrCachedSprite = null;
		}
	}
}
