/*
 * Holds the data and flow of the idol birthday login-bonus screen, working from a login-bonus
 * response passed to the constructor. CbLoading starts all asset loads and counts their
 * completions in UpdateProgress, calling the finish action once every expected load has reported.
 * CreateAnimObj must run before PlayAnim, which steps a four-state machine: the start animation
 * leads to waiting for a flick, a qualifying swipe in CbButtonClickUp plays the main animation,
 * and a tap after it ends leaves for the next screen. The Get methods hand loaded sprites and
 * texts to the views.
 */
using System;
using UnityEngine;

public class HpScreenLoginIdolBirthdayDomain {

    private enum eANIM_STATE {
        START,
        WAIT_FLICK,
        MAIN,
        END
    }

    private const string c_START_ANIM_NAME = "birthday_login_bonus_start";
    private const string c_MAIN_ANIM_NAME = "birthday_login_bonus";

    /// <summary>
    /// {0:00} pads the unit id to two digits, so unit 3 loads the cake under folder "03"; with no
    /// character the common cake path is used instead.
    /// </summary>
    private const string c_BIRTHDAY_CAKE_ASSET_PATH = "99_System/01_UI/01_Idol/02_Unit/{0:00}/cake.png";
    private const string c_COMMON_CAKE_ASSET_PATH = "99_System/01_UI/01_Idol/02_Unit/cake.png";

    //フリック判定を行う上方向の許容範囲
    private const float c_FLICK_TOLERANCE_Y = -3f;

    private HpResponseLoginBonuses mbrResponseData;

    //アニメーション制御
    private eANIM_STATE mbrAnimState;
    private HpAnimSkipController mbrAnimController;

    private bool mbrIsRepeatScreen;

    private HpUIService mbrUIService;
    private HpMasterDataService mbrMasterDataService;
    private HpMasterCharacter mbrMasterCharacter;

    private int mbrLoadingCount;
    /// <summary>
    /// Six covers the background, card, character, birthday-name, cake and voice loads; CbLoading
    /// adds one per received item.
    /// </summary>
    private int mbrMaxLoadingCount = 6;// 最低帰って来る項目でカウント

    private HpSpriteCache mbrCakeSpriteCache;

    public HpScreenLoginIdolBirthdayDomain(HpResponseLoginBonuses pResponseData, HpUIService pUIService, HpMasterDataService pMasterDataService, bool bIsRepeatScreen) {
        mbrResponseData = pResponseData;
        mbrUIService = pUIService;
        mbrMasterDataService = pMasterDataService;

        mbrIsRepeatScreen = bIsRepeatScreen;

        // The character master entry is looked up only for a positive character id; otherwise
        // mbrMasterCharacter stays null, which HasUnitId and GetCharacterName treat as having no
        // character.
        if (mbrResponseData.characterId > 0) {
            mbrMasterCharacter = mbrMasterDataService.GetMasterData<HpMasterCharacter>()[mbrResponseData.characterId];
        }
    }

    //画像ローディング
    public void CbLoading(Action cbFinish) {
        mbrResponseData.LoadBackGround((pSprite) => {
            UpdateProgress(cbFinish);
        });

        mbrResponseData.LoadCardImageSprite((pSprite) => {
            UpdateProgress(cbFinish);
        });

        mbrResponseData.LoadCharacterImageSprite((pSprite) => {
            UpdateProgress(cbFinish);
        });

        mbrResponseData.LoadBirthdayImageSprite((pSprite) => {
            UpdateProgress(cbFinish);
        });

        // The cake cache is created once and reused, so a later GetBirthdayCakeNameSprite draws
        // from the same cache.
        if (mbrCakeSpriteCache == null) {
            string pCakeAssetPath = c_COMMON_CAKE_ASSET_PATH;
            if (mbrResponseData.characterId > 0) {
                pCakeAssetPath = string.Format(c_BIRTHDAY_CAKE_ASSET_PATH, mbrMasterCharacter.unitId);
            }
            mbrCakeSpriteCache = new HpSpriteCache(pCakeAssetPath, true);
        }
        mbrCakeSpriteCache.GetAsync((pSprite) => {
            UpdateProgress(cbFinish);
        });

        mbrResponseData.LoadLoginBonusVoice(() => {
            UpdateProgress(cbFinish);
        }, mbrMasterDataService, "ScreenBitrhdayLoginBonus");

        //リクエストした報酬ぶんを足す
        mbrMaxLoadingCount += mbrResponseData.receivedItems.Count;
        //報酬画像ローディング
        for (int i = 0 ; i < mbrResponseData.receivedItems.Count ; ++i) {
            // Each received memorial card sets and saves the new-memorial flag before that item's
            // sprite load is started.
            if (HpDef.SearchItemMajorTypeEnum(mbrResponseData.receivedItems[i].itemType) == HpDef.eMAJOR_ITEM.MEMORIAL_CARD) {
                //新しいメモリアルカードを立てる
                HpLocalDataManager.Set("NEW_MEMORIAL_ACHIEVED", true, "MYPAGE_NEW_BATCH_FLAGS");
                HpLocalDataManager.Save("MYPAGE_NEW_BATCH_FLAGS");
            }
            mbrResponseData.receivedItems[i].LoadItemSprite(() => {
                UpdateProgress(cbFinish);
            });
        }
    }

    public void Unload() {
        if (mbrResponseData != null) {
            mbrResponseData.UnloadBirthdayLogin();
        }
        if (mbrCakeSpriteCache != null) {
            mbrCakeSpriteCache.Unload();
        }
    }

    public HpScreenLoginBirthdayAnimView CreateAnimObj(GameObject pObj, Transform pParent) {
        // Stores the created view as the animation controller; PlayAnim does nothing until this
        // has been called.
        HpScreenLoginBirthdayAnimView pRet = HpDef.Create<HpScreenLoginBirthdayAnimView>(pObj, pParent, true);

        mbrAnimController = pRet;

        return pRet;
    }

    //アニメ開始
    public void PlayAnim() {
        if (mbrAnimController != null) {
            // mbrAnimState starts at START, its default value; WAIT_FLICK and END play nothing
            // here, and each animation's completion moves the state forward.
            switch (mbrAnimState) {
            case eANIM_STATE.START:
                mbrAnimController.Play(() => {
                    mbrAnimState = eANIM_STATE.WAIT_FLICK;
                }, c_START_ANIM_NAME);
                break;
            case eANIM_STATE.MAIN:
                mbrAnimController.Play(() => {
                    mbrAnimState = eANIM_STATE.END;
                }, c_MAIN_ANIM_NAME);
                break;
            }
        }
    }

    //初回起動時アニメーション以外
    public void CbButtonClickUp() {
        // The swipe's y must be at most -3, so -5 advances from WAIT_FLICK to MAIN while -1 does
        // not; taps in START, in MAIN, or in WAIT_FLICK without such a swipe are ignored.
        if (HpUIManager.GetMouseSwipeVector().y <= c_FLICK_TOLERANCE_Y && mbrAnimState == eANIM_STATE.WAIT_FLICK) {
            mbrAnimState = eANIM_STATE.MAIN;
            PlayAnim();
        } else if (mbrAnimState == eANIM_STATE.END) {
            HpUIAudioPlayer.StopVoice();
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);

            // A repeat screen reloads the birthday bonus screen; otherwise a pending new promotion
            // goes to the new-card screen, and anything else goes to the my-page screen.
            if (mbrIsRepeatScreen) {
                mbrUIService.ReqScreen(HpDef.eSCREENPATHTYPE.BIRTHDAY_LOGIN_BONUS, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            } else if (HpScreenNewCard.GetHasNewPromotion()) {
                mbrUIService.ReqScreen(HpDef.eSCREENPATHTYPE.NEW_CARD, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            } else {
                mbrUIService.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            }
        }
    }

    public void GetBackGround(Action<Sprite> cbSetSprite) {
        mbrResponseData.LoadBackGround(cbSetSprite);
    }

    public void GetCharacterSprite(Action<Sprite> cbSetSprite) {
        mbrResponseData.LoadCharacterImageSprite(cbSetSprite);
    }

    public void GetCardSprite(Action<Sprite> cbSetSprite) {
        mbrResponseData.LoadCardImageSprite(cbSetSprite);
    }

    public void GetBirthdayCharacterNameSprite(Action<Sprite> cbSetSprite) {
        mbrResponseData.LoadBirthdayImageSprite(cbSetSprite);
    }

    public void GetBirthdayCakeNameSprite(Action<Sprite> cbSetSprite) {
        mbrCakeSpriteCache.GetAsync(cbSetSprite);
    }

    /// <summary>
    /// Reads only the first received item, so at least one reward must be present.
    /// </summary>
    public Sprite GetRewardSprite() {
        return mbrResponseData.receivedItems[0].itemSprite;
    }
    
    public int GetRewardQuantity() {
        return mbrResponseData.receivedItems[0].quantity;
    }

    //誕生日(リクエストされたユーザー側のタイムゾーンで表示)
    public DateTime GetBirthDayDateTime() {
        return HpDef.ConvertUnixTimeToLocalTime(mbrResponseData.startAt);
    }

    public bool HasUnitId() {
        if (mbrMasterCharacter == null) return false;
        return mbrMasterCharacter.unitId > 0;
    }

    /// <summary>
    /// Converts the unit id to a zero-based index, e.g. unit id 3 gives 2; call only after
    /// HasUnitId returns true.
    /// </summary>
    public int GetUnitIndex() {
        return mbrMasterCharacter.unitId - 1;
    }

    //吹き出しのメッセージ(山村さんメッセージ)
    public string GetCharacterName() {
        // With no master character, a localized fallback name is shown instead.
        if (mbrMasterCharacter == null) {
            return HpLocalizeManager.GetMessage("support/yamamura_ken").message;
        }
        return mbrMasterCharacter.name;
    }

    public string GetMessage() {
        return mbrResponseData.GetMessage();
    }

    public bool HasVoice() {
        return mbrResponseData.HasVoice();
    }

    public void PlayVoice() {
        if (HasVoice()) {
            mbrResponseData.PlayLoginBonusesVoice();
        }
    }

    public void PlayBgm() {
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, "ScreenBitrhdayLoginBonus", HpAcbManager.eBGM_CUE_ID.BGM0004_LOGBO, true, 0L, 0.3f);
    }

    /// <summary>
    /// Runs once per finished load. If a loading screen is present, it shows the count out of the
    /// expected total, e.g. 3 of 7 with one reward, and the finish action fires when the count
    /// reaches the total.
    /// </summary>
    private void UpdateProgress(Action cbFinish) {
        ++mbrLoadingCount;
        //ローディング表示があったらプログレス更新
        if (HpLoadingManager.I != null) {
            HpLoadingManager.SetProgress(mbrLoadingCount, mbrMaxLoadingCount);
        }
        if (cbFinish != null && mbrLoadingCount >= mbrMaxLoadingCount) {
            cbFinish();
        }
    }
}
