/*
 * One cell of the card list. In Start, and each time the scroll grid gives it a new index, it gets
 * its card from the list screen and loads the thumbnail. It shows a new icon for released,
 * unviewed cards. A locked card shows the lock overlay and the unlock currency icon, and its main
 * button is disabled. The main button opens the card dialog; the unlock button opens the release
 * dialog for the same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenMemorialCardListItem : MonoBehaviour
{

	//Core
	[SerializeField, Header("Core")]
	private HpScrollItemFast thisItem;

	//UI
	[SerializeField, Header("Image")]
	private Image memorialCardImage;
	
	[SerializeField]
	private Image unlockIcon;
	
	//Button
	[SerializeField, Header("Buttons")]
	private HpButtonEX thisButton;
	
	[SerializeField]
	private HpButtonEX unlockMemorialButton;

	//Icon
	[SerializeField, Header("GameObject")]
	private GameObject newIcon;
	
	[SerializeField]
	private GameObject memorialLockObject;

	//Setting - Screen
	private HpResponseMemorialCard mbrMemorialCard;

	#region unity function
	
	private void Start()
	{
		ErrorCheck();
		
		//Basic
		Initialize(thisItem.itemIndex);
		thisButton.OnClickUp(OnSelectItem);
		unlockMemorialButton.OnClickUp(UnlockMemorial);
        thisItem.cb_OnItemIndexChanged += Initialize;
	}
	
	#endregion unity function
	

	//inputParameter
	public void SetItem(HpResponseMemorialCard pMemorialCard)
	{
		mbrMemorialCard = pMemorialCard;
	}

	private void Initialize(int sItemIndex)
	{
		// Uses the cell's current itemIndex; the list screen fills mbrMemorialCard through
		// SetItem.
		HpScreenMemorialCardList.I.SetItem(this, thisItem.itemIndex);
		
		HpMasterMemorialCard masterMemorialCard = mbrMemorialCard.GetMasterMemorialCard();
		
		SetMemroialCardImage(masterMemorialCard);
		SetNewIcon(mbrMemorialCard);
		
		bool     isLocked = (mbrMemorialCard.released == false);
		if(isLocked)
		{
			SetUnlockIcon(masterMemorialCard.currencyId, masterMemorialCard.currencyType);
		}
		
		memorialLockObject.SetActive(isLocked);
		// Disabling the button component keeps locked cards from opening the card dialog.
		thisButton.enabled = mbrMemorialCard.released;
	}
	
	private void SetMemroialCardImage(HpMasterMemorialCard pMasterMemorialCard)
	{
		// The image stays transparent until the new sprite arrives, so a reused cell does not show
		// its previous card.
		memorialCardImage.color = Color.clear;
		pMasterMemorialCard.RequestThumbnail((pSprite) =>
		{
			if(this.memorialCardImage != null)
			{
				this.memorialCardImage.color = Color.white;
				
				this.memorialCardImage.sprite = pSprite;
				this.memorialCardImage.SetNativeSize();
			}
		});
	}
	
	private void SetNewIcon(HpResponseMemorialCard pMemorialCard)
	{
		bool isNew = false;
		isNew = !HpScreenMemorialCardGroup.I.IsViewedMemorialCard((int)pMemorialCard.GetMasterMemorialCard().keyId);
		
		// Locked placeholders never show the new icon, even though they are not in the viewed set.
		newIcon.SetActive(isNew && pMemorialCard.released);
	}
	
	/// <summary>
	/// {0} is the currency type and {1} the currency id; type "A" with id 12 gives
	/// 14_Memorial/Currency/A/12.png.
	/// </summary>
	private const string c_ICON_PATH = "14_Memorial/Currency/{0}/{1}.png";
	private void SetUnlockIcon(int sMasterId, string pMasterType)
	{
		string iconPath = string.Format(c_ICON_PATH, pMasterType, sMasterId);
		unlockIcon.color = Color.clear;
		HpSpriteManager.RequestSprite(
			iconPath,
			(sprite) =>
			{
				if(unlockIcon != null)
				{
					unlockIcon.color = Color.white;
					unlockIcon.sprite = sprite;
				}
			},
			string.Empty,
			string.Empty,
			// カードのアイコンにはバージョンを使用
			true,
			SpriteMeshType.FullRect,
			TextureWrapMode.Clamp);
	}
	
	private void OnSelectItem()
	{
		//HpSwitchListを利用する場合は、Move中に実行させないよう制限が必要
		if(thisItem.IsMoved()) return;
		
		// Hides the icon only in this cell; the stored viewed set is not changed here.
		newIcon.SetActive(false);
		HpScreenMemorialCardList.I.DisplayMemorial(thisItem.itemIndex);
	}

	private void UnlockMemorial()
	{
		HpScreenMemorialCardList.I.DisplayMemorialReleaseDialog(thisItem.itemIndex);
	}

	private void ErrorCheck()
	{
	}
}
