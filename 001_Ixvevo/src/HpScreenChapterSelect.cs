/*
 * Drives a vertical chapter picker in which list items ask this screen, through the static
 * instance, for their chapter data, the unit artwork and the arrow states. Start loads chapters
 * that have released quests, builds logo and unit sprite lists that line up with them by index,
 * creates one scroll item per chapter and scrolls to a saved or tutorial-chosen chapter. Every
 * frame, Update applies any arrow-button scroll animation, turns item snapping on or off by scroll
 * speed, and refreshes the moving, top and bottom flags. The items read those flags back while
 * they scroll.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class HpScreenChapterSelect : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so callers see null once this screen is gone.
    /// </summary>
    public static HpScreenChapterSelect I = null;

    /// <summary>
    /// Distances, in item heights from the centre, where the unit image starts and ends fading;
    /// Start also passes the start value to the BGM call.
    /// </summary>
    private const float c_LENGTH_START_FADE = 0.3f;
    private const float c_LENGTH_END_FADE = 0.7f;

    public HpSwitchListItem switchListItem;

    public Image          imageSelectedUnitA;
    public Image          imageSelectedUnitB;
    public Image          imageGoToNext;
    public HpButton       buttonScrollPrev;
    public HpButton       buttonScrollNext;
    public ScrollRect     scrollRect;
    public HpScrollList   scrollList;

	public HpTextLocalization textDescription;

    public Sprite         defaultLogoSprite;
    public Sprite         goToSelectEpisodeSprite;
    public Sprite         goToSelectIdolSprite;
    /// <summary>
    /// Above this absolute vertical scroll speed, item snapping is switched off in Update.
    /// </summary>
    public float          snapItemBorderVelocity;
    
    [HideInInspector]
    public bool isScrollMoving = false;
    [HideInInspector]
    public bool isScrollTop = false;
    [HideInInspector]
    public bool isScrollBottom = false;

    private readonly Vector3 c_UNIT_IMAGE_OFFSET = new Vector3(-45.0f, 0.0f, 0.0f);
    private readonly Vector3 c_SCROLL_LIST_OFFSET = new Vector3(-20.0f, 0.0f, 0.0f);
	private readonly Vector3 c_LESSON_IMAGE_OFFSET = new Vector3(30.0f, 0.0f, 0.0f);

    //TUTORIAL CODE=====================================================
    public HpScreenTutorialChapterSelect chapterSelectTutorialManager = null;
    //==================================================================
    
    private List<HpMasterMainChapter> mbrMasterChapters;
    /// <summary>
    /// Both sprite lists hold one entry per chapter, in the same reversed order as
    /// mbrMasterChapters.
    /// </summary>
    private List<Sprite>              mbrLogoSprites;
    private List<Sprite>              mbrUnitSprites;

    /// <summary>
    /// Moves the content's y position when an arrow button is pressed, separately from drag
    /// scrolling.
    /// </summary>
    private HpValueAnimator           mbrValueAnimator;
    private RectTransform             mbrScrollContent;
    private HpScrollItem              mbrScrollItem;
    
    public void Awake()
    {
        I = this;
    }

    public void OnDestroy()
    {
        // Releases the "PRODUCE" local data group, which Start reads the saved unit id from.
        HpLocalDataManager.Unload("PRODUCE");
        I = null;
    }

    public void Start()
    {
        SetMasterChapters();

        // With zero or one chapter there is nothing to scroll to, so both arrows are hidden and no
        // click handlers are registered.
        if (mbrMasterChapters.Count <= 1)
        {
            buttonScrollNext.gameObject.SetActive(false);
            buttonScrollPrev.gameObject.SetActive(false);
        }
        else
        {
            buttonScrollNext.OnClickUp(CbScrollNext);
            buttonScrollPrev.OnClickUp(CbScrollPrev);
        }

        SetLogoSprites();
        SetUnitSprites();
        SetButtonSprite();
        SetDescriptionText();

        // One scroll item per chapter; each item later gets its data through SetChapterItem using
        // its item index.
        scrollList.itemNumPerGroup = mbrMasterChapters.Count;
        scrollList.Create(0);

        mbrValueAnimator = new HpValueAnimator();
        mbrScrollContent = scrollRect.content;
        mbrScrollItem = scrollList.itemToClone;

        int sInitUnitId = 0;
        //TUTORIAL CODE========================================================================================
        if (HpTutorialManager.IsInTutorial())
        {
            // In the first-scout tutorial the list starts on the last chapter after the reverse.
            // In the other tutorial case sInitUnitId stays 0, so the position is set only if some
            // chapter's keyId is 0.
            if (HpScreenProduceSelectGroup.I.IsFirstIdolScout())
            {
                sInitUnitId = (int)mbrMasterChapters.Last().keyId;
                imageSelectedUnitA.transform.localPosition += c_UNIT_IMAGE_OFFSET;
                imageSelectedUnitB.transform.localPosition += c_UNIT_IMAGE_OFFSET;
                scrollList.transform.localPosition += c_SCROLL_LIST_OFFSET;
            }
            else if (HpScreenProduceSelectGroup.I.IsTutorialProduceSelect() && HpIphoneXJudger.IsIphoneX())
            {
                imageSelectedUnitA.transform.localPosition += c_LESSON_IMAGE_OFFSET;
                imageSelectedUnitB.transform.localPosition += c_LESSON_IMAGE_OFFSET;
                scrollList.transform.localPosition += c_SCROLL_LIST_OFFSET;
            }
        }
        else
        //====================================================================================================
        {
            // Restores the saved unit id, falling back to the last chapter's keyId if nothing is
            // stored.
            sInitUnitId = HpLocalDataManager.Get<int>("UNIT_ID", (int)mbrMasterChapters.Last().keyId, "PRODUCE");
        }

        int sMainIndex = mbrMasterChapters.FindIndex(p => (int)p.keyId == sInitUnitId);
        if (sMainIndex != -1)
        {
            SetScrollPosition(sMainIndex);
        }

        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.PRODUCE, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0015_STORY, true, 0, c_LENGTH_START_FADE);
        // A one-shot handler: it runs the tutorial check after the switch-in ends, then clears
        // itself so later switches don't repeat it.
        switchListItem.OnSwitchInEnd = () =>
        {
            chapterSelectTutorialManager.TutorialCheck();
            switchListItem.OnSwitchInEnd = null;
        };
    }

    public void Update()
    {
        mbrValueAnimator.MainUpdate();
        // Writes only the y position while the arrow animation runs, so drag scrolling keeps
        // control at other times.
        if (!mbrValueAnimator.IsEnd())
        {
            mbrScrollContent.localPosition = new Vector3(mbrScrollContent.localPosition.x, mbrValueAnimator.GetResultFloat(), mbrScrollContent.localPosition.z);
        }

        // Snapping is on only when speed is strictly between -snapItemBorderVelocity and
        // +snapItemBorderVelocity; for example, with a border of 50, a velocity of -60 disables
        // it.
        if (scrollRect.velocity.y <= -snapItemBorderVelocity || snapItemBorderVelocity <= scrollRect.velocity.y)
        {
            scrollList.isSnapItem = false;
        }
        else
        {
            scrollList.isSnapItem = true;
        }

        // Rounding treats a small drift as stopped; for example, 0.4 rounds to 0. Item buttons and
        // the arrows ignore input while this is true.
        isScrollMoving = (Mathf.Round(scrollRect.velocity.y) != 0);
        // The top is the first item centred at heightY/2; the bottom is the last item centred at
        // sizeDelta.y - heightY/2. Each check allows 1 unit of slack.
        isScrollTop = (mbrScrollContent.localPosition.y <= mbrScrollItem.heightY / 2.0f + 1.0f);
        isScrollBottom = (mbrScrollContent.localPosition.y >= mbrScrollContent.sizeDelta.y - mbrScrollItem.heightY / 2.0f - 1.0f);
    }

    public void SetChapterItem(int sIndex, HpScreenChapterSelectListItem pItem)
    {
        pItem.SetChapter(mbrMasterChapters[sIndex], mbrLogoSprites[sIndex]);
    }

    public void UpdateScroolViewArrows(int sIndex)
    {
        buttonScrollNext.gameObject.SetActive(sIndex + 1 < mbrMasterChapters.Count);
        buttonScrollPrev.gameObject.SetActive(sIndex > 0);
    }

    /// <summary>
    /// Called every frame by each visible item with its distance from centre. Even indices use
    /// image A and odd indices use image B, so neighbouring chapters fade across two separate
    /// images.
    /// </summary>
    public void SetUnitImage(int sIndex, float fLengthFromCenter)
    {
        // At either end of the list the end chapter is shown fully and the other image is hidden,
        // whatever its distance.
        if (isScrollTop && sIndex == 0 ||
            isScrollBottom && sIndex == mbrMasterChapters.Count - 1)
        {
            if (sIndex % 2 == 0)
            {
                imageSelectedUnitA.sprite = mbrUnitSprites[sIndex];
                imageSelectedUnitA.color = new Color(imageSelectedUnitA.color.r, imageSelectedUnitA.color.g, imageSelectedUnitA.color.b, 1.0f);
                imageSelectedUnitB.color = new Color(imageSelectedUnitB.color.r, imageSelectedUnitB.color.g, imageSelectedUnitB.color.b, 0.0f);
            }
            else
            {
                imageSelectedUnitB.sprite = mbrUnitSprites[sIndex];
                imageSelectedUnitB.color = new Color(imageSelectedUnitB.color.r, imageSelectedUnitB.color.g, imageSelectedUnitB.color.b, 1.0f);
                imageSelectedUnitA.color = new Color(imageSelectedUnitA.color.r, imageSelectedUnitA.color.g, imageSelectedUnitA.color.b, 0.0f);
            }
        }
        else if (fLengthFromCenter < 1.3f)
        {
            float sEachAlpha = 0f;
            if (fLengthFromCenter < c_LENGTH_START_FADE)
            {
                sEachAlpha = 1.0f;
            }
            else if (fLengthFromCenter < c_LENGTH_END_FADE)
            {
                // Alpha runs linearly from 1 to 0 between 0.3 and 0.7; for example, f = 0.5 gives
                // (1 - 0.5 - 0.3) / 0.4 = 0.5. From 0.7 up to 1.3 it stays 0, and at 1.3 or more
                // this item changes nothing.
                sEachAlpha = (1f - fLengthFromCenter - c_LENGTH_START_FADE) / (c_LENGTH_END_FADE - c_LENGTH_START_FADE);
            }

            Image glImageUnit = null;
            if (sIndex % 2 == 0)
            {
                glImageUnit = imageSelectedUnitA;
            }
            else
            {
                glImageUnit = imageSelectedUnitB;
            }

            // Only this item's parity image is updated; the other image keeps whatever a
            // neighbouring item last set.
            glImageUnit.sprite = mbrUnitSprites[sIndex];
            glImageUnit.color = new Color(glImageUnit.color.r, glImageUnit.color.g, glImageUnit.color.b, sEachAlpha);
        }
    }

    private void SetMasterChapters()
    {
        mbrMasterChapters = HpScreenProduceSelectGroup.I.GetChaptersWhichHaveReleasedQuests();
        // Reverses the order the group returned, so Last() elsewhere is the group's first chapter.
        mbrMasterChapters.Reverse();
    }

    private void SetButtonSprite()
    {
        if (HpScreenProduceSelectGroup.I.IsFirstIdolScout())
        {
            imageGoToNext.sprite = goToSelectIdolSprite;
            imageGoToNext.SetNativeSize();
        }
        else
        {
            imageGoToNext.sprite = goToSelectEpisodeSprite;
            imageGoToNext.SetNativeSize();
        }
    }

    private void SetLogoSprites()
    {
        mbrLogoSprites = mbrMasterChapters.Select(
            chapter =>
            {
                // LINQ First throws if no logo entry has the chapter's keyId, so every chapter
                // needs a logo.
                return HpScreenProduceSelectGroup.I.logoSprites.First(kvp => kvp.Key == (int)chapter.keyId).Value; 
            }).ToList();
    }

    private void SetUnitSprites()
    {
        // In first-scout mode unit sprites are matched by the chapter's unitId; otherwise they are
        // matched by keyId.
        if (HpScreenProduceSelectGroup.I.IsFirstIdolScout())
        {
            mbrUnitSprites = mbrMasterChapters.Select(
                chapter =>
                {
                    return HpScreenProduceSelectGroup.I.unitSprites.First(kvp => kvp.Key == chapter.unitId).Value;
                }).ToList();
        }
        else
        {
            mbrUnitSprites = mbrMasterChapters.Select(
                chapter =>
                {
                    return HpScreenProduceSelectGroup.I.unitSprites.First(kvp => kvp.Key == (int)chapter.keyId).Value;
                }).ToList();
        }
    }

    private void SetDescriptionText()
    {
        if (HpScreenProduceSelectGroup.I.IsFirstIdolScout())
        {
            textDescription.SetCode("produce/please_select_unit");
        }
        else
        {
            textDescription.SetCode("produce/prease_select_episode");
        }
    }

    private void SetScrollPosition(int sItemIndex)
    {
        // Centres item i at y = heightY * (i + 0.5); for example, heightY 100 and index 2 give
        // 250. This matches the half-height bounds of the top and bottom checks.
        mbrScrollContent.localPosition = new Vector3(mbrScrollContent.localPosition.x, mbrScrollItem.heightY * (sItemIndex + 1) - mbrScrollItem.heightY / 2.0f, mbrScrollContent.localPosition.z);
    }

    private void CbScrollNext()
    {
        // Starts a one-item step only when no animation is running, the drag has stopped and the
        // list isn't already at the end.
        if (mbrValueAnimator.IsEnd() && !isScrollMoving && !isScrollBottom)
        {
            mbrValueAnimator.Animate(mbrScrollContent.localPosition.y, mbrScrollContent.localPosition.y + mbrScrollItem.heightY, 0.1f, HpAnimPlayer.eEASETYPE.EASE_OUT, 4.0f);
        }
    }

    private void CbScrollPrev()
    {
        if (mbrValueAnimator.IsEnd() && !isScrollMoving && !isScrollTop)
        {
            mbrValueAnimator.Animate(mbrScrollContent.localPosition.y, mbrScrollContent.localPosition.y - mbrScrollItem.heightY, 0.1f, HpAnimPlayer.eEASETYPE.EASE_OUT, 4.0f);
        }
    }
}
