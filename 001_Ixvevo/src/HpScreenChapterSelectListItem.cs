/*
 * Runs one chapter card in the chooser list. Each frame it measures its distance from the centre
 * to set its scale, draw order, opacity and selected state, and passes that distance to the screen
 * for the unit image. Chapter data comes from HpScreenChapterSelect.I.SetChapterItem in Start,
 * which calls back into SetChapter. Button clicks act only while this card is centred and the list
 * is still.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenChapterSelectListItem : MonoBehaviour {

    /// <summary>
    /// Bounds, in item heights from the centre, for the centred, middle and side bands used in
    /// UpdateGUI.
    /// </summary>
    private const float c_LENGTH_RANGE_CENTER = 0.5f;
    private const float c_LENGTH_RANGE_MIDDLE = 1.5f;
    private const float c_LENGTH_RANGE_SIDE   = 2.5f;

    [SerializeField]
    private HpScrollItem       item;
    [SerializeField]
    private CanvasGroup        canvasGroup;
    [SerializeField]
    private RectTransform      scalingTransform;
    [SerializeField]
    private Image              imageSelected;
    [SerializeField]
    private Image              imageLogo;
    [SerializeField]
    private Image              imageStatus;
    [SerializeField]
    private HpButtonEX         buttonGoToNext;
    [SerializeField]
    private HpButtonEX         buttonGoToStory;
    [SerializeField]
    private Text               textClearRate;
    [SerializeField]
    private Text               textMissionRate;
    [SerializeField]
    private Text               textChapterName;
    [SerializeField]
    private HpScrollList       scrollList;
    [SerializeField]
    private Sprite             statusComplete;
    [SerializeField]
    private Sprite             statusClear;
    [SerializeField]
    private Sprite             statusNew;
    [SerializeField]
    private GameObject[]       hiddenObjectsAtFirstScout;
    
    private HpMasterMainChapter mbrChapter;
    private int                 mbrChapterId;
    /// <summary>
    /// Whether this card was centred last frame, used to detect the frame it becomes centred.
    /// </summary>
    private bool                mbrIsSelected;
    
	public void Start ()
    {
        buttonGoToStory.OnClickUp(CbOnClickedStory);
        buttonGoToNext.OnClickUp(CbSelectChapter);

        // Needs the screen's chapter and logo lists to be filled already, since it indexes them by
        // item.itemIndex.
        HpScreenChapterSelect.I.SetChapterItem(item.itemIndex, this);
        UpdateGUI();
    }
	
    public void Update()
    {
        UpdateGUI();
    }

    public void SetChapter(HpMasterMainChapter pMstChapter, Sprite pLogoSprite)
    {
        mbrChapter = pMstChapter;
        mbrChapterId = (int)pMstChapter.keyId;
        imageLogo.sprite = pLogoSprite;

        // First-scout mode shows only the chapter name and hides the progress objects.
        if (HpScreenProduceSelectGroup.I.IsFirstIdolScout())
        {
            for (int i = 0; i < hiddenObjectsAtFirstScout.Length; i++)
            {
                hiddenObjectsAtFirstScout[i].SetActive(false);
            }

            textChapterName.gameObject.SetActive(true);
            textChapterName.text = pMstChapter.name;
        }
        else
        {
            var sMasterQuests = HpScreenProduceSelectGroup.I.GetQuestsByChapterId(mbrChapterId);
            var sConditionMissions = HpScreenProduceSelectGroup.I.GetConditionMissionsByChapterId(mbrChapterId);
            var sClearedQuestIds = HpScreenProduceSelectGroup.I.GetClearedQuestIdsByChapterId(mbrChapterId);
            var sClearedMissionIds = HpScreenProduceSelectGroup.I.GetClearedConditionMissionIds(sConditionMissions);
            var sMissionCount = sClearedMissionIds.Count;
            // Both divisors are at least 1, so an empty chapter shows 0 rather than dividing by
            // zero; for example, 3 of 4 missions gives floor(75) = "75".
            var sMissionRate = Mathf.Max(1, sConditionMissions.Length);
            textMissionRate.text = Mathf.Floor((float)sMissionCount / sMissionRate * 100).ToString();
            var sClearCount = sClearedQuestIds.Count;
            var sClearRate = Mathf.Max(1, sMasterQuests.Length);
            textClearRate.text = Mathf.Floor((float)sClearCount / sClearRate * 100).ToString();

            // Priority is all missions, then all quests, then none cleared. With no missions the
            // divisor is 1 and the count is 0, so Complete can't be chosen.
            if (sMissionCount == sMissionRate)
            {
                imageStatus.sprite = statusComplete;
                imageStatus.SetNativeSize();
            }
            else if (sClearCount == sClearRate)
            {
                imageStatus.sprite = statusClear;
                imageStatus.SetNativeSize();
            }
            else if (sClearCount == 0)
            {
                imageStatus.sprite = statusNew;
                imageStatus.SetNativeSize();
            }
            else
            {
                // A partly cleared chapter hides the status by making it transparent instead of
                // swapping the sprite.
                imageStatus.color = Color.clear;
            }
        }
    }

    private void UpdateGUI()
    {
        Vector3 sPos = item.GetPosInContentSpace();
        // Distance from the centre in item heights; for example, y = -150 with heightY 100 gives
        // 1.5, and the scale is 1 - 0.15 = 0.85.
        float sRate = Mathf.Abs(sPos.y / item.heightY);
        float sScale = 1.0f - sRate * 0.1f;
        scalingTransform.localScale = new Vector3(sScale, sScale, 1.0f);

        bool sIsCenter = sRate < c_LENGTH_RANGE_CENTER;
        imageSelected.gameObject.SetActive(sIsCenter);
        imageStatus.gameObject.SetActive(sIsCenter && !HpScreenProduceSelectGroup.I.IsFirstIdolScout());
        HpScreenChapterSelect.I.SetUnitImage(item.itemIndex, sRate);

        // Fires once on the frame the card becomes centred: it updates the arrows for this index
        // and plays the scroll sound.
        if (!mbrIsSelected && sIsCenter)
        {
            HpScreenChapterSelect.I.UpdateScroolViewArrows(item.itemIndex);
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_SCROLL_001);
        }

        mbrIsSelected = sIsCenter;

        if (sRate < c_LENGTH_RANGE_CENTER)
        {
            // The centred card is drawn last so it sits on top of its neighbours.
            item.transform.SetAsLastSibling();
            canvasGroup.alpha = 1.0f;
        }
        else if (sRate < c_LENGTH_RANGE_MIDDLE)
        {
            item.transform.SetSiblingIndex(Mathf.Max(0, scrollList.itemNumPerGroup - 2));
            canvasGroup.alpha = 1.0f;
        }
        else if (sRate < c_LENGTH_RANGE_SIDE)
        {
            item.transform.SetSiblingIndex(Mathf.Max(0, scrollList.itemNumPerGroup - 4));
            // Fades linearly from 1 at 1.5 to 0 at 2.5; for example, a distance of 2.0 gives 0.5.
            // Beyond that the card is invisible and its sibling order is left unchanged.
            canvasGroup.alpha = c_LENGTH_RANGE_SIDE - sRate;
        }
        else
        {
            canvasGroup.alpha = 0f;
        }
    }

    private void CbOnClickedStory()
    {
        // Ignores taps while the list is scrolling or this card is off centre.
        if (HpScreenChapterSelect.I.isScrollMoving || !mbrIsSelected)
        {
            return;
        }

        HpScreenProduceSelectGroup.SetInitUnitId(mbrChapterId);
        HpScreenStoryGroup.SetInputParam(HpScreenStoryGroup.eSTORYTYPE.EPISODE, true);
        HpScreenNormalStoryEpisodeSelect.SetChapterId(mbrChapterId);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.STORY_FILE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
    
    private void CbSelectChapter()
    {
        if (HpScreenChapterSelect.I.isScrollMoving || !mbrIsSelected)
        {
            return;
        }

        // First-scout mode opens the idol file for the chapter's unit; otherwise it stores the
        // chapter for quest select and switches the list screen with -1.
        if (HpScreenProduceSelectGroup.I.IsFirstIdolScout())
        {
            HpScreenIdolFileGroup.SetSelectedUnitId(mbrChapter.unitId);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.IDOL_FILE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        }
        else
        {
            HpScreenAreaQuestSelect.SetInputParam(mbrChapterId);
            HpScreenProduceSelectGroup.SetInitUnitId(mbrChapterId);
            HpScreenChapterSelect.I.switchListItem.SwitchScreen(-1);
        }
    }
}
