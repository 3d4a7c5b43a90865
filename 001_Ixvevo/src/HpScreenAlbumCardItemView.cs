/*
 * Renders one cell of the album's scroll grid and forwards taps on it. The cell holds no data of
 * its own. On Start, and whenever the grid moves it to a new index, it asks the main view
 * singleton for the entry at that index. SetItemData then shows the image, rarity icon and name
 * depending on whether the entry is obtained and has a creation time.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenAlbumCardItemView : MonoBehaviour
{
	[SerializeField, Header("Core")]
	private HpScrollItemFast thisItem;

	[SerializeField]
	private HpButtonEX thisButton;

	[SerializeField, Header("UI")]
	private Text characterNameText;

	[SerializeField]
	private Image characterImage;

	[SerializeField]
	private Image rarityIconImage;

	[SerializeField]
	private GameObject noImageObject;

	[SerializeField]
	private GameObject nameTextObject;

	/// <summary>
	/// Indexed by card rarity; rarityIconsPlus is used instead for changed entries.
	/// </summary>
	[SerializeField, Header("Sprite")]
	private Sprite[] rarityIcons;

	[SerializeField]
	private Sprite[] rarityIconsPlus;
	
	private void Start()
	{
		NullCheck();

		// Fills the cell for the index it already has, since the change event only reports later
		// index changes.
		OnItemChanged(thisItem.itemIndex);
		thisButton.OnClickUp(OnSelectItem);
		thisItem.cb_OnItemIndexChanged += OnItemChanged;
	}

	//===============================================
	//
	//		Public Method
	//
	//===============================================
	public void SetItemData(HpScreenAlbumCardData pData)
	{
		HpMasterCard card = pData.master;
		bool isObtained = pData.isObtained;
		bool isChange = pData.isChanged;
		// createAt comes from the owned card, so both entries of an owned card carry it even when
		// the changed entry is not obtained; for example, an owned, unchanged card shows its
		// changed entry with the name and plus mark but with the no-image placeholder.
		bool isFirstInfo = pData.createAt > 0;

		if (isObtained)
		{
			this.SetCharacterImage(card, isChange);
			this.SetRarityIcon(card, isChange);
		}

		if (isFirstInfo)
		{
			this.SetCharacterName(card, isChange);
		}

		// These toggles run on every call because a recycled cell may still show its previous
		// entry's state.
		this.noImageObject.SetActive(!isObtained);
		this.rarityIconImage.gameObject.SetActive(isObtained);
		this.nameTextObject.SetActive(isFirstInfo);
		// Unobtained cells get a disabled button and cannot be selected.
		this.thisButton.enabled = isObtained;
	}

	//===============================================
	//
	//		Local Method
	//
	//===============================================
	private void SetCharacterName(HpMasterCard pCard, bool bChanged)
	{
		string name = pCard.nickname;
		// An empty nickname falls back to the character's name.
		if(string.IsNullOrEmpty(name))
		{
			name = pCard.GetMasterCharacter().name;
		}
		if (bChanged)
		{
			string plusMark = HpLocalizeManager.GetMessage("common/plus").message;
			name += plusMark;
		}
		this.characterNameText.text = name;
	}

	private void SetCharacterImage(HpMasterCard pCard, bool bChanged)
	{
		HpDef.eCHANGE_STATE changeState = (bChanged) ? HpDef.eCHANGE_STATE.CHANGE : HpDef.eCHANGE_STATE.NORMAL;
		HpMasterCardCostume costume = HpDef.GetCardCostumeFromMasterCard(pCard, changeState);

		// The sprite arrives through a callback; the null check covers the image reference being
		// gone by the time it arrives.
		costume.GetSpriteTanzaku((Sprite pSprite) => {
			if (this.characterImage != null)
			{
				this.characterImage.sprite = pSprite;
				this.characterImage.SetNativeSize();
			}
		});
	}

	private void SetRarityIcon(HpMasterCard pCard, bool bChanged)
	{
		var icons = (bChanged) ? this.rarityIconsPlus : this.rarityIcons; 
		// Rarity is used directly as the array index, so it must be lower than both arrays'
		// lengths; the domain's filters use rarities 0 to 3.
		this.rarityIconImage.sprite = icons[pCard.rarity];
		this.rarityIconImage.SetNativeSize();
	}

	private void OnSelectItem()
	{
		// Taps are ignored while the item reports that it has moved.
		if(this.thisItem.IsMoved())
		{
			return;
		}
		HpScreenAlbumMainView.I.SelectItem(this.thisItem.itemIndex);
	}

	// スクロールアイテムが変更されるたびにデータを送信
	private void OnItemChanged(int sIndex)
	{
		HpScreenAlbumMainView.I.SetItemData(this, sIndex);
	}

	private void NullCheck()
	{
		
	}
}
