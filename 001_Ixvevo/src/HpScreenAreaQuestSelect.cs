/*
 * HpScreenAreaQuestSelect.cs
 * Area quest select screen.
 */

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Area quest select screen class.
/// </summary>
public class HpScreenAreaQuestSelect : MonoBehaviour
{
    #region Static variables.
    /// <summary>Instance pointer for reference by other scripts.</summary>
    public static HpScreenAreaQuestSelect I = null;

    /// <summary>Chapter ID.</summary>
    static int s_chapterId = 0;
    #endregion // Static variables.

    #region Public variables.
    /// <summary>Switch list item.</summary>
    public HpSwitchListItem switchListItem = null;

    /// <summary>Button to scroll screen.</summary>
    public HpButton buttonScrollPrev = null;

    /// <summary>Button to scroll screen.</summary>
    public HpButton buttonScrollNext = null;

    /// <summary>Scroll rect parent to story scroll.</summary>
    public ScrollRect storyRect = null;

    /// <summary>Story scroll list.</summary>
    public HpScrollList storyScroll = null;

    /// <summary>Quest scroll list.</summary>
    public HpScrollList questScroll = null;

    /// <summary>Default story sprite.</summary>
    public Sprite defaultStorySprite = null;

    /// <summary>Snap list item border value.</summary>
    public float snapItemBorderVelocity = 0.0001f;

    /// <summary>Whether the story is scrolling.</summary>
    [HideInInspector]
    public bool isScrollMoving = false;

    /// <summary>Whether scrolled top.</summary>
    [HideInInspector]
    public bool isScrollTop = false;

    /// <summary>Whether scrolled bottom.</summary>
    [HideInInspector]
    public bool isScrollBottom = false;

    /// <summary>Tutorial pointer target.</summary>
    public GameObject tutorialPointerTarget = null;
    #endregion // Public variables.

    #region Private variables.
    /// <summary>Selected index.</summary>
    int mbrSelectedIndex = 0;

    /// <summary>List of master main area.</summary>
    List<HpMasterMainArea> mbrMasterAreas = null;

    /// <summary>List of quest.</summary>
    List<HpMasterMainQuest> mbrMasterQuests = null;

    /// <summary>List of sprite.</summary>
    List<Sprite> mbrAreaSprites = null;

    /// <summary>Value animator.</summary>
    HpValueAnimator mbrValueAnimator = null;

    /// <summary>RectTransform of scrolling content.</summary>
    RectTransform mbrScrollContent = null;

    /// <summary>Item to scroll content.</summary>
    HpScrollItem mbrScrollItem = null;
    #endregion // Private variables.

    #region MonoBehaviour functions.
    /// <summary>Called when script instance wakes up.</summary>
    public void Awake()
    {
        I = this;
    }
    
    /// <summary>OnDestroy this instance.</summary>
    public void OnDestroy()
    {
        // The chapter is cleared on destroy so the next screen instance does not reuse a stale
        // chapter unless SetInputParam is called again.
        s_chapterId = 0;
        I = null;
    }

    /// <summary>Start is called on the frame when a script is enabled.</summary>
    void Start()
    {
        // Init must run before Reset because Reset creates the scrolls whose items call back into
        // this screen.
        Init();
        Reset();
        if (HpTutorialManager.IsInTutorial()) {
            HpTutorialManager.I.ShowFocusingPointer(tutorialPointerTarget, Vector3.up);
        }
    }

    /// <summary>Update this instance.</summary>
    void Update()
    {
        // While the prev/next animation runs it drives the content y directly, overriding the
        // scroll rect for that frame.
        mbrValueAnimator.MainUpdate();
        if (!mbrValueAnimator.IsEnd()) {
            mbrScrollContent.localPosition = new Vector3(
                mbrScrollContent.localPosition.x,
                mbrValueAnimator.GetResultFloat(),
                mbrScrollContent.localPosition.z
            );
        }

        // Snap permission.
        if (storyRect.velocity.y <= -snapItemBorderVelocity ||
            snapItemBorderVelocity <= storyRect.velocity.y) {
            // Snapping is allowed only when vertical velocity lies strictly inside
            // (-snapItemBorderVelocity, snapItemBorderVelocity), so a fling is not cut short.
            storyScroll.isSnapItem = false;
        } else {
            storyScroll.isSnapItem = true;
        }

        // Rounding treats speeds below 0.5 units per second as stopped, so tiny residual drift
        // does not block the buttons.
        isScrollMoving = !(Mathf.Round(storyRect.velocity.y) == 0f);
        // Top means within half an item height plus 1 unit of zero; for a 200 high item, y at or
        // below 101.
        isScrollTop = (mbrScrollContent.localPosition.y <=
            (mbrScrollItem.heightY / 2) + 1f);
        // Bottom mirrors top: y at or above content height minus half an item minus 1.
        isScrollBottom = (mbrScrollContent.localPosition.y >=
            mbrScrollContent.sizeDelta.y - (mbrScrollItem.heightY / 2) - 1f);

        // Cost coefficients are not refreshed during the tutorial, matching the fixed ap shown
        // there.
        if (HpTutorialManager.IsInTutorial()) {
            return;
        }
        // When the coefficient cache changes, the quest list is rebuilt so the displayed costs are
        // recalculated.
        if (HpAPICacheData.GetQuestCoefficientsCache().CheckUpdate()) {
            HpAPICacheData.GetQuestCoefficientsCache().ResetData();
            CreateQuestScroll();
        }
    }
    #endregion // MonoBehaviour functions.

    #region Public functions.
    /// <summary>Set input param.</summary>
    /// <param name="chapterId">Chapter ID.</param>
    public static void SetInputParam(int chapterId)
    {
        // Must be called before this screen starts; Reset filters areas and quests by this value.
        s_chapterId = chapterId;
    }

    /// <summary>Sets the selected story index and update quest list.</summary>
    /// <param name="index">Index.</param>
    public void SetSelectedStoryIndex(int index)
    {
        // Called every frame by the centered story item, so the early return keeps the quest list
        // from being rebuilt each frame.
        if (mbrSelectedIndex == index) {
            return;
        }
        mbrSelectedIndex = index;
        CreateQuestScroll();
    }

    /// <summary>Sets the story item.</summary>
    /// <param name="index">Index.</param>
    /// <param name="storyItem">story list item.</param>
    public void SetStoryItem(int index, HpScreenAreaQuestSelectStoryListItem storyItem)
    {
        // Index is the story scroll item index and matches the order of mbrMasterAreas and
        // mbrAreaSprites, which are built together.
        storyItem.SetStory(mbrMasterAreas[index], mbrAreaSprites[index]);
    }

    /// <summary>Sets the quest item.</summary>
    /// <param name="index">Index.</param>
    /// <param name="questItem">quest list item.</param>
    public void SetQuestItem(int index, HpScreenAreaQuestSelectQuestListItem questItem)
    {
        // Index follows the reversed quest list built in CreateQuestScroll.
        questItem.SetQuest(mbrMasterQuests[index]);
    }
    #endregion // Public functions.

    #region Private functions.
    /// <summary>Initialize this instance.</summary>
    void Init()
    {
        // Created before Update first runs, since Update uses it unguarded.
        mbrValueAnimator = new HpValueAnimator();
        mbrScrollContent = storyRect.content;
        mbrScrollItem = storyScroll.itemToClone;

        // Add callback to each button.
        buttonScrollPrev.OnClickUp(CbScrollPrev);
        buttonScrollNext.OnClickUp(CbScrollNext);

        // Set the reset function to onSwitchInStart.
        switchListItem.OnSwitchInStart = Reset;

        // The bool and the two numbers go to the audio player unchanged; their meaning lies in
        // that call.
        HpUIAudioPlayer.PlayBgmAfterLoading(
            HpUIAudioPlayer.eBGM_TYPE.PRODUCE,
            gameObject.name,
            HpAcbManager.eBGM_CUE_ID.BGM0015_STORY,
            true,
            0,
            0.3f
        );
    }

    /// <summary>Reset this instance.</summary>
    void Reset()
    {
        // Set stories info.
        mbrMasterAreas = HpScreenProduceSelectGroup.I.GetAreas()
            .Where((area) => area.chapterId == s_chapterId)
            .ToList();

        // Get released quests.
        mbrMasterQuests = HpScreenProduceSelectGroup.I.GetQuestsByChapterId(s_chapterId)
            .Where((quest) => HpScreenProduceSelectGroup.I.CheckQuestReleased(quest))
            .ToList();

        // Check area.
        mbrMasterAreas = mbrMasterAreas.Where(
            (area) => mbrMasterQuests.Any(
                (released) => released.areaId == (int)area.keyId
            )
        ).ToList();
        // Areas are reversed so the story scroll lists them from last to first.
        mbrMasterAreas.Reverse();

        // Check area sprite.
        mbrAreaSprites = mbrMasterAreas.Select(
            (area) => HpScreenProduceSelectGroup.I.areaSprites
                .First((kvp) => kvp.Key == (int)area.keyId).Value
        ).ToList();

        // After setting the number of items, create story scroll.
        storyScroll.itemNumPerGroup = mbrMasterAreas.Count;
        // The item count must be set before Create so the right number of story items are cloned.
        storyScroll.Create();

        // After storyScroll is created,
        // we will do a quest scroll generation containing quests.
        CreateQuestScroll();

        // With one area or none there is nothing to step through, so both arrow buttons are
        // hidden.
        if (mbrMasterAreas.Count <= 1) {
            buttonScrollPrev.gameObject.SetActive(false);
            buttonScrollNext.gameObject.SetActive(false);
        }
    }

    /// <summary>Create quest scroll.</summary>
    void CreateQuestScroll()
    {
        // Guards an empty area list or a selected index left beyond the current list.
        if (mbrMasterAreas.Count <= mbrSelectedIndex) {
            return;
        }

        mbrMasterQuests = HpScreenProduceSelectGroup.I.GetQuestsByAreaId(
            (int)mbrMasterAreas[mbrSelectedIndex].keyId).ToList();

        // Released quests are expected to form a prefix of the area list; the range below assumes
        // that.
        List<HpMasterMainQuest> releasedQuests = mbrMasterQuests.Where(
            (quest) => HpScreenProduceSelectGroup.I.CheckQuestReleased(quest)
        ).ToList();

        // Shows every released quest plus the next locked one; with 3 of 5 released, the first 4
        // are kept.
        if (mbrMasterQuests.Count != releasedQuests.Count) {
            // Set quests as many as + 1 index.
            mbrMasterQuests = mbrMasterQuests.GetRange(0, releasedQuests.Count + 1);
        }

        // Reversed so the newest quest appears first in the quest scroll.
        mbrMasterQuests.Reverse();

        questScroll.itemNumPerGroup = mbrMasterQuests.Count;
        // Create runs after the count is set, recreating the items for the new area.
        questScroll.Create();
    }

    /// <summary>
    /// Callback with story scroll up.
    /// </summary>
    void CbScrollPrev()
    {
        // Ignored while animating, while the list is still moving or already at the top, so steps
        // cannot stack.
        if (!mbrValueAnimator.IsEnd() || 
            isScrollMoving || isScrollTop) {
            return;
        }

        // Moves the content up by exactly one item height over 0.1 seconds.
        mbrValueAnimator.Animate(
            mbrScrollContent.localPosition.y,
            mbrScrollContent.localPosition.y - mbrScrollItem.heightY,
            0.1f
        );
    }

    /// <summary>
    /// Callback with story scroll down.
    /// </summary>
    void CbScrollNext()
    {
        // Same guards as scrolling back, but checks the bottom edge instead.
        if (!mbrValueAnimator.IsEnd() ||
            isScrollMoving || isScrollBottom) {
            return;
        }

        mbrValueAnimator.Animate(
            mbrScrollContent.localPosition.y,
            mbrScrollContent.localPosition.y + mbrScrollItem.heightY,
            0.1f
        );
    }
    #endregion // Private functions.
}
