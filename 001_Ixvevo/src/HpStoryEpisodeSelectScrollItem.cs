/*
 * Area card in the episode select scroller. It passes its index and itself to
 * HpScreenNormalStoryEpisodeSelect, shows the area name, image, release percentage and badges, and
 * when centered rebuilds its nested episode list and reports the selection. The detail button
 * opens the story info dialog for this area.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カワウソストーリーのエピソード.
/// </summary>
public class HpStoryEpisodeSelectScrollItem : HpDramScrollViewItemBase
{
	/// <summary> エピソードイメージ </summary>
	public Image imageLogo;
	/// <summary> チャプタータイトル </summary>
	public Text chapterTitle;
	/// <summary> コンプリート確率 </summary>
	public Text releaseRateText;
	/// <summary> 本データの入れ物 </summary>
	public HpScrollList storyScrollList;

	public GameObject imageCompleteLogo;
	public GameObject imageNewLogo;

	public HpButtonEX storyDetailButton;

	/// <summary>
	/// Set by SetAreaData; ItemCentered and ShowStoryDetail read its keyId, so that call must come
	/// first.
	/// </summary>
	HpMasterMainArea		mbrAreaMaster;

	// Use this for initialization
	void Start()
	{
		HpScreenNormalStoryEpisodeSelect.I.SetAreaData(item.itemIndex, this);
		storyDetailButton.OnClickUp(ShowStoryDetail);
		UpdateGUI();
	}

	void Update()
	{
		UpdateGUI();
	}

	void OnDestroy()
	{
		// The nested episode list is destroyed together with this card.
		if (storyScrollList != null)
		{
			storyScrollList.Destroy();
		}
	}

#region 公開関数

	public void SetAreaData(HpMasterMainArea areaMaster)
	{
		mbrAreaMaster = areaMaster;

		chapterTitle.text = areaMaster.name;
		var dramaIds = HpScreenStoryGroup.I.GetDramaIdsFromAreaId((int)areaMaster.keyId);
		int convertedNum = HpScreenStoryGroup.I.GetReleaseRateFromDramaId(dramaIds);
		bool hasNewIds = HpScreenStoryGroup.I.HasNewDramaIds(dramaIds);

		releaseRateText.text = convertedNum.ToString();
		// As in the chapter card, a new drama hides the complete badge even at 100.
		imageCompleteLogo.SetActive(convertedNum >= 100 && !hasNewIds);
		imageNewLogo.SetActive(hasNewIds);

		// チャプター画像.
		imageLogo.sprite = HpScreenStoryGroup.I.GetPooledSprite(areaMaster.imagePath);
	}

#endregion 公開関数

#region オーバーライド.

	/// <summary>
	/// 自アイテムが中央になった.
	/// </summary>
	protected override void ItemCentered()
	{
		HpScreenNormalStoryEpisodeSelect.SetAreaId((int)mbrAreaMaster.keyId);

		HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_SCROLL_001, false, false, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);

		// After SetAreaId, the nested list is sized to the quest count that the episode select
		// screen reports and is rebuilt from index 0 each time this card is centered.
		storyScrollList.itemNumPerGroup = HpScreenNormalStoryEpisodeSelect.I.GetAreaQuestCount();
		storyScrollList.Create(0);

		HpScreenNormalStoryEpisodeSelect.I.ItemSelected(item.itemIndex);
	}

	void ShowStoryDetail()
	{
		// The dialog receives the area id before it is requested.
		HpDialogStoryInfo.SetAreaId((int)(mbrAreaMaster.keyId));
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.STORY_INFO);
	}

#endregion オーバーライド.
}
