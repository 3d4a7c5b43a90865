/*
 * Fills one gallery item with the pair at its scroll index: two standing portraits, a lock
 * overlay, a message image at max level, and the shared background. Start reads the pair through
 * HpScreenKizunaPictureBook.I, so the screen's list must be built before items start. Portraits
 * and the message load asynchronously and their images stay hidden until the sprite arrives;
 * OnDestroy unloads the message sprite cache.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenKizunaPictureBookImageMaker : MonoBehaviour
{
	// Variables
	private const int c_LOAD_SPRITE_COUNT = 3;

	[SerializeField][Header( "ScrollItem" )] 
	private HpScrollItem thisScrollItem = null;
	[SerializeField][Header( "Image" )]
	private Image rightCharacterImage = null;
	[SerializeField]
	private Image leftCharacterImage = null;
	[SerializeField]
	private Image kizunaMessageImage = null;
	[SerializeField]
	private Image kziunaLockImage = null;
	[SerializeField]
	private Image kizunaBackgroundImage = null;
	private HpSpriteCache mbrKizunaMessageSpriteCache = null;

    //////////////////////////////////////////////////////////////////////
    // Function
    //////////////////////////////////////////////////////////////////////
	/// <summary>
	/// On Start
	/// コンテンツの初期化処理
	/// </summary>
	void Start()
	{
		ErrorCheck();

		HpMasterCharacterFriendships masterFriendships = HpScreenKizunaPictureBook.I.GetMasterCharacterFriendships( thisScrollItem.itemIndex );
		UpdatePictureBookImage( masterFriendships );
	}

	void OnDestroy()
	{
		if ( mbrKizunaMessageSpriteCache != null )
		{
			mbrKizunaMessageSpriteCache.Unload();
		}
	}

	public void UpdatePictureBookImage( HpMasterCharacterFriendships pFriendships )
	{
		// 立ち絵の状態を見て、開放済みか未開放かを判定する
		HpKizunaSet kizunaSet = new HpKizunaSets( pFriendships.character1Id ).GetKizunaSetBySubCharacterIds( pFriendships.character2Id );
		int level = kizunaSet.GetUserData().GetLevel();
		// Level 1 counts as locked: both portraits are tinted black and the lock image is shown.
		bool bLockImage = ( level == 1 );
		// Max level here is judged against the pair's own master maxLevel field.
		bool maxLevel = level >= pFriendships.maxLevel;
		int leftCharacterId  = pFriendships.character1Id;
		int rightCharacterId = pFriendships.character2Id;
		
		// isReverseが有効だったらstand1,2を入れ替える
		if ( pFriendships.isReversed == 1 )
		{
			int temp = leftCharacterId;
			leftCharacterId = rightCharacterId;
			rightCharacterId = temp;
		}

		IDictionary<int, HpMasterCharacter> dictCharcters = HpMasterManager.GetMasterData<HpMasterCharacter>();
		HpMasterCharacter leftCharacter = dictCharcters[leftCharacterId];
		HpMasterCharacter rightCharacter = dictCharcters[rightCharacterId];

		// Hidden until the callback supplies the sprite, so no stale or empty image shows while
		// loading.
		leftCharacterImage.enabled = false;
		leftCharacter.GetSpriteStandingKizunaLeft(
			delegate( Sprite pSprite )
			{
				SetCharacterImage( leftCharacterImage, pSprite, bLockImage );
			}
		);

		rightCharacterImage.enabled = false;
		rightCharacter.GetSpriteStandingKizunaRight(
			delegate( Sprite pSprite )
			{
				SetCharacterImage( rightCharacterImage, pSprite, bLockImage );
			}
		);
		
		kizunaMessageImage.enabled = false;
		if ( maxLevel )
		{
			// The cache is created only at max level, which is why OnDestroy checks it for null.
			mbrKizunaMessageSpriteCache = new HpSpriteCache( pFriendships.GetKizunaMessageSpritePath(), true );
			mbrKizunaMessageSpriteCache.GetAsync(
				delegate( Sprite sprite )
				{
					// Guards against the callback arriving after the image has been destroyed.
					if ( kizunaMessageImage != null )
					{
						kizunaMessageImage.sprite = sprite;
						kizunaMessageImage.enabled = true;
					}
				}
			);
		}

		kziunaLockImage.enabled = bLockImage;

		// Uses the sprite the screen stored before it ended loading.
		kizunaBackgroundImage.sprite = HpScreenKizunaPictureBook.I.GetKizunaBackgroundSprite();
		kizunaBackgroundImage.SetNativeSize();
	}
	
    //////////////////////////////////////////////////////////////////////
    // Controller
    //////////////////////////////////////////////////////////////////////

	private void SetCharacterImage( Image pCharaImage, Sprite pCharaSprite, bool bLocked )
	{
		if ( pCharaImage == null ) return;

		pCharaImage.sprite = pCharaSprite;
		pCharaImage.SetNativeSize();
		// Black tint leaves only the silhouette visible for locked pairs.
		pCharaImage.color = ( bLocked == true ) ? Color.black : Color.white;
		pCharaImage.enabled = true;
	}

    //////////////////////////////////////////////////////////////////////
	/// <summary>
	/// エラーチェック
	/// </summary>
	void ErrorCheck()
	{
	}
}
