/*
 * Fills one list row that describes a card's performance. It looks up the card's master data from
 * the user card, writes the idol name, the performance name and a description built from up to two
 * effect descriptions, loads a small face icon, and shows the rarity sprite and the matching
 * element icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogPerformanceListItem : MonoBehaviour
{
	public Text idolNameText;

	public Text performanceNameText;

	public Text performanceDescriptionText;

	public Image cardRarityImage;

	public RectTransform faceIconParent;

	public GameObject[] cardElementIconImages;

	public Sprite[] raritySprites;

	[Header("Text Format")]
	[Multiline]
	public string performanceDescriptionFormat = string.Empty;

	private void Start()
	{
		ErrorCheck();
	}

	private void ErrorCheck()
	{
	}

	public void SetItemData(HpPerformanceSet pPerformanceSet)
	{
		HpMasterCard masterCardByCardID = HpDef.GetMasterCardByCardID(pPerformanceSet.userCard.cardId);
		idolNameText.text = masterCardByCardID.GetFormattedOneLinedName(pPerformanceSet.userCard.isChanged);
		performanceNameText.text = pPerformanceSet.performance.name;
		HpMasterPerformanceEffect hpMasterPerformanceEffect = HpDef.FindPerformanceEffect(pPerformanceSet.performance.effect1Id);
		HpMasterPerformanceEffect hpMasterPerformanceEffect2 = HpDef.FindPerformanceEffect(pPerformanceSet.performance.effect2Id);
		// A missing effect leaves its slot empty, so performanceDescriptionFormat gets an empty
		// string as {0} or {1} instead of failing.
		string empty = string.Empty;
		string empty2 = string.Empty;
		if (hpMasterPerformanceEffect != null)
		{
			empty = hpMasterPerformanceEffect.description;
		}
		if (hpMasterPerformanceEffect2 != null)
		{
			empty2 = hpMasterPerformanceEffect2.description;
		}
		performanceDescriptionText.text = string.Format(performanceDescriptionFormat, empty, empty2);
		HpFaceIcon hpFaceIcon = HpFaceIcon.LoadFaceIconXS(faceIconParent);
		hpFaceIcon.SetCardData(pPerformanceSet.userCard);
		hpFaceIcon.SetLimitBreakIconActive(false);
		hpFaceIcon.SetRarityIconActive(false);
		cardRarityImage.sprite = raritySprites[masterCardByCardID.rarity];
		cardRarityImage.SetNativeSize();
		// Only the icon whose index equals the card's element is shown, and an element outside the
		// array's range hides every icon.
		for (int i = 0; i < cardElementIconImages.Length; i++)
		{
			cardElementIconImages[i].SetActive(masterCardByCardID.FindElement() == i);
		}
	}
}
