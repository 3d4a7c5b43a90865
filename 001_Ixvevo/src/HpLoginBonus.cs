/*
 * Login bonus response data, plus the loading and unloading of its assets. Each
 * HpResponseLoginBonuses entry lazily creates one HpSpriteCache per image path. It keeps each
 * cache until an unload call releases and clears it, so a later load builds a fresh cache. The
 * voice is resolved by LoadLoginBonusVoice, which stores the master word that
 * PlayLoginBonusesVoice, UnloadLoginBonusesVoice and GetMessage then read, so one of the load
 * overloads has to run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

#region LoginBonus

[Serializable]
public class HpResponseLoginBonus
{
	public HpResponseLoginBonusUser user = new HpResponseLoginBonusUser();
	public List<HpResponseLoginBonuses> loginBonuses = new List<HpResponseLoginBonuses>();

    public override string ToString()
    {
        string buff = string.Empty;
        buff += "    user             = " + this.user.ToString() + "\n";
        buff += "    loginBonuses     = " + this.loginBonuses.ToString() + "\n";
        return buff;
    }
}

[Serializable]
public class HpResponseLoginBonusUser
{
	public string	name = string.Empty;
	public int		level;
	public int		exp;
	public int		ap;
	public int		apMax;
	public int		apRestSec;
	public int		lp;
	public int		lpMax;
	public int		lpRestSec;
	public long		lastLoginedAt;
	public int		stone;
	public int		money;
    public int producePoint;
}

[Serializable]
public class HpResponseLoginBonuses
{
	public int		wordId;
	public string	type = string.Empty;
	public List<HpResponseLoginBonusItem> receivedItems = new List<HpResponseLoginBonusItem>();
	public string	backgroundImagePath = string.Empty;
	public string	voiceFilePath = string.Empty;
	public long		startAt;
	public long		endAt;
	public HpResponseLoginBonusStampCard	stampCard = new HpResponseLoginBonusStampCard();
	public int		characterId;
	public string	title = string.Empty;
	public string	description = string.Empty;
	public string	cardImagePath = string.Empty;
	public string	characterImagePath = string.Empty;
	public string	birthdayImagePath = string.Empty;
    public void LoadBackGround(Action<Sprite> cbLoadCompeleted)
    {
        // An empty backgroundImagePath skips the cache and reports null to the callback right
        // away. cbLoadCompeleted must not be null, since it is invoked without a check.
        if (!this.backgroundImagePath.Equals(string.Empty))
        {
			if ( this.mbrBackGroundSprite == null ) {
				this.mbrBackGroundSprite = new HpSpriteCache(this.backgroundImagePath,true);
			}
			this.mbrBackGroundSprite.GetAsync( cbLoadCompeleted );
		}
		else
		{
			cbLoadCompeleted.Invoke(null);
		}
    }
	HpSpriteCache mbrBackGroundSprite;
	public void LoadLoginBonusVoice(Action cbLoadCompeleted, string pScreenName)
	{

		// A wordId of 0 or less means no voice, and the callback runs immediately without touching
		// mbrMasterWord.
		if (this.wordId > 0)
		{
				// Picks the first master word whose keyId equals wordId. When none matches,
				// mbrMasterWord becomes null and HasVoice fails, so the callback runs at once
				// instead of a voice request being made.
				this.mbrMasterWord = HpMasterManager.GetMasterData<HpMasterWords>().Values.FirstOrDefault(pData => pData.keyId == this.wordId);

				if(!HasVoice()) {
					cbLoadCompeleted.Invoke();
					return;
				}
				HpUIAudioPlayer.RequestVoice(this.mbrMasterWord.fileName, cbLoadCompeleted, pScreenName);
		}
		else
		{
		    cbLoadCompeleted.Invoke();
        }
    }
	// データサービスに依存しているので注意
	public void LoadLoginBonusVoice(Action cbLoadCompeleted, HpMasterDataService pMasterDataService, string pScreenName)
	{
		if (this.wordId > 0)
		{
			this.mbrMasterWord = pMasterDataService.GetMasterData<HpMasterWords>().Values.FirstOrDefault(pData => pData.keyId == this.wordId);

			if(!HasVoice()) {
				cbLoadCompeleted.Invoke();
				return;
			}
			HpUIAudioPlayer.RequestVoice(this.mbrMasterWord.fileName, cbLoadCompeleted, pScreenName);

		}
		else
		{
			cbLoadCompeleted.Invoke();
		}
	}
	HpMasterWords mbrMasterWord;

	// カードサムネイルを読み込む .
	public void LoadCardImageSprite( Action<Sprite> cbLoadCompeleted ) {
		// The cache is created on the first call and reused afterwards, so repeated calls share
		// one HpSpriteCache for cardImagePath.
		if ( this.mbrCardImageSprite == null ) {
			this.mbrCardImageSprite = new HpSpriteCache( this.cardImagePath , true);
		}
		this.mbrCardImageSprite.GetAsync( cbLoadCompeleted );
	}
	HpSpriteCache mbrCardImageSprite;

	public void LoadBirthdayImageSprite( Action<Sprite> cbLoadCompeleted ) {
		if ( this.mbrBirthdayImageSprtie == null ) {
			this.mbrBirthdayImageSprtie = new HpSpriteCache( this.birthdayImagePath , true);
		}
		this.mbrBirthdayImageSprtie.GetAsync( cbLoadCompeleted );
	}
	HpSpriteCache mbrBirthdayImageSprtie;

	public void LoadCharacterImageSprite( Action<Sprite> cbLoadCompeleted ) {
		if ( this.mbrCharacterImageSprite == null ) {
			this.mbrCharacterImageSprite = new HpSpriteCache( this.characterImagePath , true);
		}
		this.mbrCharacterImageSprite.GetAsync( cbLoadCompeleted );
	}
	HpSpriteCache mbrCharacterImageSprite;

    public void PlayLoginBonusesVoice() {
		// Needs mbrMasterWord from an earlier LoadLoginBonusVoice that found a word. Before that,
		// mbrMasterWord is null.
		HpUIAudioPlayer.PlayVoice(this.mbrMasterWord.fileName,
				this.mbrMasterWord.cueName, false);
	}
    public void UnloadLoginBonusesVoice()
	{
		HpUIAudioPlayer.UnloadVoice(this.mbrMasterWord.fileName);
    }

	public string GetMessage() {
		// Like PlayLoginBonusesVoice, this requires mbrMasterWord to be loaded first.
		return this.mbrMasterWord.GetText( 21 );
	}

    public bool IsLoginBonusesVoiceExist()
	{
		//データが存在しているかどうか
		if(wordId > 0)	return true;
		return false;
    }
	//ファイル名が空かどうか
	public bool	HasVoice()
	{
		// Null until LoadLoginBonusVoice has found a matching word.
		if(this.mbrMasterWord == null)
			return false;

		return	!string.IsNullOrEmpty(this.mbrMasterWord.fileName);
	}

    public void UnloadBackGround()
    {
        if (this.mbrBackGroundSprite != null) {
			this.mbrBackGroundSprite.Unload();
			this.mbrBackGroundSprite = null;
		}
    }
    
    public void UnloadBirthdayLogin()
    {
        // Releases the background and the other three sprite caches, nulling each one. It then
        // unloads the voice only when HasVoice shows a loaded word with a file name.
        UnloadBackGround();
        if (this.mbrBirthdayImageSprtie != null) {
			this.mbrBirthdayImageSprtie.Unload();
			this.mbrBirthdayImageSprtie = null;
		}
        if (this.mbrCardImageSprite != null) {
			this.mbrCardImageSprite.Unload();
			this.mbrCardImageSprite = null;
		}
        if (this.mbrCharacterImageSprite != null) {
			this.mbrCharacterImageSprite.Unload();
			this.mbrCharacterImageSprite = null;
        }
        if(HasVoice()) {
        UnloadLoginBonusesVoice();
        }

    }
    
}

#endregion
