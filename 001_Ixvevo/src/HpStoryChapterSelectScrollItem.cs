/*
 * Chapter card in the normal story chapter scroller. It passes its index and itself to
 * HpScreenNormalStorySelect, shows the chapter logo, release percentage and complete or new badge,
 * and when centered hands its chapter id to the episode select and shows the chapter image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カワウソストーリーのチャプター.
/// </summary>
public class HpStoryChapterSelectScrollItem : HpDramScrollViewItemBase
{
	public Image imageLogo;
	public Image imageSelectedUnit;
	public Text releaseRateText;
	public GameObject imageCompleteLogo;
	public GameObject imageNewLogo;

	HpMasterMainChapter mbrMasterChapter;

    // Use this for initialization
	void Start()
	{
		HpScreenNormalStorySelect.I.SetChapterData(item.itemIndex, this);
		UpdateGUI();
	}

	void Update()
	{
		UpdateGUI();
	}

#region 公開関数

	public void SetChapter ( HpMasterMainChapter chapter )
	{
		mbrMasterChapter = chapter;
		// Sprites come from the screen's pool, so this works only after loading has finished.
		imageLogo.sprite = HpScreenStoryGroup.I.GetPooledSprite( mbrMasterChapter.logoPath );

		var dramaIds = HpScreenStoryGroup.I.GetDramaIdsFromChapterId((int)chapter.keyId);
		int convertedNum = HpScreenStoryGroup.I.GetReleaseRateFromDramaId(dramaIds);

		bool hasNewIds = HpScreenStoryGroup.I.HasNewDramaIds(dramaIds);

		releaseRateText.text = string.Format("{0}", convertedNum);
		// The complete badge shows only at 100 with no new drama; a new drama hides it even at
		// 100.
		imageCompleteLogo.SetActive(convertedNum >= 100 && !hasNewIds);
		imageNewLogo.SetActive(hasNewIds);
	}

#endregion 公開関数

#region オーバーライド.

	/// <summary>
	/// アイテムが中央になった.
	/// </summary>
	protected override void ItemCentered()
	{
		// Needs SetChapter to have run, since it reads mbrMasterChapter.
		HpScreenNormalStoryEpisodeSelect.SetChapterId((int)mbrMasterChapter.keyId);
		imageSelectedUnit.sprite = HpScreenStoryGroup.I.GetPooledSprite(mbrMasterChapter.imagePath);

		HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_SCROLL_001, false, false, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);

		HpScreenNormalStorySelect.I.ItemSelected(item.itemIndex);
	}

#endregion オーバーライド.
}
