/*
 * Plays the event-start promotion effects one promotion at a time and records, in per-user local
 * data, which promotion set IDs have been shown. SetInputParameter must store the promotion list
 * and event type before the screen loads. Awake then registers cbLoading, which requests every
 * image the promotions use and counts completions to drive the loading bar. Start builds the
 * animation objects for the first promotion, and Update steps a state machine: change-card and
 * title animations together, then the reward-card animation, then END. The skip buttons finish the
 * current stage; in END a skip saves the set ID and either rebuilds the animations for the next
 * promotion or requests the my-page screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Serializable record of viewed set IDs, kept as one record per event type under separate keys;
/// the static helpers load it, check it and append to it.
/// </summary>
[System.Serializable]
public class HpEventStartEffectDataStore {
	
	// 開催時演出表示済みのイベントセットIDを保管するキー
	private const string c_VIEWED_MARATHON_SET_ID_KEY = "VIEWED_MARATHON_PROMOTION_DATA_KEY";
    private const string c_VIEWED_CYCLE_SET_ID_KEY = "VIEWED_CYCLE_PROMOTION_DATA_KEY";

	// 指定したIDが開催時演出表示済みか確認する
    public static bool IsViewedSetId( int sId, eEVENT_TYPE eType ) {
		
		// For event types other than MARATHON and CYCLE the data stays null, so the result is
		// false; it is also false when nothing has been saved yet.
		HpEventStartEffectDataStore data = null;
        if( eType == eEVENT_TYPE.MARATHON ) {
            data = HpLocalDataManager.LoadUserClass<HpEventStartEffectDataStore>( c_VIEWED_MARATHON_SET_ID_KEY );
        }
        else if( eType == eEVENT_TYPE.CYCLE ) {
            data = HpLocalDataManager.LoadUserClass<HpEventStartEffectDataStore>( c_VIEWED_CYCLE_SET_ID_KEY );
        }
		return data != null && data.viewedSetId != null && data.viewedSetId.Contains( sId );
	}
	
	// 指定したIDを開催時演出表示済みに追加する
    public static void SaveEffectSetIdToLocal( int sId, eEVENT_TYPE eType ) {
		
		HpEventStartEffectDataStore data = null;
        if( eType == eEVENT_TYPE.MARATHON ) {
            data = HpLocalDataManager.LoadUserClass<HpEventStartEffectDataStore>( c_VIEWED_MARATHON_SET_ID_KEY );
        }
        else if( eType == eEVENT_TYPE.CYCLE ) {
            data = HpLocalDataManager.LoadUserClass<HpEventStartEffectDataStore>( c_VIEWED_CYCLE_SET_ID_KEY );
        }
        // With nothing stored, a fresh instance starts with an empty array, so ToList below always
        // has an array to copy.
        if( data == null ){
            data = new HpEventStartEffectDataStore();
        }
		// Copy, append only if missing, then store back: saving 5 onto [3,5] leaves [3,5], while
		// saving 7 gives [3,5,7].
		var viewedSetIds = data.viewedSetId.ToList();
		if( !viewedSetIds.Contains( sId ) ) {
			viewedSetIds.Add( sId );
		}
		data.viewedSetId = viewedSetIds.ToArray();

        // Other event types are loaded into a new instance but never saved.
        if( eType == eEVENT_TYPE.MARATHON ) {
            HpLocalDataManager.SaveUserClass( data, c_VIEWED_MARATHON_SET_ID_KEY );
        }
        else if( eType == eEVENT_TYPE.CYCLE ) {
            HpLocalDataManager.SaveUserClass( data, c_VIEWED_CYCLE_SET_ID_KEY );
        }
	}

    /// <summary>
    /// Starts as an empty array so a new record is never null here; IsViewedSetId still checks
    /// loaded data for null.
    /// </summary>
    [SerializeField] public int[] viewedSetId = new int[0];
}

public class HpScreenEventStartEffect : MonoBehaviour {
    
    public HpScreen thisScreen;
    public Transform effectParent;
    /// <summary>
    /// skipBtn finishes the current stage; skipAllBtn jumps straight to END for the current
    /// promotion.
    /// </summary>
    public HpButtonEX skipBtn;
    public Image bgImage;
    public HpButtonEX skipAllBtn;

    [Header( "START ANIMATION" )]
    public GameObject titleAnimPrefab;
    [Header( "CHANGE CARD ANIMATION" )]
    public GameObject[] changeCardAnimPrefabs;
    [Header( "REWARD CARD ANIMATION" )]
    public GameObject[] rewardCardAnimPrefabs;
    [Header( "FADE ANIMATION" )]
    public GameObject fadeAnimPrefab;

    [Header( "CHARACTER LABEL" )]
    public Sprite[] characterLabelSprites;

    /// <summary>
    /// Each *_ANIM state lasts one Update: it starts its animation and moves to the matching WAIT
    /// state, which polls IsPlaying. END does nothing until a skip press.
    /// </summary>
    enum eANIM_STATE { 
        CHANGE_CARD_ANIM,
        CHANGE_CARD_WAIT_ANIM,
        REWARD_CARD_ANIM,
        REWARD_CARD_WAIT_ANIM,
        END
    }
    HpScreenEventStartEffectTitle mbrTitleAnim;
    HpScreenEventStartEffectChangeCard mbrChangeCardAnim;
    HpScreenEventStartEffectRewardCard mbrRewardCardAnim;
    HpAnimSkipController mbrFadeAnim;
    /// <summary>
    /// Defaults to CHANGE_CARD_ANIM, the first enum value, so the first Update after Start begins
    /// playback without an explicit assignment.
    /// </summary>
    eANIM_STATE mbrAnimState;

    /// <summary>
    /// Index into s_EVENT_PROMOTIONS of the promotion being shown; starts at 0 and only cbSkip
    /// advances it.
    /// </summary>
    int mbrPromotionIndex;
    /// <summary>
    /// Static so SetInputParameter can fill it before any instance exists.
    /// </summary>
    static List<HpResponseEventPromotion> s_EVENT_PROMOTIONS;
    int mbrCurrentLoadingCount;
    /// <summary>
    /// Total requests issued by cbLoading; mbrCurrentLoadingCount counts the callbacks that have
    /// returned.
    /// </summary>
    int mbrLoadingCount;
    static eEVENT_TYPE s_EVENT_TYPE;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the change-card animation uses it to start the fade,
    /// and the reward-card data uses it for label sprites.
    /// </summary>
    public static HpScreenEventStartEffect I = null;

    void Awake() {

        I = this;

        HpLoadingManager.SetLoadingProcessOnAwake(cbLoading);
    }

    void OnDestroy() {

        // Releases the background image and all card sprites of every promotion when the screen is
        // destroyed.
        for( int i = 0; i < s_EVENT_PROMOTIONS.Count; i ++ ) {
            var promotion = s_EVENT_PROMOTIONS[i];
            // 背景画像解放
            promotion.UnloadImage();
            // カードスプライト解放
            for( int j = 0; j < promotion.cards.Length; j ++ ) {
                promotion.cards[j].UnloadSprite();
            }
        }

        I = null;
    }

	// Use this for initialization
	void Start () {

        ErrorCheck();

        // mbrPromotionIndex is still 0 here, so the first promotion is built.
        CreateAnimation( mbrPromotionIndex );
        SetAnimationData( mbrPromotionIndex );

        // Registers an empty handler so the back key has no effect during the effect.
        thisScreen.OnBackKeyPressed( () => { 
            // なにもしない
        });

        skipBtn.OnClickUp( cbSkip );
        skipAllBtn.OnClickUp( () => {
            // Setting END first makes cbSkip take its END branch, which records the set ID and
            // moves on. Once the state is already END, the press is ignored.
            if( mbrAnimState != eANIM_STATE.END ) {
                mbrAnimState = eANIM_STATE.END;
                cbSkip();
            }
        });

        HpUIAudioPlayer.PlayBgmAfterLoading( HpUIAudioPlayer.eBGM_TYPE.BGM, this.gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0004_LOGBO, true, 0L, 0.3f );
	}

    /// <summary>
    /// Must be called before this screen loads, because the loading callback and Start both read
    /// these statics.
    /// </summary>
    public static void SetInputParameter( List<HpResponseEventPromotion> pResponse, eEVENT_TYPE eEventType ) {
        s_EVENT_PROMOTIONS = pResponse;
        s_EVENT_TYPE = eEventType;
    }

    public void StartFadeAnimation() {
        mbrFadeAnim.gameObject.SetActive( true );
        mbrFadeAnim.Play();
    }

	// Update is called once per frame
	void Update () {

		switch( mbrAnimState )
		{
		case eANIM_STATE.CHANGE_CARD_ANIM:
            // The skip-all button is shown only while a promotion's animations run and is hidden
            // again when the reward animation ends.
            skipAllBtn.gameObject.SetActive( true );
			mbrAnimState = eANIM_STATE.CHANGE_CARD_WAIT_ANIM;
            mbrChangeCardAnim.Play();
			mbrTitleAnim.Play();
			break;
		case eANIM_STATE.CHANGE_CARD_WAIT_ANIM:
			// Waits for both animations; the reward-card object was created inactive and is only
			// shown now.
			if( !mbrChangeCardAnim.IsPlaying() && !mbrTitleAnim.IsPlaying() ) {
				mbrAnimState = eANIM_STATE.REWARD_CARD_ANIM;
                mbrTitleAnim.gameObject.SetActive( false );
                mbrChangeCardAnim.gameObject.SetActive( false );
                mbrRewardCardAnim.gameObject.SetActive( true );
			}
			break;
        case eANIM_STATE.REWARD_CARD_ANIM:
			mbrAnimState = eANIM_STATE.REWARD_CARD_WAIT_ANIM;
            mbrRewardCardAnim.Play();
			break;
		case eANIM_STATE.REWARD_CARD_WAIT_ANIM:
			if( !mbrRewardCardAnim.IsPlaying() ) {
                skipAllBtn.gameObject.SetActive( false );
				mbrAnimState = eANIM_STATE.END;
			}
			break;
		}
	}

    void ErrorCheck() {
        
    }

    /// <summary>
    /// The third Create argument sets whether the object starts active: change-card and title start
    /// active, reward-card and fade start inactive.
    /// </summary>
    void CreateAnimation( int sIndex ) {
        var rewardCards = s_EVENT_PROMOTIONS[sIndex].cards;
        // Prefab arrays are indexed by count minus one, so 3 cards pick element 2; a promotion
        // with no cards gives index -1, one with no pickup cards below takes the first prefab.
        int rewardCardCount = rewardCards.Length - 1;
        mbrChangeCardAnim = HpDef.Create<HpScreenEventStartEffectChangeCard>( changeCardAnimPrefabs[rewardCardCount], effectParent, true );
        
        // Example: 4 cards of which 2 are pickups gives change-card prefab 3 and reward prefab 1.
        int pickupCardCount = Mathf.Max( rewardCards.Count( pCard => pCard.isPickup ) - 1, 0 );
        mbrRewardCardAnim = HpDef.Create<HpScreenEventStartEffectRewardCard>( rewardCardAnimPrefabs[pickupCardCount], effectParent, false );
        
        mbrTitleAnim = HpDef.Create<HpScreenEventStartEffectTitle>( titleAnimPrefab, effectParent, true );
        mbrFadeAnim = HpDef.Create<HpAnimSkipController>( fadeAnimPrefab, effectParent, false );
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame; CreateAnimation replaces these references
    /// straight after.
    /// </summary>
    void ClearAnimation() {
        Destroy( mbrChangeCardAnim.gameObject );
        Destroy( mbrRewardCardAnim.gameObject );
        Destroy( mbrTitleAnim.gameObject );
        Destroy( mbrFadeAnim.gameObject );
    }

    /// <summary>
    /// Each widget receives the promotion and assigns its sprites in callbacks; a missing bgImage
    /// just skips the background.
    /// </summary>
    void SetAnimationData( int sPromotionIndex ) {
        s_EVENT_PROMOTIONS[sPromotionIndex].GetBgImage(
        (Sprite pSprite ) => {
            if( bgImage != null ) {
                bgImage.sprite = pSprite;
                bgImage.SetNativeSize();
            }
        });

        mbrTitleAnim.SetData( s_EVENT_PROMOTIONS[sPromotionIndex] );
        mbrChangeCardAnim.SetData( s_EVENT_PROMOTIONS[sPromotionIndex] );
        mbrRewardCardAnim.SetData( s_EVENT_PROMOTIONS[sPromotionIndex] );
    }

    /// <summary>
    /// In the WAIT states a press skips whatever is still playing, so the next Update moves on; in
    /// the one-frame ANIM states only the fade is affected.
    /// </summary>
    void cbSkip() {

        switch( mbrAnimState )
        {
        case eANIM_STATE.CHANGE_CARD_WAIT_ANIM:
            if( mbrTitleAnim.IsPlaying() ) {
                mbrTitleAnim.Skip();
            }
            if( mbrChangeCardAnim.IsPlaying() ) {
                mbrChangeCardAnim.Skip();
            }
            break;
        case eANIM_STATE.REWARD_CARD_WAIT_ANIM:
            if( mbrRewardCardAnim.IsPlaying() ) {
                mbrRewardCardAnim.Skip();
            }
            break;
        case eANIM_STATE.END:

            // The ID is saved before the index is incremented, so the recorded ID belongs to the
            // promotion that was just shown.
            if( mbrPromotionIndex < s_EVENT_PROMOTIONS.Count ) {
                HpUIAudioPlayer.StopSe(0.0f, HpAnimPlayer.eEASETYPE.EASE_IN);
                if( s_EVENT_TYPE == eEVENT_TYPE.MARATHON ) {
                    HpEventStartEffectDataStore.SaveEffectSetIdToLocal( s_EVENT_PROMOTIONS[mbrPromotionIndex].id, s_EVENT_TYPE );
                }
                else if( s_EVENT_TYPE == eEVENT_TYPE.CYCLE ) {
                    HpEventStartEffectDataStore.SaveEffectSetIdToLocal( s_EVENT_PROMOTIONS[mbrPromotionIndex].id, s_EVENT_TYPE );
                }
                mbrPromotionIndex ++;
            }

            // Example: with 2 promotions, finishing the second makes the index 2, and 2 >= 2
            // leaves for my page.
            if( mbrPromotionIndex >= s_EVENT_PROMOTIONS.Count ) {
                HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
            }
            else {
                ClearAnimation();
                CreateAnimation( mbrPromotionIndex );
                SetAnimationData( mbrPromotionIndex );
                // Resetting the state makes the next Update start the new promotion's animations.
                mbrAnimState = eANIM_STATE.CHANGE_CARD_ANIM;
            }
            break;
        }

        // The fade is skipped on every press, whatever the state.
        if( mbrFadeAnim.IsPlaying() ) {
            mbrFadeAnim.Skip();
        }
    }

    /// <summary>
    /// Issues four promotion images plus five per card, incrementing the total before each request.
    /// For example, 2 promotions with 3 cards each give 2 × (4 + 15) = 38 requests.
    /// </summary>
    void cbLoading() {

        for( int i = 0; i < s_EVENT_PROMOTIONS.Count; i ++ ) {
            var promotion = s_EVENT_PROMOTIONS[i];

            // ロゴ
            mbrLoadingCount ++;
            promotion.GetLogoImage( cbEndLoading );

            // 背景
            mbrLoadingCount ++;
            promotion.GetBgImage( cbEndLoading );

            // サマリー
            mbrLoadingCount ++;
            promotion.GetSummaryImage( cbEndLoading );

            // ピックアップ画像
            mbrLoadingCount ++;
            promotion.GetAppealImage( cbEndLoading );

            // カードスプライト毎に
            for( int j = 0; j < promotion.cards.Length; j ++ ) {
                // マスターデータ
                promotion.cards[j].LoadMasterData();

                // 変化前カードスプライト
                var beforeCostume = promotion.cards[j].GetBeforeCardCostume();
                mbrLoadingCount ++;
                beforeCostume.GetSpriteFullScreen( cbEndLoading );
                mbrLoadingCount ++;
                beforeCostume.GetSpriteStanding( cbEndLoading );

                // 変化後カードスプライト
                var afterCostume = promotion.cards[j].GetAfterCardCotume();
                mbrLoadingCount ++;
                afterCostume.GetSpriteFullScreen( cbEndLoading );
                mbrLoadingCount ++;
                afterCostume.GetSpriteStanding( cbEndLoading );

                // 報酬ラベル
                mbrLoadingCount ++;
                promotion.cards[j].GetRewardLabelImage( cbEndLoading );
            }
        }
    }

    /// <summary>
    /// The sprite is ignored; each return bumps the progress, and loading ends once returns reach
    /// the total.
    /// </summary>
    void cbEndLoading( Sprite pSprite ) {
        mbrCurrentLoadingCount ++;
        HpLoadingManager.SetProgress( mbrCurrentLoadingCount, mbrLoadingCount );
        if( mbrCurrentLoadingCount >= mbrLoadingCount ) {
            HpLoadingManager.EndLoading();
        }
    }
}
