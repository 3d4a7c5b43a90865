/*
 * Fills one row of the event story list with an event's banner, story release percentage and a
 * status label, and opens the episode selection screen for that event when the row is tapped.
 * Start hands this row and its itemIndex to HpScreenEventStorySelect.I.SetDataToItem, and SetData
 * receives the event. SetData stores the event in mbrEvent, which the click handler reads later,
 * so SetData must run before any tap.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HpScreenEventStorySelectItem : MonoBehaviour
{
    public HpScrollItem scrollItem;
    public HpButtonEX button;
    public Image imageBanner;
    public Image imageLabel;
    public Text textPercentage;

    [Space]
    public Sprite spriteNew;
    public Sprite spriteComplete;

    // 選択しているイベント
    private HpEventOpenedData mbrEvent;

    // < 定数 >------------------------------------------------------
    private int c_PERCENTAGE_MAX = 100;
    // ---------------------------------------------------------------
    
	//===========================================================
	void Start()
    {
        CheckObject();
        // 初期時はそれぞれの初期値取得（リストを生成していないため、Awake() では呼び出さないこと）
        HpScreenEventStorySelect.I.SetDataToItem(this, this.scrollItem.itemIndex);
    }
	//===========================================================

    //===========================================================
    public void SetData(HpEventOpenedData pEvent)
    {
        this.mbrEvent = pEvent;

        this.imageBanner.sprite = HpScreenEventStorySelect.I.GetPooledSprite(this.mbrEvent.eventData.banner.imagePath);

        List<int> sDramaIds = null;
        // Only MARATHON and CYCLE events look up drama ids. For any other type sDramaIds stays
        // null, and that null goes to both the rate and the new-check calls.
        if (this.mbrEvent.eventType == eEVENT_TYPE.MARATHON) {
            sDramaIds = HpDef.FindDramaIdsByMarathonId(this.mbrEvent.eventData.id);
        } else if (this.mbrEvent.eventType == eEVENT_TYPE.CYCLE) {
            sDramaIds =  HpCycleEventDataList.FindDramaIds(this.mbrEvent.eventData.id);
        }

        int sPercentage = HpScreenEventStorySelect.I.GetReleaseRateFromDramaId(sDramaIds);
        this.textPercentage.text = sPercentage.ToString() + "%";

        // 未視聴かどうか
        bool sIsNew = HpScreenEventStorySelect.I.HasNewDramaIds(sDramaIds);
        // The label is shown first and then maybe hidden. New wins over complete: 100% with a new
        // drama shows spriteNew, 100% with none new shows spriteComplete, and 80% with none new
        // hides the label.
        this.imageLabel.gameObject.SetActive(true);
        if(sIsNew) {
            this.imageLabel.sprite = this.spriteNew;
            // SetNativeSize resizes the image to the sprite just assigned, because the new and
            // complete sprites are set into the same Image.
            this.imageLabel.SetNativeSize();
        }
        else {
            // 100 % 
            if(sPercentage >= c_PERCENTAGE_MAX) {
                this.imageLabel.sprite = this.spriteComplete;
                this.imageLabel.SetNativeSize();
            }
            else {
                // 未視聴のものがない && 
                this.imageLabel.gameObject.SetActive(false);
            }
        }

        // The handler reads mbrEvent only when clicked, so it always uses the event from the
        // latest SetData.
        this.button.OnClickUp(this.cbOnClickedButton);
    }
    //===========================================================
    private void cbOnClickedButton()
    {
        // A release that ends a scroll drag returns early, so dragging the list does not open the
        // episode screen.
        if (this.scrollItem.IsMoved())
        {
            return;
        }

        // The input parameters are set before the screen request, so they are already stored when
        // the screen change is asked for.
        HpScreenEventStoryEpisodeSelect.SetInputParam(this.mbrEvent, HpScreenEventStorySelect.I.GetResponseDramas());
        // 画面遷移
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_STORY_EPISODE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    //===========================================================
    private void CheckObject()
    {
    }
    //===========================================================
}
