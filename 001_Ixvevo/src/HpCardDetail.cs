/*
 * Builds the full card detail panel. Load instantiates the prefab, then one of the SetData
 * overloads fills it: card art, name, sign, rarity, background, name line and light, and the
 * limit-break icon. A master card is first wrapped in a temporary user card. Art, name and sign
 * sprites arrive through callbacks, so each image is made clear first and only shown once its
 * sprite is set; the loading object stays visible until the card art arrives. Condition and
 * event-special icons go to a shared blinker that Update advances every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpCardDetail : MonoBehaviour
{
	public const string c_PREFAB_PATH = "Prefab/CardDetail";

	/// <summary>
	/// Counts used to address the sprite lists: each rarity has one entry per element, and changed
	/// cards use a second block placed after the unchanged ones.
	/// </summary>
	public const int c_RARITY_COUNT = 4;
	public const int c_ELEMENT_COUNT = 3;	
	public const int c_COMMON_BG_RARITY_COUNT = 2;
	public const float c_STATUS_ICON_BLINK_TIME = 2.0f;
	public const float c_LIMIT_BREAK_ICON_SCALE = 1.5f;

	public Image bgImage;
	public Image cardImage;
	public HpRarityIcon rarityImage;
	public Image signImage;
	public Image idolName;
	public Image nameLine;
	public Image nameLight;
	public GameObject conditionImage;
	public GameObject marathonSpecialIcon;
	public Text marathonSpecialParam;
	public Transform limitBerakIconParent;

	[Header("Object")]
	public GameObject loadingObject;
	public GameObject cardObject;

	[Header("Resource")]
	public Sprite[] nameLineList;
	public Sprite[] bgList;
	public Sprite[] nameLightList;

	/// <summary>
	/// Created lazily by AddIcon; it stays null if no icon ever blinks, and then Update does
	/// nothing.
	/// </summary>
	private HpScreenCardDetailFlashingIcon mbrEventIconBlinks = null;
	private HpUserCard mbrUserCard = null;
	/// <summary>
	/// Instantiated on the first SetData and reused by later calls.
	/// </summary>
	private HpLimitBreakIcon mbrLimitBreakIcon = null;

	private void Update()
	{
		if(mbrEventIconBlinks != null)
		{
			mbrEventIconBlinks.Update();
		}
	}

	/// <summary>
	/// Loads the prefab synchronously and parents it without keeping world position, so it takes
	/// the parent's local layout.
	/// </summary>
	public static HpCardDetail Load(Transform pParent)
	{
		GameObject pPrefab = HpResourceManager.LoadResource<GameObject>(c_PREFAB_PATH);
		GameObject pObject = GameObject.Instantiate(pPrefab) as GameObject;
		pObject.transform.SetParent(pParent, false);
		pObject.SetActive(true);
		return pObject.GetComponent<HpCardDetail>();
	}

	/// <summary>
	/// Wraps a master card in a fresh HpUserCard so master-data screens can share SetData; the
	/// costume is the unchanged one.
	/// </summary>
	public void SetDataFromMasterCard(HpMasterCard pMasterCard)
	{
		HpUserCard pUserCard = new HpUserCard((int)pMasterCard.keyId);
		pUserCard.currentCostume.cardCostumeId = (int)HpDef.GetCardCostumeFromMasterCard(pMasterCard, HpDef.eCHANGE_STATE.NOT_CHANGE).keyId;

		SetData(pUserCard, pMasterCard.GetMasterCharacter());
	}

	/// <summary>
	/// Lets the caller pick the costume state and mark the card as changed, which switches name
	/// line, background and name light to their changed variants.
	/// </summary>
	public void SetDataFromMasterCard(HpMasterCard pMasterCard, HpDef.eCHANGE_STATE costumeState, bool bIsChanged = false)
	{
		HpUserCard pUserCard = new HpUserCard((int)pMasterCard.keyId);
		pUserCard.isChanged = bIsChanged;
		pUserCard.currentCostume.cardCostumeId = (int)HpDef.GetCardCostumeFromMasterCard(pMasterCard, costumeState).keyId;

		SetData(pUserCard, pMasterCard.GetMasterCharacter());
	}

	public void SetData(HpUserCard pUserCard, HpUserCharacter pUserCharacter)
	{
        SetData(pUserCard, pUserCharacter.GetMasterCharacter());
    }
    
    /// <summary>
    /// Stores the card for later calls such as SetSpecialIcon, then fills every part of the panel;
    /// the three sprite loads finish through callbacks, and the rest is set right away.
    /// </summary>
    public void SetData(HpUserCard pUserCard, HpMasterCharacter pMasterCharacter)
    {
        HpMasterCard pMasterCard = pUserCard.GetMasterCard();

		mbrUserCard = pUserCard;

		HpMasterCardCostume pCostume = HpDef.GetCardCostumeFromUserCard(mbrUserCard);

		{
			// Hides the old art and shows the loading object until the new sprite arrives; the
			// callback then swaps back to the card object and places the art at the costume's
			// offset.
			cardImage.color = Color.clear;
			ChangeActiveObject(true);			
			pCostume.GetSpriteFullScreen((Sprite pSprite) =>
			{
				// Skips the update if the image was destroyed before the callback ran.
				if(cardImage != null)
				{
					ChangeActiveObject();
					cardImage.transform.localPosition = new Vector2(pCostume.positionRight, pCostume.positionTop);
					cardImage.sprite = pSprite;
					cardImage.color = Color.white;
                    cardImage.SetNativeSize();
                }
            });
		}

		// キャラ名
		{			
			idolName.color = Color.clear;
			pMasterCharacter.GetSpriteName(pMasterCard.rarity, (Sprite pSprite) => 
			{
				if(idolName != null)
				{
					idolName.sprite = pSprite;
					idolName.color = Color.white;
                    idolName.SetNativeSize();
                }
            });
        }

		// サインカード
		{
			signImage.color = Color.clear;
			// Only cards of rarity 2 or above get a sign; lower rarities keep the image clear.
			if(2 <= pMasterCard.rarity)
			{
				pMasterCharacter.GetSpriteSignBasic((Sprite pSprite) =>
				{
				if(signImage != null)
				{
					signImage.sprite = pSprite;
					signImage.color = Color.white;
                    signImage.SetNativeSize();
                }
                });
			}
		}

		// レアリティ
		{
			rarityImage.SetCardData(pUserCard);
			rarityImage.SetNativeSize();
		}

		// 背景
		{
			// For rarity 2 or above, GetBgIndex returns 0.
			int iBgIndex = GetBgIndex(pMasterCard, pUserCard);
			bgImage.sprite = bgList[iBgIndex];
            bgImage.SetNativeSize();
        }

        // ネームラインの変更
		{
			int iNameLineIndex = GetNameLineIndex(pMasterCard, pUserCard);
            nameLine.sprite = nameLineList[iNameLineIndex];
        }

        // ネームライトの点灯
        {
            // The light is visible only for changed cards.
            nameLight.gameObject.SetActive(pUserCard.isChanged);
            int iNameLightIndex = GetNameLightIndex(pMasterCard);
            nameLight.sprite = nameLightList[iNameLightIndex];
        }

        // 限界突破アイコン
        if (mbrLimitBreakIcon == null)
        {
            mbrLimitBreakIcon = HpLimitBreakIcon.Load(limitBerakIconParent);
            mbrLimitBreakIcon.SetScale(c_LIMIT_BREAK_ICON_SCALE);
        }
        // Runs on every call, so reusing the panel for another card refreshes the icon.
        mbrLimitBreakIcon.SetCardData(pUserCard, true);
    }

    /// <summary>
    /// Values other than NONE and GOOD leave the condition image as it is.
    /// </summary>
    public void SetConditionIcon(HpDef.eSAIKO_LIVE_CONDITION eCondition)
    {
        switch(eCondition)
        {
        case HpDef.eSAIKO_LIVE_CONDITION.NONE:
            conditionImage.SetActive(false);
            break;
        case HpDef.eSAIKO_LIVE_CONDITION.GOOD:
            conditionImage.SetActive(true);
            // GOOD adds the condition image to the blinking set.
            AddIcon(conditionImage);
            break;
        }
    }

    public void SetSpecialIcon()
    {
        // Uses the card stored by SetData, so call that first. A positive value is shown as a
        // percentage (15 gives "15%") and the icon joins the blinking set.
        int iEventSpecial = HpEventContainer.I.GetInSessionEventSpecial(mbrUserCard);
        if (iEventSpecial > 0)
        {
            marathonSpecialParam.text = string.Format("{0}%", iEventSpecial);
            AddIcon(marathonSpecialIcon);
        }
        else
        {
            marathonSpecialIcon.SetActive(false);
        }
    }

    public void SetScale(float fScale)
    {
        transform.localScale = new Vector2(fScale, fScale);
    }

    public void SetLimitBreakIconActive(bool bIsActive)
    {
        limitBerakIconParent.gameObject.SetActive(bIsActive);
    }

    /// <summary>
    /// Needs a prior SetData, which creates the icon.
    /// </summary>
    public void ReloadLimitBreakIcon(HpUserCard pUserCard)
    {
        mbrLimitBreakIcon.SetCardData(pUserCard, true);
    }

    private void AddIcon(GameObject pObject)
    {
        if (mbrEventIconBlinks == null)
        {
            mbrEventIconBlinks = new HpScreenCardDetailFlashingIcon(c_STATUS_ICON_BLINK_TIME);
        }
        mbrEventIconBlinks.AddIcon(pObject);
    }

    /// <summary>
    /// Rarity selects a block of c_ELEMENT_COUNT entries and element picks one inside it; changed
    /// cards skip past all unchanged entries. Example: rarity 2, element 1 gives 7, or 7 + 12 = 19
    /// if changed.
    /// </summary>
    private int GetNameLineIndex(HpMasterCard pMasterCard, HpUserCard pUserCard)
    {
		int iNameLineIndex = pMasterCard.rarity * c_ELEMENT_COUNT + pMasterCard.FindElement();
		if(pUserCard.isChanged == true)
        {
			iNameLineIndex += c_RARITY_COUNT * c_ELEMENT_COUNT;
        }
		return iNameLineIndex;
    }
    
    /// <summary>
    /// Only rarities 0 and 1 get their own backgrounds, and the changed block starts after
    /// c_COMMON_BG_RARITY_COUNT rarities. Example: rarity 1, element 2, changed gives 5 + 6 = 11;
    /// higher rarities use entry 0.
    /// </summary>
    private int GetBgIndex(HpMasterCard pMasterCard, HpUserCard pUserCard)
    {
		if(pMasterCard.rarity <= 1)
        {
		    int iBgIndex = pMasterCard.rarity * c_ELEMENT_COUNT + pMasterCard.FindElement();
			if(pUserCard.isChanged == true)
            {
				iBgIndex += c_COMMON_BG_RARITY_COUNT * c_ELEMENT_COUNT;
            }
			return iBgIndex;
        }
		return 0;
    }

	/// <summary>
	/// Rarity 2 and above use the second light sprite, lower rarities the first.
	/// </summary>
	private int GetNameLightIndex(HpMasterCard pMasterCard)
    {
		if(1 < pMasterCard.rarity)
        {
			return 1;
        }
		return 0;
    }
	
	/// <summary>
	/// Shows exactly one of the loading and card objects; with no argument the card is shown.
	/// </summary>
	private void ChangeActiveObject(bool bIsLoading = false)
    {
		loadingObject.SetActive(bIsLoading);
		cardObject.SetActive(!bIsLoading);
	}

	void ErrorCheck()
	{
	}
}
