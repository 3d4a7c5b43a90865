/*
 * Holds one song's music select data: master record, lock, pickup and MV flags, campaign target
 * difficulties, per-difficulty entries and lazily loaded jacket and background sprites. Either
 * constructor ends in Init, which reads the master song and adds a master-only entry for each
 * difficulty the server data did not supply, so server entries take precedence. The play checks
 * combine the lock and MV flags. Sprites are requested from HpSpriteManager on first use, cached
 * in the fields and released by DestroySprite.
 */
using static OrDef;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 楽曲の情報セット
/// スプライト，難易度毎の楽曲の良さを保持する構造体のような物です
/// 楽曲の情報はHpMasterDataより参照できるようになっている為，IDだけ持っていれば，HpMasterDataより
/// そのIDの持つ情報が見れる仕組みです．
/// </summary>
public class HpSongSet
{
	public	int						sSongID;

    public HpMasterSong				pMaster;
    public Sprite					pJacketSprite;
    public Sprite					pBackgroundSprite;

    /// <summary>
    /// Set by Init; the response constructor passes the inverse of the server's playable flag.
    /// </summary>
    public bool						bIsLocked;
    public bool						bIsPickup;
    public bool						bIsMvPlayable;
    public float					fScoreEnhance;
    /// <summary>
    /// ピックアップ楽曲として表示する対象のパラメータの配列(BitOr前の定義)
    /// </summary>
    public List<int>				pCampaignTargetDifficultyList	= new List<int>();

    /// <summary>
    /// Keyed by difficulty, so at most one entry each; server data fills it first, then Init adds
    /// the rest from master data.
    /// </summary>
    public Dictionary<OrDef.eDIFFICULTY, HpSongDifficlty>
                                    pDifficulties	= new Dictionary<OrDef.eDIFFICULTY, HpSongDifficlty>();

    public HpSongSet( int sSongIdArg )
    {
        // Without server data every difficulty comes from master, and the song starts unlocked.
        Init( sSongIdArg, false );
    }

    public HpSongSet( HpResponseSongInfo pSongInfo )
    {
        // 必要だと思われるプロパティのコピー
        this.bIsMvPlayable		= pSongInfo.mvPlayable;
        this.bIsPickup			= pSongInfo.IsPickUp();
        this.fScoreEnhance		= pSongInfo.scoreEnhance;
        // Runs before Init so the server entries exist when Init checks ContainsKey; a difficulty
        // listed twice would make Dictionary.Add throw.
        for ( int i = 0; i < pSongInfo.difficulties.Count; ++i ) {
            HpResponseSongDifficulty	pDifficulty	= pSongInfo.difficulties[i];
            OrDef.eDIFFICULTY 			enDiff		= (OrDef.eDIFFICULTY)pDifficulty.difficulty;

            pDifficulties.Add( enDiff, new HpSongDifficlty( pSongInfo.id, pDifficulty, enDiff ) );
        }

        Init( pSongInfo.id, !pSongInfo.playable );
    }
    /// <summary>
    /// ジャケットスプライトのロード
    /// 以後pJacketSpriteにロードしたスプライトが格納される
    /// </summary>
    /// <param name="cbLoaded">ロード完了後のコールバック</param>
    public void LoadJacketSprite( Action<Sprite> cbLoaded )
    {
        // Cached after the first load, so later calls get the stored sprite at once; the callback
        // receives the first sprite of the single-path request.
        if ( pJacketSprite == null ) {
            // 画像のパスを構成して取りに行き、ロードしたら格納
            List<string> pPathList = new List<string>() { pMaster.jacketImagePath };
            HpSpriteManager.RequestSprites( pPathList, ( List<Sprite> pSpriteList ) =>
            {
                pJacketSprite = pSpriteList[0];
                cbLoaded( pJacketSprite );
            }, "HpMusicSelect", string.Empty, true );
        }
        else {
            cbLoaded( pJacketSprite );
        }
    }

    /// <summary>
    /// 背景スプライトのロード
    /// 以後pBackgroundSpriteにロードしたスプライトが格納される
    /// </summary>
    /// <param name="cbLoaded">ロード完了後のコールバック</param>
    public void LoadBGSprite( Action<Sprite> cbLoaded )
    {
        if ( pBackgroundSprite == null ) {
            // 画像のパスを構成して取りに行き、ロードしたら格納
            List<string> pPathList = new List<string>() { pMaster.backgroundImagePath };
            HpSpriteManager.RequestSprites( pPathList, ( List<Sprite> pSpriteList ) =>
            {
                pBackgroundSprite = pSpriteList[0];
                cbLoaded( pBackgroundSprite );
            }, "HpMusicSelect", string.Empty, true );
        }
        else {
            cbLoaded( pBackgroundSprite );
        }
    }

    /// <summary>
    /// 所持スプライトの開放
    /// もはや使われないと確定以降は提供するべきです
    /// </summary>
    public void DestroySprite()
    {
        if ( pJacketSprite != null ) {
            // The texture is destroyed along with the sprite; the fields keep their references,
            // but Unity's null check reports destroyed objects as null, so a later load requests
            // them again.
            GameObject.DestroyImmediate( pJacketSprite.texture );
            GameObject.DestroyImmediate( pJacketSprite );
        }
        if ( pBackgroundSprite != null ) {
            GameObject.DestroyImmediate( pBackgroundSprite.texture );
            GameObject.DestroyImmediate( pBackgroundSprite );
        }
    }

    /// <summary>
    /// 楽曲難易度のプレイ可否獲得
    /// 楽曲選択からパートへの移行の際，可能ならプレイ出来なければならない
    /// </summary>
    /// <param name="pPlayType">選択された難易度</param>
    public bool IsPossibleToPlay( HpPlayType pPlayType )
    {
		//  MVモードでの制限チェック
		if ( pPlayType.IsMV() == true && this.bIsMvPlayable == false ) {
			// MV needs an MV-playable song; difficulties are allowed for any song that is not
			// locked.
			return false;
		}

        //  楽曲のロック状態を反映
        if ( bIsLocked ) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// ピックアップシーン中の楽曲の遷移対象であるかの判定
    /// </summary>
    /// <param name="pPlayType">選択された難易度</param>
    /// <returns>true の場合，ピックアップシーン中の楽曲遷移対象</returns>
    public bool IsCampaignTargetPlayType( HpPlayType pPlayType )
    {
		//	MVは対象難易度が一つでもあれば対象
		if ( pPlayType != null && pPlayType.IsMV() == true ) {
			// An empty list makes no play type a target, MV included, and a null play type is
			// never a target.
			return ( pCampaignTargetDifficultyList.Count > 0 );
		}

		foreach ( int pDifficulty in pCampaignTargetDifficultyList ) {
			// Entries are raw difficulty ints compared to the play type's difficulty cast to int,
			// e.g. a list of 1 and 3 matches only difficulties with those values.
			if ( pPlayType != null && pDifficulty == (int)pPlayType.GetDifficulty() ) {
				return true;
			}
		}
		return false;
    }

    /// <summary>
    /// ローカルに資源が存在するか
    /// </summary>
    /// <returns>資産が存在すればtrue</returns>
    public bool IsAssetExistentInLocal( ZaldeTixAssetResolver pAssetResolver )
    {
        // MEMO
        // マスターデータではassetver とassetVerが混在しているため、
        // アセット検索時にバグの発生が予想されます。
        // そのため、ローカルのアセット検索にマスター情報を用いないことにしました。
        return HpDialogSongManagementDomain.ExistLiveAllAssetsInPersistent( sSongID, pAssetResolver );
    }






    /// <summary>
    /// スプライトのロード
    /// </summary>
    /// <param name="pPath">ロードしたいスプライトのパス</param>
    /// <param name="cbLoaded">ロード完了後のコールバック</param>
    private void LoadSprite( string pPath, Action<Sprite> cbLoaded )
    {
        List<string> pPathList = new List<string>() { pPath };
        HpSpriteManager.RequestSprites( pPathList, ( List<Sprite> pSpriteList ) =>
        {
            cbLoaded( pSpriteList[0] );
        }, "HpMusicSelect", string.Empty, true );
    }

    /// <summary>
    /// 楽曲セットの初期化
    /// </summary>
    /// <param name="sSongIdArg">楽曲ID</param>
    /// <param name="bIsLockedArg">楽曲がロック状態にあるか</param>
    private void Init( int sSongIdArg, bool bIsLockedArg )
    {
        sSongID		= sSongIdArg;
        bIsLocked	= bIsLockedArg;

        // 自身の持つ楽曲の情報を読み込む
        Dictionary<int, HpMasterSong>	pDictMasterSong	= HpMasterManager.GetMasterDataSong();
        // The indexer throws if the master table has no such song, so every song ID needs a master
        // record.
        pMaster	= pDictMasterSong[sSongID];

        // 自身の持つ難易度を読み込む
        Dictionary<int, HpMasterSongDifficulty>	pDictMasterSongDifficulty	= HpMasterManager.GetMasterDataSongDifficulty();
        foreach ( HpMasterSongDifficulty pDifficulty in pDictMasterSongDifficulty.Values ) {
            if ( pDifficulty.songId != sSongID ) {
                continue;
            }
            OrDef.eDIFFICULTY	enDiff	= (eDIFFICULTY)pDifficulty.difficulty;
            // Entries added from server data win and master-only ones fill the gaps, e.g. server
            // data for two difficulties with four in master leaves two master-only entries.
            if ( !pDifficulties.ContainsKey( enDiff ) ) {
                // サーバーから値がない場合はマスターのみ
                pDifficulties.Add( enDiff, new HpSongDifficlty( pDifficulty ) );
            }
        }
    }
}
