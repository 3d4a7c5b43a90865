/*
 * Fills the idol profile panel for one character and routes its buttons. Initialize binds each
 * button to its action from the payload. SetIdol writes the name, age and profile texts, and
 * recolors labels, sprites and dotted lines by the character's element. It also writes the release
 * rates and counts, and shows trust level, experience and fans from user data. SetScreenKind shows
 * exactly one of three UI groups: tutorial top, top or detail. SetIdolComment replaces the spoken
 * line text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenIdolFileIdolDetailView : MonoBehaviour
{
	/// <summary>
	/// Rich text that tints the first character with the element color and leaves the rest plain.
	/// </summary>
	private const string c_NAME_FORMAT = "<color={0}>{1}</color>{2}";

	private const string c_AGE_FORMAT = "({0})";

	private const string c_NAME_ROMAN_FORMAT = "<color={0}>{1}</color>{2}";

	private const string c_DIVISION_TEXT_FORMAT = "{0}/{1}";

	[Header("UI")]
	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text ageText;

	[SerializeField]
	private Text romanNameText;

	[SerializeField]
	private Text jobText;

	[SerializeField]
	private Text birthDayText;

	[SerializeField]
	private Text bloodTypeText;

	[SerializeField]
	private Text heightText;

	[SerializeField]
	private Text weightText;

	[SerializeField]
	private Text commentText;

	[SerializeField]
	private Text idoSerifText;

	[SerializeField]
	private Text trustLevelText;

	[SerializeField]
	private Text trustLevelExpText;

	[SerializeField]
	private Text funsCountText;

	[SerializeField]
	private Text[] labelTexts;

	[SerializeField]
	private Text[] kizunaReleaseRateTexts;

	[SerializeField]
	private Text[] idolMemoryReleaseRateTexts;

	[SerializeField]
	private Text[] voiceListReleaseNumTexts;

	[SerializeField]
	private Text[] cardAlbumReleaseNumTexts;

	[SerializeField]
	private Image fileTopColorImage;

	[SerializeField]
	private Image jobBgImage;

	[SerializeField]
	private Image commentBgImage;

	[SerializeField]
	private Image[] dotLines;

	[SerializeField]
	private HpUIGauge trustLevelBaseExpGauge;

	[Header("Color Resource")]
	[SerializeField]
	private Color[] fontColorList;

	[SerializeField]
	private Color[] dotColorList;

	[Header("Sprite Resource")]
	[SerializeField]
	private Sprite[] topColorImageList;

	[SerializeField]
	private Sprite[] jobBgList;

	[SerializeField]
	private Sprite[] commentBgList;

	[SerializeField]
	[Header("Button")]
	private HpButtonEX idolDetailButton;

	[SerializeField]
	private HpButtonEX scoutButton;

	[SerializeField]
	private HpButtonEX resumeButton;

	[SerializeField]
	private HpButtonEX updateCommentButton;

	[SerializeField]
	private HpButtonEX idolMemoryButton;

	[SerializeField]
	private HpButtonEX relationshipButton;

	[SerializeField]
	private HpButtonEX introductionButton;

	[SerializeField]
	private HpButtonEX kizunaPictureBookButton;

	[SerializeField]
	private HpButtonEX voiceListButton;

	[SerializeField]
	private HpButtonEX cardAlbumButton;

	[SerializeField]
	[Header("Components")]
	private GameObject tutorialTopUIComponents;

	[SerializeField]
	private GameObject topUIComponents;

	[SerializeField]
	private GameObject detailUIComponents;

	public void Initialize(HpScreenIdolFileIdolDetailButtonActionPayload pActions)
	{
		this.NullCheck();
		this.idolDetailButton.OnClickUp(pActions.showDetail);
		this.scoutButton.OnClickUp(pActions.scoutIdol);
		this.resumeButton.OnClickUp(pActions.showResume);
		this.updateCommentButton.OnClickUp(pActions.updateComment);
		this.idolMemoryButton.OnClickUp(pActions.idolMemory);
		this.relationshipButton.OnClickUp(pActions.showRelationship);
		this.introductionButton.OnClickUp(pActions.showIntroduction);
		this.kizunaPictureBookButton.OnClickUp(pActions.kizunePicutreBook);
		this.voiceListButton.OnClickUp(pActions.voiceList);
		this.cardAlbumButton.OnClickUp(pActions.cardAlbum);
	}

	/// <summary>
	/// Texts are written before colors, and user-dependent trust data is written last.
	/// </summary>
	public void SetIdol(HpMasterCharacter pCharacter, int sKizunaReleaseRate, int sIdolMemoryReleaseRate, int sVoiceReleaseNum, int sCardAlbumReleaseNum)
	{
		this.SetCharacterText(pCharacter);
		this.SetColor(pCharacter.element);
		this.SetReleaseRate(sKizunaReleaseRate, sIdolMemoryReleaseRate);
		this.SetReleaseNum(sVoiceReleaseNum, sCardAlbumReleaseNum);
		this.SetIdolDetailInfo(pCharacter);
	}

	public void SetScreenKind(HpScreenIdolFileGroup.eSCREEN_TYPE eScreenType)
	{
		// The three groups are exclusive, since each compares against a different screen type.
		this.tutorialTopUIComponents.SetActive(eScreenType == HpScreenIdolFileGroup.eSCREEN_TYPE.TUTORIAL);
		this.topUIComponents.SetActive(eScreenType == HpScreenIdolFileGroup.eSCREEN_TYPE.TOP);
		this.detailUIComponents.SetActive(eScreenType == HpScreenIdolFileGroup.eSCREEN_TYPE.DETAIL);
	}

	public void SetIdolComment(string pComment)
	{
		this.idoSerifText.text = pComment;
	}

	private void SetColor(int sElement)
	{
		// The element value indexes all five color and sprite arrays, so each array needs an entry
		// for every element used.
		Color color = this.fontColorList[sElement];
		for (int i = 0; i < this.labelTexts.Length; i++)
		{
			this.labelTexts[i].color = color;
		}
		this.fileTopColorImage.sprite = this.topColorImageList[sElement];
		this.commentBgImage.sprite = this.commentBgList[sElement];
		this.jobBgImage.sprite = this.jobBgList[sElement];
		Color color2 = this.dotColorList[sElement];
		for (int j = 0; j < this.dotLines.Length; j++)
		{
			this.dotLines[j].color = color2;
		}
	}

	private void SetCharacterText(HpMasterCharacter pCharacter)
	{
		// Profiles are looked up by the character's key id.
		HpMasterCharacterProfiles hpMasterCharacterProfiles = HpMasterManager.GetMasterData<HpMasterCharacterProfiles>()[(int)pCharacter.keyId];
		// Turns the element color into a #RRGGBBAA string for the rich text color tag.
		string str = "#" + ColorUtility.ToHtmlStringRGBA(this.fontColorList[pCharacter.element]);
		// The name must be non-empty for Substring(0, 1). A name like "Ab" gives a tinted "A"
		// followed by a plain "b".
		this.nameText.text = string.Format("<color={0}>{1}</color>{2}", str, pCharacter.name.Substring(0, 1), pCharacter.name.Substring(1));
		this.ageText.text = string.Format("(" + hpMasterCharacterProfiles.AgeWithoutUnit() + ")", hpMasterCharacterProfiles.AgeWithoutUnit());
		// Both parts of the roman name are uppercased, so "aoi" shows as a tinted "A" followed by
		// "OI".
		this.romanNameText.text = string.Format("<color={0}>{1}</color>{2}", str, pCharacter.nameRoman.Substring(0, 1).ToUpper(), pCharacter.nameRoman.Substring(1).ToUpper());
		this.jobText.text = hpMasterCharacterProfiles.formerJob;
		this.birthDayText.text = hpMasterCharacterProfiles.birthday;
		this.bloodTypeText.text = hpMasterCharacterProfiles.bloodType;
		this.heightText.text = hpMasterCharacterProfiles.height;
		this.weightText.text = hpMasterCharacterProfiles.weight;
	}

	private void SetReleaseRate(int sKizunaReleaseRate, int sIdolMemoryReleaseRate)
	{
		// The localized percentage message is used as the format, with the rate as argument {0}.
		// Each rate is written into every bound text.
		string rateFormat = HpLocalizeManager.GetMessage("common/percentage").message;
		string kizunaReleaseRateText = string.Format(rateFormat, sKizunaReleaseRate);
		for (int i = 0; i < this.kizunaReleaseRateTexts.Length; i++)
		{
			this.kizunaReleaseRateTexts[i].text = kizunaReleaseRateText;
		}
		string idolMemoryReleaseRateText = string.Format(rateFormat, sIdolMemoryReleaseRate);
		for (int j = 0; j < this.idolMemoryReleaseRateTexts.Length; j++)
		{
			this.idolMemoryReleaseRateTexts[j].text = idolMemoryReleaseRateText;
		}
	}

	private void SetReleaseNum(int sVoiceReleaseNum, int sCardAlbumReleaseNum)
	{
		// The counts are shown as plain numbers, with no format message.
		for (int i = 0; i < this.voiceListReleaseNumTexts.Length; i++)
		{
			this.voiceListReleaseNumTexts[i].text = sVoiceReleaseNum.ToString();
		}
		for (int j = 0; j < this.cardAlbumReleaseNumTexts.Length; j++)
		{
			this.cardAlbumReleaseNumTexts[j].text = sCardAlbumReleaseNum.ToString();
		}
	}

	private void SetIdolDetailInfo(HpMasterCharacter pCharacter)
	{
		HpUserCharacter userCharacter = HpUserData.GetUserCharacter((int)pCharacter.keyId);
		if (userCharacter != null)
		{
			this.trustLevelText.text = userCharacter.GetTrustLevel().ToString();
			int trustExp = userCharacter.CalculateCurrentTrustExp();
			int nextTrustLevelExp = userCharacter.CalculateNextTrustLevelExp();
			// A next-level requirement of zero or less marks max level: the text shows the
			// localized max message and the gauge is full. Otherwise, 30 of 120 shows "30/120" and
			// fills the gauge to 0.25.
			if (nextTrustLevelExp > 0)
			{
				this.trustLevelExpText.text = string.Format("{0}/{1}", trustExp, nextTrustLevelExp);
				float ratio = (float)trustExp / nextTrustLevelExp;
				this.trustLevelBaseExpGauge.UpdateGauge(ratio);
			}
			else
			{
				string message = HpLocalizeManager.GetMessage("common/max").message;
				this.trustLevelExpText.text = message;
				this.trustLevelBaseExpGauge.UpdateGauge(1f);
			}
			// The fan count goes through the shared people-count formatter.
			this.funsCountText.text = HpDef.CreatePeopleNumString(userCharacter.fansCount, true);
		}
		else
		{
			// With no user character yet, level, experience and gauge all show zero.
			this.trustLevelText.text = "0";
			this.trustLevelBaseExpGauge.UpdateGauge(0f);
			this.trustLevelExpText.text = "0";
			this.funsCountText.text = HpDef.CreatePeopleNumString(0, true);
		}
	}

	private void NullCheck()
	{
	}
}
