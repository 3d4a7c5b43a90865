/*
 * Shows one idol unit in the unit selection carousel: its logo, its release rate, and a complete
 * or new marker. Start asks HpScreenIdolMemoryUnitSelect.I for this item's unit by index, and
 * SetUnit fills in the display. When the item becomes centred, it reports its index to the screen,
 * records the unit id for idol selection, shows the unit's group image and plays a scroll sound.
 * OnDestroy unloads the unit's sprites only if a unit was assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HpScreenIdolMemoryUnitSelectScrollItem : HpDramScrollViewItemBase
{
    public Image imageLogo;
    public GameObject imageCompleteLogo;
    public GameObject imageNewLogo;
    public Image imageSelectedUnit;
    public Text releaseRateText;

    private HpMasterUnit mbrMasterUnit;
    //===========================================================
    void Start()
    {
        HpScreenIdolMemoryUnitSelect.I.SetUnitData(this.item.itemIndex, this);
        this.UpdateGUI();
    }

    //===========================================================
    void Update()
    {
        // UpdateGUI runs every frame as well as once in Start.
        this.UpdateGUI();
    }
    //===========================================================
    private void OnDestroy()
    {
        if(this.mbrMasterUnit != null) {
            this.mbrMasterUnit.UnloadAllSprites();
        }
    }
    //===========================================================
    public void SetUnit(HpMasterUnit unit)
    {
        this.mbrMasterUnit = unit;
        // The logo is set inside the callback, so the Image changes only when GetSpriteLogo
        // invokes it.
        unit.GetSpriteLogo(sprite =>
        {
            this.imageLogo.sprite = sprite;
        });
        // Rate and new state come from the same drama id list, so both markers reflect the same
        // set of dramas.
        List<int> sDramaIds = HpScreenStoryGroup.I.GetDramaIdsFromUnitId((int)this.mbrMasterUnit.keyId);
        int sReleaseRate = HpScreenStoryGroup.I.GetReleaseRateFromDramaId(sDramaIds);
        bool sIsNew = HpScreenStoryGroup.I.HasNewDramaIds(sDramaIds);
        // The rate is shown as a bare number, with no percent sign.
        this.releaseRateText.text = sReleaseRate.ToString();
        // Complete needs a rate of at least 100 and nothing new, so the two markers are never
        // shown together. At 100 with a new drama, only the new marker appears.
        this.imageCompleteLogo.SetActive(sReleaseRate >= 100 && !sIsNew);
        this.imageNewLogo.SetActive(sIsNew);
    }
    //===========================================================
    //===========================================================
    // overrides
    //===========================================================
    protected override void ItemCentered()
    {
        HpScreenIdolMemoryUnitSelect.I.ItemSelected(this.item.itemIndex);
        // This uses mbrMasterUnit, so it relies on SetUnit having run for this item before it is
        // centred.
        HpIdolMemoryIdolSelect.SetUnitId((int)this.mbrMasterUnit.keyId);
        this.mbrMasterUnit.GetSpriteGroup(sprite =>
        {
            // The group image is turned on only when the sprite arrives, so it stays hidden until
            // the callback runs.
            this.imageSelectedUnit.gameObject.SetActive(true);
            this.imageSelectedUnit.sprite = sprite;
        });
        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_SCROLL_001);

   }
    //===========================================================
    //===========================================================
    // その他
    //===========================================================

    //===========================================================
}
