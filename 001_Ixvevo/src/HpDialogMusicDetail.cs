/*
 * Shows a song's jacket, title and description inside a scroll list. SetMusicParam must store the
 * song set before Awake. Awake adds a loading step only when the jacket sprite is not yet cached;
 * that step fetches the jacket, stores it on the song set and ends loading. Start then registers
 * the close button and builds the UI from the stored set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogMusicDetail : MonoBehaviour 
{
	private const int c_DESCRIPTION_ITEM_NUM = 1;

	public HpDialog			dialogComponent;
	public HpButtonEX		closeButton;
	public Image			musicJacketImage;
	public Text				musicNameText;
	public Text				musicDescriptionText;
	public HpScrollList		musicDescriptionScroll;
	public HpScrollItem		musicDescriptionScrollItem;

	private static HpSongSet		s_SongSetData = null;

	public void Awake()
	{
		if(s_SongSetData.pJacketSprite == null)
		{
			HpLoadingManager.SetLoadingProcessOnAwake(cbJaketLoading, true);
		}
	}

	public void Start() 
	{
		ErrorCheck();

		closeButton.OnClickUp(cbCloseButton);

		UpdateDialogUi();
	}

	public static void SetMusicParam(HpSongSet pSongSet)
	{
		s_SongSetData = pSongSet;
	}

	private void ErrorCheck()
	{
	}

	private void UpdateDialogUi()
	{
		musicJacketImage.sprite = s_SongSetData.pJacketSprite;

		string artist = s_SongSetData.pMaster.artist;
		string description = s_SongSetData.pMaster.GetFormattedAdditionalDescription();
		string additionalDescription = s_SongSetData.pMaster.GetFormattedDescription();
		string formatDescription = string.Empty;


		// The first two parts each get a blank line after them when non-empty. The last part is
		// appended with no trailing newline.
		if(!artist.Equals(string.Empty))
		{
			formatDescription += artist + System.Environment.NewLine + System.Environment.NewLine;
		}

		if(!description.Equals(string.Empty))
		{
			formatDescription += description + System.Environment.NewLine + System.Environment.NewLine;
		}

		if(!additionalDescription.Equals(string.Empty))
		{
			formatDescription += additionalDescription;
		}

		musicDescriptionText.text = formatDescription;
		musicNameText.text = s_SongSetData.pMaster.title;

		// Sizes the text to its preferred height, then gives the single scroll item that height
		// times the text's x scale, so the scroll list covers the whole description.
		musicDescriptionText.rectTransform.sizeDelta = new Vector2(
			musicDescriptionText.rectTransform.sizeDelta.x, musicDescriptionText.preferredHeight);
		float scaleX = musicDescriptionText.transform.localScale.x;
		musicDescriptionScrollItem.heightY = musicDescriptionText.preferredHeight * scaleX;
		musicDescriptionScroll.itemNumPerGroup = c_DESCRIPTION_ITEM_NUM;
		musicDescriptionScroll.Create(0);
	}

	private void cbCloseButton()
	{
		dialogComponent.CloseDialog();
	}

	private void cbJaketLoading()
	{
		s_SongSetData.pMaster.GetSpriteJacket(pSprite =>
		{
			// The Unity null check skips storing the sprite and ending loading when the image was
			// destroyed before the fetch returned.
			if(musicJacketImage != null)
			{
				s_SongSetData.pJacketSprite = pSprite;

				HpLoadingManager.SetProgress(1.0f, 1.0f);
				HpLoadingManager.EndLoading();
			}
		});
	}
}
