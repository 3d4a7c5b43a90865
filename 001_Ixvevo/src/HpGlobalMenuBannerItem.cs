/*
 * Drives one banner cell in the scrolling list. On Start it asks its owner for its sprite, tab and
 * click handlers, and each frame it makes itself the owner's current banner when it sits near the
 * middle of the scroll area.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpGlobalMenuBannerItem : MonoBehaviour
{
	public HpScrollItem thisItem = null;
	public HpGlobalMenuBanner owner = null;
	public Text bannerText = null;

	public GameObject	tab			= null;
	public Image		tabImage	= null;
	public Sprite[]		tabImageList = null;

    private void Start()
    {
        this.owner.SetBannerItemData(this);
    }

    private void Update()
    {
        var bannerList = this.owner.bannerList;
        Vector2 minV = Vector2.zero;
        Vector2 maxV = Vector2.zero;
        bannerList.GetScrollableArea(out minV, out maxV);
        var base_pos = 0.5f * (maxV + minV);

        var sc_pos = this.thisItem.GetPosInContentSpace();
        var pos = new Vector2(sc_pos.x, sc_pos.y);

        var diff = (pos - base_pos).magnitude;
        // With area corners (0,0) and (600,200), the middle is (300,100), and a cell at (303,104)
        // is 5 away and counts as centered.
        if (diff <= 5.0f)
        {
            this.owner.ScrollBanner(this.thisItem.itemIndex);
        }
    }

	//タブ画像の変更
	public void SetTabImage( HpBannerLinkBase.eBANNER_TAB eTabType )
	{
		this.tab.SetActive( eTabType != HpBannerLinkBase.eBANNER_TAB.NONE );
		if( eTabType != HpBannerLinkBase.eBANNER_TAB.NONE )
		{
			// The enum's integer value indexes tabImageList, so the list order has to follow the
			// enum.
			this.tabImage.sprite = this.tabImageList[ (int)eTabType ];
		}
	}
}
