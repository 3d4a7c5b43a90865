/*
 * Picks a rarity sprite for a card and shows it in an Image. The sprite index combines the card's
 * rarity, its element and whether the card is changed. One overload builds a temporary user card
 * from a master card id with a given level and changed state.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpRarityIcon : MonoBehaviour
{
	private const int c_sELEMENT_COUNT			= 3;					// カードのタイプ
	private const int c_sRARITY_ICON_COUNT		= 6;					// 装飾の種類数（^Nまで）
	private static string c_pPrefabPath			= "Prefab/RarityIcon";

	[SerializeField]
	private Sprite[]	raritySprites;
	[SerializeField]
	private Image		imageRarity;

	public void SetCardData(int sMasterCardId, int sLevel = 1, bool bIsChanged = false)
	{
		var aUserCard		= new HpUserCard(sMasterCardId);
		aUserCard.level		= sLevel;
		aUserCard.isChanged	= bIsChanged;
		this.SetCardData(aUserCard, false, false);
	}

	public void SetCardData(HpUserCard pUserCard, bool bIsCenter = false, bool bIsLock = false)
	{
		int sIconIndex	= this.CalcRarityIndex(pUserCard);
		this.imageRarity.sprite	= raritySprites[sIconIndex];
	}

	public void SetNativeSize()
	{
		imageRarity.SetNativeSize();
	}

	private int CalcRarityIndex(HpUserCard pUserCard)
	{
		return CalcRarityIndex(pUserCard.GetMasterCard(), pUserCard.isChanged);
	}

	private static int CalcRarityIndex(HpMasterCard pMasterCard, bool bIsChanged = false)
	{
		int	bChangedOffset	= bIsChanged ? 1 : 0;
		// Each rarity has six sprites, three for elements and the same three again for changed
		// cards. Example: rarity 2, element 1, changed gives 2*6 + 1 + 3*1 = 16.
		return pMasterCard.rarity * HpRarityIcon.c_sRARITY_ICON_COUNT + pMasterCard.FindElement() + HpRarityIcon.c_sELEMENT_COUNT * bChangedOffset;
	}

	public static HpRarityIcon Load(Transform pParent)
	{
		var	aPrefab= (GameObject)Resources.Load(c_pPrefabPath);
		var aObj   = GameObject.Instantiate(aPrefab) as GameObject;
		aObj.transform.SetParent( pParent, false );

		var aRect = aObj.GetComponent<RectTransform>();
		// Both anchors point at the parent's center, so the icon keeps a fixed size instead of
		// stretching with the parent.
		aRect.anchorMin	= new Vector2(0.5f, 0.5f);
		aRect.anchorMax	= new Vector2(0.5f, 0.5f);
		HpRarityIcon pRet = aObj.GetComponent<HpRarityIcon>();
	
		return pRet;
	}

	public static int CalcRarityIndex(int sCardId, bool bIsChanged = false)
	{
		var	aMasterCard	= HpMasterManager.GetMasterData<HpMasterCard>( )[sCardId];
		return HpRarityIcon.CalcRarityIndex(aMasterCard, bIsChanged);
	}
}
