/*
 * Fills a loading-screen profile card with a character picked at random from master data. The card
 * shows portrait and catch-copy sprites loaded by callback, the unit name, profile fields, and
 * colours chosen by the character's element. SetCharacterData does all the work, and OnEnable
 * reruns it for a new pick on each re-enable after Start has run. OnDisable unloads the sprites of
 * the current pick.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HpScreenLoadingCharacterIntroduction : MonoBehaviour {

	private const string c_NAME_FORMAT = "<color={0}>{1}</color>{2}<size=30>({3})</size>";
	private const string c_NAME_ROMAN_FORMAT = "<color={0}>{1}</color>{2}";

	public Image characterImage;			// キャラクター立ち絵
	public Image catchCopyImage;			// キャラクターキャッチフレーズ画像
	public Text characterName;				// キャラクター名
	public Text characterNameRoman;			// キャラクターローマ字表記
	public Text affiliation;			// 所属
	public Text formerJob;				// 元職
	public Text birthday;				// 誕生日
	public Text bloodType;				// 血液型
	public Text height;					// 身長
	public Text weight;					// 体重
	public Image formerJobBackground;	// 肩書背景
	public Sprite physicalFormerJobSprite;	// 元職スプライト(Pt)
	public Sprite intelliFormerJobSprite;	// 元職スプライト(Mu)
	public Sprite mentalFormaerJobSprite;	// 元職スプライト(Sg)
	public Image starDecoration;		// 星装飾
	public Image[] lineDecoration;		// 線装飾
	public Text[] attributeTexts;		// 吹き出しの中のテキスト

	public Color physicalStarColor = Color.white;		// Pt時、星装飾色
	public Color intelliStarColor = Color.white;		// Mu時、星装飾色
	public Color mentalStarColor = Color.white;			// Sg時、星装飾色
	public Color physicalLineColor = Color.white;		// Pt時、線装飾色
	public Color intelliLineColor = Color.white;		// Mu時、線装飾色
	public Color mentalLineColor = Color.white;			// Sg時、線装飾色
	public Color physicalTextColor = Color.white;		// Pt時、吹き出し内テキスト色
	public Color intelliTextColor = Color.white;		// Mu時、吹き出し内テキスト色
	public Color mentalTextColor = Color.white;			// Sg時、吹き出し内テキスト色

	/// <summary>
	/// Set at the end of Start; Unity calls OnEnable before the first Start, so the first pick
	/// comes only from an explicit SetCharacterData call, such as the one in
	/// HpScreenLoadingNormal.Start.
	/// </summary>
	public bool mbrIsInitialized;

	private HpMasterCharacter mbrCharacter;

	// Use this for initialization
	private void Start () 
	{
		ErrorCheckPublicObject();
		mbrIsInitialized = true;
	}

	private void OnEnable () 
	{
		if (mbrIsInitialized){
			SetCharacterData();
		}
	}

	private void OnDisable ()
	{
		if(mbrCharacter != null){
			mbrCharacter.UnloadAllSprites(true);
		}
	}

	public void SetCharacterData()
	{
		// Both images stay hidden until their sprite callbacks arrive, so the previous character's
		// art is not shown beside the new text.
		characterImage.gameObject.SetActive(false);
		catchCopyImage.gameObject.SetActive(false);
	
		var characters = HpMasterManager.GetMasterData<HpMasterCharacter>().Values;
		var charactersList = characters.ToList();
		// The int overload of Random.Range excludes the upper bound, so the index stays within the
		// list.
		mbrCharacter = charactersList[Random.Range(0, charactersList.Count)];
		var unit = HpMasterManager.GetMasterDataUnit()[mbrCharacter.unitId];
		var profile = HpMasterManager.GetMasterData<HpMasterCharacterProfiles>()[(int)mbrCharacter.keyId];

		mbrCharacter.GetSpriteStanding((sprite) => 
		{
			// The callback may arrive after the Image has been destroyed, which Unity's null
			// comparison detects.
			if(characterImage != null){
				characterImage.sprite = sprite;
				characterImage.SetNativeSize();
				characterImage.gameObject.SetActive(true);
			}
		}, true);

		mbrCharacter.GetSpriteCatchCopy((sprite) => 
			{
				if(catchCopyImage != null){
					catchCopyImage.sprite = sprite;
					catchCopyImage.SetNativeSize();
					catchCopyImage.gameObject.SetActive(true);
				}
			}, true);


		affiliation.text = unit.name;

		// White stays as the line and text colour for element values outside the three cases, and
		// those values also leave the former-job sprite and star colour untouched.
		var lineColor = Color.white;
		var textColor = Color.white;

		switch ((HpDef.eCHARATYPE)mbrCharacter.element)
		{
		case HpDef.eCHARATYPE.PHYSICAL:
			formerJobBackground.sprite = physicalFormerJobSprite;
			starDecoration.color = physicalStarColor;
			lineColor = physicalLineColor;
			textColor = physicalTextColor;
			break;
		case HpDef.eCHARATYPE.INTELLI:
			formerJobBackground.sprite = intelliFormerJobSprite;
			starDecoration.color = intelliStarColor;
			lineColor = intelliLineColor;
			textColor = intelliTextColor;
			break;
		case HpDef.eCHARATYPE.MENTAL:
			formerJobBackground.sprite = mentalFormaerJobSprite;
			starDecoration.color = mentalStarColor;
			lineColor = mentalLineColor;
			textColor = mentalTextColor;
			break;
		default:
			break;
		}

		// ToHtmlStringRGBA yields eight hex digits, so colorCode has the form #RRGGBBAA for the
		// rich-text color tag.
		var colorCode = "#" + ColorUtility.ToHtmlStringRGBA(textColor);
		// Only the first character of the name gets the element colour; for a name 'AB', A sits
		// inside the color tag, B follows plain, then the age in parentheses at size 30.
		characterName.text = string.Format(c_NAME_FORMAT,
											colorCode,
											mbrCharacter.name.Substring(0, 1),
											mbrCharacter.name.Substring(1),
											profile.AgeWithoutUnit());
		
		// The romanised name is upper-cased in full, and only its first letter is coloured.
		characterNameRoman.text = string.Format(c_NAME_ROMAN_FORMAT,
												colorCode,
												mbrCharacter.nameRoman.Substring(0, 1).ToUpper(),
												mbrCharacter.nameRoman.Substring(1).ToUpper());

		for (int i = 0; i < lineDecoration.Count(); ++i)
		{
			lineDecoration[i].color = lineColor;
		}
		
		for (int i = 0; i < attributeTexts.Count(); ++i)
		{
			attributeTexts[i].color = textColor;
		}

		height.text = profile.height;
		weight.text = profile.weight;
		birthday.text = profile.birthday;
		formerJob.text = profile.formerJob;
		bloodType.text = profile.bloodType;
	}

	#region private method
	//-----------------------------------------------------------------------
	// private
	private void ErrorCheckPublicObject()
	{
	}
	#endregion
}
