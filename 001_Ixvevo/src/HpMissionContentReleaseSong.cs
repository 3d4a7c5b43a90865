/*
 * Shows the song that a special mission unlocks. The cleared flag swaps the logo for the released
 * mark, and the title and ticker come from the song master. The jacket and stage sprites load
 * through callbacks, and the info button opens the music detail dialog for the song set built in
 * SetParameter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

// 楽曲開放報酬のミッションクラス
public class HpMissionContentReleaseSong : MonoBehaviour
{
	public Image imageSongJacket;
	public Image imageStage;
	public Image imageLogo;
	public Image imageReleased;//開放済み
	public Text textMusicName;
	public HpTicker	tickerMusicName;

	public HpButtonEX	buttonSongInfo;

	/// <summary>
	/// Created in Awake and destroyed in OnDestroy, so stage sprite requests are only valid between
	/// the two.
	/// </summary>
	private HpSpriteManagerHelper mbrSpriteManagerHelper = null;
	private HpSongSet mbrSongSet																								= null;
	//--------------------------------------------------------------
	private void Awake( )
	{
		mbrSpriteManagerHelper = new HpSpriteManagerHelper( );
	}
	private void OnDestroy( )
	{
		mbrSpriteManagerHelper.Destroy( );
	}
	//--------------------------------------------------------------
	// 曲情報押下時
	private void cbOnClickSongInfoButton( )
	{
		// mbrSongSet is assigned in SetParameter before this callback is registered, so it is set
		// whenever the button is wired.
		HpDialogMusicDetail.SetMusicParam( mbrSongSet );											// 表示に必要な値
		HpUIManager.ReqDialog ( HpDef.eDIALOGPATHTYPE.MUSIC_DETAIL );								// 曲情報ウインドウへ遷移
	}
	public void SetParameter( int sSongId, bool bIsCleared )
	{
		if( bIsCleared == true )
		{
			imageLogo.gameObject.SetActive( false );
			imageReleased.gameObject.SetActive( true );
		}

		// First() throws if no song master has keyId equal to sSongId.
		HpMasterSong pSongItemMaster				= HpMasterManager.GetMasterData< HpMasterSong >( ).
														 Where( song => song.Value.keyId == sSongId ).First( ).Value;
		textMusicName.text					= pSongItemMaster.title;
		//MEMO:ミッションで開く画面は曲選択や発表会と異なりティッカーの曲切り替えは無いため更新しない
		tickerMusicName.SetTickerMode(HpTicker.eTickerMode.Auto, true);

		mbrSongSet							= new HpSongSet( sSongId );

		// The jacket also goes onto mbrSongSet, so the detail dialog gets it once the load has
		// called back.
		pSongItemMaster.GetSpriteJacket( ( pSprite ) =>									// 楽曲ジャケットのロード
		{
			imageSongJacket.sprite			= pSprite;
			mbrSongSet.pJacketSprite		= pSprite;
		} );

		mbrSpriteManagerHelper.RequestSprites( new List<string> { pSongItemMaster.backgroundImagePath },		// 背景として表示される楽曲ステージ情報
			( pSprites ) =>																						//のロード
			{
				// Only one path is requested, so the first returned sprite is the stage image.
				imageStage.sprite			= pSprites.First( );
			} );

		buttonSongInfo.OnClickUp(																			// 曲情報ボタン押下
						cbOnClickSongInfoButton );
	}
}
