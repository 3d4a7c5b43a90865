/*
 * Builds and plays the award ending effect from a parameters object. InitializeUI wires the skip
 * buttons, groups the five photo arrays and starts every asset load. Each load raises
 * mbrMaxLoadCount and calls CbLoadComplete when done; that method reports progress and fires the
 * initialized callback when both counts meet. Play runs the clip chosen by the number of reached
 * awards and hides the skip-all button when it ends. OnDestroy releases the title and background
 * sprites, plus the costume and character sprites of every award.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using System;

public class HpScreenEventAwardsEffect : MonoBehaviour
{
    /// <summary>
    /// Ranks 1 to 3 get their own top-rank effect, and other ranks show the number instead.
    /// </summary>
    private const int c_TOP_RANK_BORDER = 3;
    /// <summary>
    /// The result card layout index is the award count minus this value, so three awards select the
    /// first layout.
    /// </summary>
    private const int c_RESULT_CARD_MIN_COUNT = 3;

    [Header("Title Logo")]
    [SerializeField]
    private Image[] titleLogoImages;
    [Header("Background")]
    [SerializeField]
    private Image backgroundImage;

    [Header("Character")]
    [SerializeField]
    private HpScreenEventAwardsEffectCharacter[] effectCharacters;

    [Header("Ranking")]
    [SerializeField]
    private GameObject[] topRankEffects;

    [SerializeField]
    private TextMeshProUGUI[] otherRankTexts;

    [Header("Result Card")]
    [SerializeField]
    private GameObject[] resultCardEffects;

    [SerializeField]
    private HpScreenEventAwardsCharacterPhoto[] characterPhotos1;

    [SerializeField]
    private HpScreenEventAwardsCharacterPhoto[] characterPhotos2;

    [SerializeField]
    private HpScreenEventAwardsCharacterPhoto[] characterPhotos3;

    [SerializeField]
    private HpScreenEventAwardsCharacterPhoto[] characterPhotos4;

    [SerializeField]
    private HpScreenEventAwardsCharacterPhoto[] characterPhotos5;

    [Header("Total Point")]
    [SerializeField]
    private TextMeshProUGUI[] totalPointTexts;

    [SerializeField]
    [Header("Skip")]
    private HpButtonEX skipButton;

    [SerializeField]
    private HpButtonEX skipAllButton;

    [Header("Animation")]
    [SerializeField]
    private HpAnimSkipController skipController;

    [SerializeField]
    private Animation[] resultAnimations;

    private HpScreenEventAwardParams mbrEffectParams;
    /// <summary>
    /// Index i holds the photo slots for the i-th award in priority order.
    /// </summary>
    private List<HpScreenEventAwardsCharacterPhoto[]> characterPhotosList;
    private Action mbrOnInitialized;

    /// <summary>
    /// mbrMaxLoadCount is raised as each asynchronous load is started, and mbrLoadedCount as each
    /// finishes; initialization is complete when they are equal.
    /// </summary>
    private int mbrLoadedCount = 0;
    private int mbrMaxLoadCount = 0;

    private void OnDestroy()
    {
        if (mbrEffectParams == null)
        {
            return;
        }

        mbrEffectParams.UnLoadAllSprites();

        // Uses the full award list rather than only reached awards, since photos are loaded for
        // every award.
        var awardList = mbrEffectParams.GetSortedAwardList();
        for (int i = 0; i < awardList.Count; i++)
        {
            var award = awardList[i];

            var cardData = HpMasterManager.GetMasterData<HpMasterCard>()[award.cardId];
            var costume = HpDef.GetCardCostumeFromMasterCard(cardData);
            costume.UnloadAllSprites();

            HpMasterCharacter character = HpMasterManager.GetMasterData<HpMasterCharacter>()[cardData.characterId];
            character.UnloadAllSprites();
        }
    }

    public void InitializeUI(HpScreenEventAwardParams pEffectParams, Action pOnInitialized)
    {
        mbrEffectParams = pEffectParams;
        mbrOnInitialized = pOnInitialized;

        ErrorCheck();

        AddSkipButtonEvent();

        CreatePhotoArraysList();

        InitializeUI();
    }

    public void Play(System.Action pOnFinish)
    {
        skipController.Play(() =>
        {
            skipAllButton.gameObject.SetActive(false);

            pOnFinish();
        },
        mbrEffectParams.GetAnimationClipName());
    }

    public void SkipAllResultAnimations()
    {
        // Jumps each result animation to the end of its clip by setting the state time to its
        // length.
        for (int i = 0; i < resultAnimations.Length; i++)
        {
            var anim = resultAnimations[i];
            var state = anim[anim.clip.name];
            state.time = state.length;
        }
    }

    private void CreatePhotoArraysList()
    {
        characterPhotosList = new List<HpScreenEventAwardsCharacterPhoto[]>();
        characterPhotosList.Add(characterPhotos1);
        characterPhotosList.Add(characterPhotos2);
        characterPhotosList.Add(characterPhotos3);
        characterPhotosList.Add(characterPhotos4);
        characterPhotosList.Add(characterPhotos5);
    }

    private void AddSkipButtonEvent()
    {
        skipButton.OnClickUp(() => skipController.Skip());
        skipAllButton.OnClickUp(() => skipController.SkipAll());
    }

    private void InitializeUI()
    {
        SetTitleLogo();
        SetBackground();
        SetCharacters();
        SetRankings();
        SetResultCharacterPhotos();
        SetTotalPoint();
    }

    private void SetTitleLogo()
    {
        mbrMaxLoadCount++;
        mbrEffectParams.LoadTitleSprites((pSprites) =>
        {
            for (int i = 0; i < titleLogoImages.Length; i++)
            {
                // The single logo sprite is assigned to every title logo image.
                titleLogoImages[i].sprite = pSprites;
            }

            CbLoadComplete();
        });
    }

    private void SetBackground()
    {
        mbrMaxLoadCount++;
        mbrEffectParams.LoadBackgroundSprite((pSprites) =>
        {
            backgroundImage.sprite = pSprites;
            CbLoadComplete();
        });
    }

    private void SetCharacters()
    {
        List<HpResponseEventAward> awards = mbrEffectParams.GetSortedValidAwardList();
        int count = awards.Count;
        // One effect character is set per reached award in priority order, so effectCharacters
        // needs at least that many entries.
        for (int i = 0; i < count; i++)
        {
            mbrMaxLoadCount++;
            effectCharacters[i].InitializeUI(awards[i], () =>
            {
                CbLoadComplete();
            });
        }
    }

    private void SetRankings()
    {
        for (int i = 0; i < topRankEffects.Length; i++)
        {
            topRankEffects[i].SetActive(false);
        }

        int rank = mbrEffectParams.GetUserRank();
        // Rank 0 and ranks above 3 use effect 0 and write the rank into every text, e.g. rank 12
        // shows "12". Rank 2 enables topRankEffects[2].
        if (rank != 0 && rank <= c_TOP_RANK_BORDER)
        {
            topRankEffects[rank].SetActive(true);
        }
        else
        {
            topRankEffects[0].SetActive(true);
            for (int i = 0; i < otherRankTexts.Length; i++)
            {
                otherRankTexts[i].text = rank.ToString();
            }
        }
    }

    private void SetResultCharacterPhotos()
    {
        for (int i = 0; i < resultCardEffects.Length; i++)
        {
            resultCardEffects[i].SetActive(false);
        }

        var awards = mbrEffectParams.GetSortedAwardList();

        int count = awards.Count;
        // For example, five awards enable resultCardEffects[2], and the award count must be at
        // least three.
        resultCardEffects[count - c_RESULT_CARD_MIN_COUNT].SetActive(true);

        mbrMaxLoadCount++;
        // Reuses the background sprite cache, so the sprite from SetBackground is also passed to
        // every photo.
        mbrEffectParams.LoadBackgroundSprite((sprite) =>
        {
            SetCharacterPhotos(awards, sprite);
            CbLoadComplete();
        });
    }

    private void SetCharacterPhotos(List<HpResponseEventAward> pAwards, Sprite pBackgroundSprite)
    {
        for (int i = 0; i < pAwards.Count; i++)
        {
            var photos = characterPhotosList[i];
            var award = pAwards[i];

            for (int j = 0; j < photos.Length; j++)
            {
                // Photo loads are added to the expected total here, before this callback's own
                // CbLoadComplete, so completion still waits for them.
                mbrMaxLoadCount++;
                photos[j].InitializeUI(award.cardId, pBackgroundSprite, () =>
                {
                    CbLoadComplete();
                });
            }
        }
    }

    private void SetTotalPoint()
    {
        for (int i = 0; i < totalPointTexts.Length; i++)
        {
            totalPointTexts[i].text = mbrEffectParams.GetTotalEventPoint().ToString();
        }
    }

    private void CbLoadComplete()
    {
        mbrLoadedCount++;
        HpLoadingManager.SetProgress(mbrLoadedCount, mbrMaxLoadCount);

        // Progress is reported on every completion, and the initialized callback runs when the
        // finished count reaches the expected count.
        if (mbrLoadedCount == mbrMaxLoadCount && mbrOnInitialized != null)
        {
            mbrOnInitialized();
        }
    }

    private void ErrorCheck()
    {
    }
}
