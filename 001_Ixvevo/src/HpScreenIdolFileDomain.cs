/*
 * Supplies the data and actions behind an idol file screen. Initialize selects character master
 * records by unit, builds each character's word list, and starts three sprite loads per character
 * plus one user drama request. It calls the completion action once the counted callbacks reach
 * that total. After that, the getters expose the loaded list and drama response. The Show and
 * TransitTo methods hand the chosen character to a dialog's or screen's static input setter before
 * requesting it. The rate and count methods derive percentages and release counts from master and
 * user data, and the unload methods release the current voice and loaded sprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Daybreak;

public class HpScreenIdolFileDomain
{
	/// <summary>
	/// These counts match the three sprite requests per idol in LoadIdolSprites and the single
	/// request in RequestUserDrama; changing either side without the other breaks completion.
	/// </summary>
	private const int c_LOAD_SPRITE_COUNT_PER_IDOL = 3;
	private const int c_REQUEST_API_COUNT = 1;

    private Action mbrOnInitialized;
    private int    mbrMaxLoadCount;
    private int    mbrLoadedCount;

	private HpResponseUserDramas mbrResponseUserDramas;

	private List<HpMasterCharacter> mbrLoadIdolList;
    private Dictionary<int, List<HpMasterWords>> mbrCharacterWordDic;
    private HpMasterWords mbrCurrentWord;

	private HpUIService mbrUIService;
	private HpMasterDataService mbrMasterDataService;
	private HpApiService mbrApiService;
	private HpUserDataService mbrUserDataService;

	public HpScreenIdolFileDomain(HpUIService pUIService, HpMasterDataService pMasterDataService,
		HpApiService pApiService, HpUserDataService pUserDataService)
	{
		mbrUIService = pUIService;
		mbrMasterDataService = pMasterDataService;
		mbrApiService = pApiService;
		mbrUserDataService = pUserDataService;
	}

    public void Initialize(int sUnitId, Action pOnInitialized)
    {
        mbrOnInitialized = pOnInitialized;
        mbrLoadIdolList = GetIdolList(sUnitId);
        // Set before any load starts so OnLoad compares against the full total; for example, 10
        // characters expect 10 × 3 + 1 = 31 callbacks.
        mbrMaxLoadCount = ( mbrLoadIdolList.Count * c_LOAD_SPRITE_COUNT_PER_IDOL ) 
			+ c_REQUEST_API_COUNT;
        // Needs mbrLoadIdolList to be assigned first, since both the dictionary and the sprite
        // loads iterate it.
        CreateWordDic();
        LoadIdolSprites(mbrLoadIdolList);
        RequestUserDrama();
    }

	public HpResponseUserDramas GetResponseUserDrama()
	{
		return mbrResponseUserDramas;
	}

	public List<HpMasterCharacter> GetMasterCharacters()
	{
		return mbrLoadIdolList;
	}

    public HpMasterWords GetCurrentWord()
    {
        return mbrCurrentWord;
    }

    public void ShowResume(HpMasterCharacter pCharacter)
    {
        HpDialogResume.SetInputParam(pCharacter);
        mbrUIService.ReqDialog
		(
			HpDef.eDIALOGPATHTYPE.RESUME
		);
    }

    public void ShowRelationship(HpMasterCharacter pCharacter)
    {
        string title = HpLocalizeManager.GetMessage(
            "idolfile/relationshiop").message;

        HpMasterUnit unit = mbrMasterDataService.GetMasterData<HpMasterUnit>()[pCharacter.unitId];
        HpDialogImage.SetInputParam(title, unit.GenerateSpriteAssetPath(
            HpMasterUnit.eSPRITE_TYPE.RELATIONSHIP));

        mbrUIService.ReqDialog(
			HpDef.eDIALOGPATHTYPE.IMAGE
		);
    }

    public void ShowIntroduction(HpMasterCharacter pCharacter)
    {
        string title = HpLocalizeManager.GetMessage(
            "idolfile/affiliation_unit").message;

        HpMasterUnit unit = mbrMasterDataService.GetMasterData<HpMasterUnit>()[pCharacter.unitId];
        HpDialogImage.SetInputParam(title, unit.GenerateSpriteAssetPath(
            HpMasterUnit.eSPRITE_TYPE.INTRODUCTION));

        mbrUIService.ReqDialog(
			HpDef.eDIALOGPATHTYPE.IMAGE
		);         
    }

    public void TransitToIdolMemory(HpMasterCharacter pCharacter)
    {
        HpScreenStoryGroup.SetInputParam
        (
            HpScreenStoryGroup.eSTORYTYPE.IDOL_MEMORY_LIST,
            bBackToProduce: false,
            bBackToIdolFile: true,
            sIdolFileCharaId: (int)pCharacter.keyId
        );


        HpIdolMemoryIdolSelect.SetRestoreCharacterId(
            (int)pCharacter.keyId);
        HpIdolMemoryIdolSelect.SetUnitId(pCharacter.unitId);

        mbrUIService.ReqScreen
		(
			HpDef.eSCREENPATHTYPE.STORY_FILE,
			HpLoadingManager.eLOADTYPE.SCREEN_SHORT
		);
    }

    public void TransitToKizunaPictureBook(HpMasterCharacter pCharacter)
    {
        HpScreenKizunaPictureBook.SetInputParams(pCharacter.masterCharacterId);

        mbrUIService.ReqScreen
		(
			HpDef.eSCREENPATHTYPE.KIZUNA_PICTURE_BOOK,
			HpLoadingManager.eLOADTYPE.SCREEN_SHORT
		);
    }

    public void TransitToVoiceList(HpMasterCharacter pCharacter)
    {
        // The voice list opens only when at least one card is obtained; otherwise a message window
        // shows the character name inserted into the localized format string.
        if (0 < GetCardAlbumReleaseNum((int)pCharacter.keyId))
        {
            HpScreenVoiceList.SetInputParameter((int)pCharacter.keyId);

            mbrUIService.ReqScreen
			(
				HpDef.eSCREENPATHTYPE.VOICE_LIST,
				HpLoadingManager.eLOADTYPE.SCREEN_SHORT
			);
        }
        else
        {
            string title   = string.Empty;
            string message = string.Format
                (
                    HpLocalizeManager.GetMessage("idolfile/voice_can_not_played ").message,
                    pCharacter.name
                );
            HpDialogMessageWindow.SetTexts(title, message);

            mbrUIService.ReqDialog( HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS );
        }
    }

    public void TransitToCardAlbum(HpMasterCharacter pCharacter)
    {
        HpScreenAlbum.SetCharacterId((int)pCharacter.keyId);
        HpUIManager.ReqScreen
		( 
			HpDef.eSCREENPATHTYPE.ALBUM,
			HpLoadingManager.eLOADTYPE.SCREEN_SHORT
		);
    }

    public void UpdateCurrentWord(int sCharacterId)
    {
        // The character must be in the loaded list and have at least one word. Random.Range with
        // ints excludes the upper bound, so the index lies in 0 to Count − 1.
        var words = mbrCharacterWordDic[sCharacterId];
        var index = UnityEngine.Random.Range(0, words.Count);
        if (mbrCurrentWord != null)
        {
            HpUIAudioPlayer.StopVoice();
            // The previous file is unloaded only when a different file was picked, so reselecting
            // the same file keeps it loaded.
            if (!mbrCurrentWord.fileName.Equals(words[index].fileName))
            {
                HpUIAudioPlayer.UnloadVoice(mbrCurrentWord.fileName);
            }
        }
        mbrCurrentWord = words[index];
    }

    public int GetKizunaRelaseRate(int sCharacterId)
    {
        List<HpKizunaSet> kizunaSets = new HpKizunaSets(sCharacterId, null).GetKizunaSetList();

        int curLevel = 0;
        int maxLevel = 0;

        for (int i = 0; i < kizunaSets.Count; i++)
        {
            HpUserKizuna userKizuna = kizunaSets[i].GetUserData();
            // Levels start at 1, so subtracting 1 makes a level-1 set contribute nothing. Example:
            // levels 3 and 1 with maxima 5 and 5 give 2 and 8.
            curLevel += userKizuna.GetLevel() - 1;
            maxLevel += userKizuna.CalcMaxLevel() - 1;
        }

        // Returns 0 when no set has progressed past level 1.
        if (curLevel == 0)
        {
            return 0;
        }

        // The cast truncates: 2 / 8 gives 25, and 1 / 3 gives 33.
        return (int)((curLevel / (float)maxLevel) * 100);
    }

    public int GetIdolMemoryReleaseRate(HpMasterCharacter pCharacterMaster)
    {
        List<int> dramaIds = HpDef.FindDramaByCharacterId(
            pCharacterMaster.masterCharacterId).Select(drama => (int)drama.Value.keyId).ToList();

        if (dramaIds.Count == 0)
        {
            return 0;
        }

        // Released ids come from HpScreenIdolFileGroup.I, not from mbrResponseUserDramas.
        List<int> pResponseDramas = HpScreenIdolFileGroup.I.GetUserDramas().dramaIds;
        // Counts the character's dramas that the user has; for example, 3 of 4 gives 75.
        int rate = dramaIds.Count(id => pResponseDramas.Contains(id));
        
        return (int)((rate / (float)dramaIds.Count) * 100);
    }

    public int GetVoiceListReleaseNum(int sCharacterId, long lClientTime)
    {
        var voiceBooks = mbrMasterDataService.GetMasterData<
			HpMasterVoiceBookItem>();

        // Keeps voice book items whose words target this character and whose startAt is at or
        // before lClientTime.
        var voices = voiceBooks.Values.Where(
            pSrc => pSrc.GetMasrterWords(mbrMasterDataService).EqualsTargetType(
                    HpMasterWords.eTARGET_TYPE.CHARACTER)
            && sCharacterId == pSrc.GetMasrterWords(mbrMasterDataService).targetId
            && !(lClientTime < pSrc.startAt) ).ToList();

        return voices.Count;
    }

    public int GetCardAlbumReleaseNum(int sCharacterId)
    {
		// Builds a fresh album domain on each call and returns its obtained-card count.
		var domain = new HpScreenAlbumDomain( 
			sCharacterId, mbrMasterDataService, mbrUserDataService );

        return domain.ObtainedCardCount();
    }

    public void ScoutIdol(HpMasterCharacter pMasterCharacter)
    {
        HpDialogTutorialFirstScout.SetFirstScoutCharacterId(
            pMasterCharacter.masterCharacterId);
        mbrUIService.ReqDialog( HpDef.eDIALOGPATHTYPE.TUTORIAL_FIRST_IDOL_SELECT );
    }

    public void UnLoadSprites()
    {
        // Does nothing before Initialize has built the list.
        if(mbrLoadIdolList == null) 
		{ 
			return; 
		}

        for (int i = 0; i < mbrLoadIdolList.Count; i++)
        {
            mbrLoadIdolList[i].UnloadAllSprites();
        }
    }

    public void UnloadVoice()
    {

        if (mbrCurrentWord != null)
        {
            HpUIAudioPlayer.StopVoice();
            HpUIAudioPlayer.UnloadVoice(mbrCurrentWord.fileName);
        }

    }

    private List<HpMasterCharacter> GetIdolList(int sUnitId)
    {
        // A unit id of 0 or below selects every character.
        bool bGetAllIdol = sUnitId <= 0;
        var characters = mbrMasterDataService.GetMasterData<HpMasterCharacter>();

        return characters.Values.Where((HpMasterCharacter pChara)=>{
			return bGetAllIdol || pChara.unitId == sUnitId;
		}).ToList();
    }

    private void LoadIdolSprites(List<HpMasterCharacter> pIdolList)
    {
        for (int i = 0; i < pIdolList.Count; i++)
        {
            var idol = pIdolList[i];
            // Each callback ignores the loaded sprite and only advances the load counter.
            idol.GetSpriteStanding(_ => OnLoad());
            idol.GetSpriteCatchCopy(_ => OnLoad());
            idol.GetSpriteThumbnailNormal(_ => OnLoad());
        }
    }

    private void RequestUserDrama()
    {
        HpRequestGeneric request = new HpRequestGeneric();
        request.user_id = mbrUserDataService.GetUserId();

        mbrApiService.ReqAPI<HpResponseUserDramas>(HpAPIDef.eAPITYPE.USER_DRAMAS,
            (HpResponseUserDramas pRes) =>
            {
				mbrResponseUserDramas = pRes;
                OnLoad();
            }, request, null);
    }


    private void OnLoad()
    {
        mbrLoadedCount++;
        // Uses >= rather than ==, so the completion action fires on the callback that reaches the
        // total.
        if (mbrLoadedCount >= mbrMaxLoadCount)
        {
            mbrOnInitialized();
        }
    }

    private void CreateWordDic()
    {
        mbrCharacterWordDic = new Dictionary<int, List<HpMasterWords>>();
        for (int i = 0; i < mbrLoadIdolList.Count; i++)
        {
            int characterId = (int)mbrLoadIdolList[i].keyId;
            List<HpMasterWords> words = FindCommentList(characterId);
            // Dictionary.Add throws on a repeated key, so keyIds in the loaded list must be
            // distinct.
            mbrCharacterWordDic.Add(characterId, words);
        }
    }

    private List<HpMasterWords> FindCommentList(int sCharacterId)
    {
        // Keeps words that target a character, match this id, have a non-empty fileName and pass
        // IsIdolFile.
        var words = mbrMasterDataService.GetMasterData<HpMasterWords>().Where(
			(KeyValuePair<int,HpMasterWords> pWord)=>{ 
				return pWord.Value.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CHARACTER)
					&& pWord.Value.targetId == sCharacterId 
					&& !pWord.Value.fileName.Equals(string.Empty) 
					&& pWord.Value.IsIdolFile();
			}).Select((KeyValuePair<int,HpMasterWords> pWord)=>{
				return pWord.Value;
			}).ToList();

        return words;
    }
}
