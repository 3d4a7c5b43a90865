/*
 * Fills one card-reveal screen for a drawn gasha card. InitializeUI first hides the image slots,
 * then looks up the card and its character in master data. It requests each sprite through a
 * callback, and each callback sets the sprite on every slot in its array and re-enables it. A slot
 * therefore stays hidden until its sprite arrives, or for good when its rarity or effect condition
 * is not met. It then switches the element's line groups, loads backgrounds and calls SetCardInfo
 * for the rarity icon, name colours, particle colours and flavour text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// hp screen gasha open card U.
/// </summary>
public class HpScreenGashaOpenCardUI : MonoBehaviour
{

	public Image[] shilhoutteImages;        // シルエット画像
	/// <summary>
	/// These receive the same sprite as the silhouettes but keep their own material and enabled
	/// state, and DisableLoadingSpriteImages does not touch them.
	/// </summary>
	public Image[] reversalShilhoutteImages; // 逆転用シルエット
	public GameObject[] comicLinesPhysical;    // パーティクル背景(フィジカル)
	public GameObject[] comicLinesIntelli;   // パーティクル背景(知性)
	public GameObject[] comicLinesMental;    // パーティクル背景(メンタル)
	public Image[] gachaComicImages;        // 流し絵
	public Image[] cutInImages;       // カットインの時に出る画像
	public Image[] characterStandingImages; // 立ち絵
	public Transform[] characterBackgroundTransform;   // カードレア度ごとの背景画像
	public Image[] rarityIcons;     // キャラランク(R,SR,SSR...)
	public Image[] characterNameBackground; // キャラ名学前の背景
	public Outline[] characterNameOutLines;     // キャラ名等に表示する輪郭
	public Text[] anotherNameText;            // 二つ名エリア
	public Text[] characterNameText;            // キャラ名
	public Text[] characterFuriganaText;            // キャラのふりがな
	public Image[] characterSignImages;        // キャラ名の横にでる丸いマーク
	public Image[] characterReversalSerifImages; // 逆転時のセリフが書かれた画像
	public HpJpnPhenationText[] characterFlavorText;     // フレーバーテキスト
	public GameObject[] characterVoiceIcon; // ボイスアイコン
	public Sprite physicalNameBackground; // フィジカルの名前を表示する背景
	public Sprite intelliNameBackground;    // 知性の名前を表示する背景
	public Sprite mentalNameBackground; // メンタルの名前を表示する背景
	/// <summary>
	/// Indexed by HpRarityIcon.CalcRarityIndex in SetCardInfo, so its order must match the indices
	/// that method returns.
	/// </summary>
	public Sprite[] raritySprites;  // レア度による画像リスト
	public ParticleSystem[] reversalEffectKiraParticle; // 逆転演出時にでるキラキラパーティクルのリスト
	public ParticleSystem[] reversalEffectNameFadeParticle; // 逆転演出時のテロップ背景エフェクトリスト
	public Material physicalParticleParMaterial; // 逆転演出時に写るキラキラエフェクトを変えるためのマテリアル
	public Material mentalParticleParMaterial;
	public Material intelliParticleParMaterial;
	/// <summary>
	/// Its material is replaced in SetCardInfo according to the card's element.
	/// </summary>
	public ParticleSystemRenderer reversalCutinParticlePar; // 逆転演出時のキラキラエフェクト背景
	public Color physicalNameColor = Color.white;   // フィジカルカードの名前表示に使用する色
	public Color mentalNameColor = Color.white; // メンタルカードの名前表示に使用する色
	public Color intelliNameColor = Color.white;    // 知性カードの名前表示に使用する色
	public Color physicalParticleEffectColor = Color.white;     // フィジカルカードの各エフェクトに使用する色
	public Color mentalParticleEffectColor = Color.white;   // メンタルカードの各エフェクトに使用する色
	public Color intelliParticleEffectColor = Color.white; // 知性カードの各エフェクトに使用する色
	public Image[] reversalEffectSerifDecoLine; // 逆転演出時に表示される装飾線のレア度による切り替え
	public Sprite reversalEffectSerifDecoLineSR;// SR以下のデコレーションライン画像
	public Sprite reversalEffectSerifDecoLineSSR; // SSRのデコレーションライン画像
	/// <summary>
	/// Matched against HpMasterWords.scene together with the character id to pick a new character's
	/// first-meeting line.
	/// </summary>
	private string c_NEW_SCOUT_SERIF_KEY = "NewScout";  // 初登場カードの際に使用されるフレーバーテキストのキー

	private void Start()
	{
		ErrorCheckPublicObject();
	}

	/// <summary>
	/// Initialize the UI.
	/// </summary>
	/// <param name="cardItem">Card item.</param>
	public void InitializeUI(HpResponseGashaDrawItem cardItem)
	{
		// 各画像をLoad処理が完了するまで非表示
		DisableLoadingSpriteImages();

		HpMasterCard card = HpMasterManager.GetMasterDataCard()[cardItem.cardId];
		HpDef.eRARITY eRarity = (HpDef.eRARITY)card.rarity;
		HpDef.eCHARATYPE eCharaType = (HpDef.eCHARATYPE)card.FindElement();
		// The changed state selects the costume used for the standing and cut-in art here, and via
		// SetCardInfo the rarity icon and flavour text.
		HpDef.eCHANGE_STATE eChangeState = (cardItem.IsChangeOnly()) ? HpDef.eCHANGE_STATE.CHANGE : HpDef.eCHANGE_STATE.NOT_CHANGE;

		HpMasterCharacter character = HpMasterManager.GetMasterDataCharacter()[card.characterId];

		// シルエットの読み込み
		character.GetSpriteStanding((Sprite sprite) =>
		{
			for (int i = 0; i < shilhoutteImages.Length; ++i)
			{
				Image shilhoutteImage = shilhoutteImages[i];
				if (shilhoutteImage != null)
				{
					shilhoutteImage.sprite = sprite;
					shilhoutteImage.SetNativeSize();

					// 逆転効果の有無を確認し、有効な場合は逆転時のレアリティのシルエットマテリアルを適用する(再召喚をSSR化した際のシルエット)
					// ※ 逆転画像は書けないので切替で表示する
					int reversalRarity = card.rarity;
					// With a positive effectType the silhouette rarity is effectType / 10 in
					// integer division, capped at the card's own rarity. For example, effectType
					// 25 on a rarity-3 card gives Min(2, 3) = 2, and effectType 45 gives Min(4, 3)
					// = 3. A zero or negative effectType keeps card.rarity.
					if (cardItem.effectType > 0)
					{
						reversalRarity = Mathf.Min(cardItem.effectType / 10, card.rarity);
					}
					shilhoutteImage.material = HpScreenGashaCommonUI.I.GetSilhouetteMaterial((HpDef.eRARITY)reversalRarity);
					shilhoutteImage.enabled = true;
				}
			}
			// 逆転時のシルエットの読み込み
			for (int i = 0; i < reversalShilhoutteImages.Length; ++i)
			{
				// Only the sprite and size are set here; the material and visibility of these
				// images are left as they are.
				Image reversalshilhoutteImage = reversalShilhoutteImages[i];
				if (reversalshilhoutteImage != null)
				{
					reversalshilhoutteImage.sprite = sprite;
					reversalshilhoutteImage.SetNativeSize();
				}
			}
		}, false);

		// キャラクター流し絵の読み込み
		character.GetSpriteComic((Sprite sprite) =>
		{
			for (int i = 0; i < gachaComicImages.Length; ++i)
			{
				Image gachaComic = gachaComicImages[i];
				if (gachaComic != null)
				{
					gachaComic.sprite = sprite;
					gachaComic.enabled = true;
				}
			}
		}, false);

		// キャラクター立ち絵の読み込み
		HpMasterCardCostume cardCostume = HpDef.GetCardCostumeFromMasterCard(card, eChangeState);
		// The costume comes from the card and the change state, so a changed card shows different
		// standing art from an unchanged one.
		cardCostume.GetSpriteFullScreen((Sprite sprite) =>
		{
			for (int i = 0; i < characterStandingImages.Length; ++i)
			{
				Image standingImage = characterStandingImages[i];
				if (standingImage != null)
				{
					standingImage.sprite = sprite;
					standingImage.SetNativeSize();
					standingImage.enabled = true;
				}
			}
		});

		// SR以上は星のマークの画像を差し込む
		if (eRarity >= HpDef.eRARITY.SR)
		{
			// Below SR no sign sprite is requested, so the sign slots stay hidden from
			// DisableLoadingSpriteImages.
			character.GetSpriteSign((Sprite sprite) =>
			{
				for (int i = 0; i < characterSignImages.Length; ++i)
				{
					Image signImage = characterSignImages[i];
					if (signImage != null)
					{
						signImage.sprite = sprite;
						signImage.SetNativeSize();
						signImage.enabled = true;
					}
				}
			}, false);
		}

		// 逆転時のセリフ読み込み
		if (cardItem.effectType > 0)
		{
			// The reversal line is only requested for a positive effectType; otherwise these slots
			// stay hidden.
			character.GetSpriteReversalSerif((Sprite sprite) =>
			{
				for (int i = 0; i < characterReversalSerifImages.Length; ++i)
				{
					Image serifImage = characterReversalSerifImages[i];
					if (serifImage != null)
					{
						serifImage.sprite = sprite;
						serifImage.SetNativeSize();
						serifImage.enabled = true;
					}
				}
			}, false);

			// 逆転効果のセリフ背景をレアリティで切り替え
			for (int i = 0; i < reversalEffectSerifDecoLine.Length; ++i)
			{
				// SSR gets the SSR decoration line, and every lower rarity gets the SR one.
				reversalEffectSerifDecoLine[i].sprite = eRarity == HpDef.eRARITY.SSR ? reversalEffectSerifDecoLineSSR : reversalEffectSerifDecoLineSR;
			}
		}

		// 各パーティクルエフェクトの有効化
		SetLineObjectActive(eCharaType);

		// カットインイラストの読み込み
		if (eRarity >= HpDef.eRARITY.SR)
		{
			// The cut-in reuses the same full-screen costume art as the standing image, through a
			// second request with its own callback.
			cardCostume.GetSpriteFullScreen((Sprite sprite) =>
			{
				for (int i = 0; i < cutInImages.Length; ++i)
				{
					Image cutInImage = cutInImages[i];
					if (cutInImage != null)
					{
						cutInImage.sprite = sprite;
						cutInImage.SetNativeSize();
						cutInImage.enabled = true;
					}
				}
			});
		}

		// 背景読み込み
		for (int i = 0; i < characterBackgroundTransform.Length; ++i)
		{
			// Each background transform gets its own loader, fed the master card.
			HpCommonCardBg.Load(characterBackgroundTransform[i]).SetBg(card, false);
		}

		// カードのパラメータ入力
		SetCardInfo(card, character, cardItem.isNewCharacter, cardItem.IsChangeOnly());
	}

	/// <summary>
	/// Sets the line object active.
	/// </summary>
	/// <param name="element">Element.</param>
	private void SetLineObjectActive(HpDef.eCHARATYPE element)
	{
		// フィジカルの背景線を表示
		foreach (GameObject lineObject in comicLinesPhysical)
		{
			// Each group is active only when the element matches, so at most one group shows; an
			// element matching none of the three hides all of them.
			lineObject.SetActive(element == HpDef.eCHARATYPE.PHYSICAL);
		}
		// 知性の背景線を表示
		foreach (GameObject lineObject in comicLinesIntelli)
		{
			lineObject.SetActive(element == HpDef.eCHARATYPE.INTELLI);
		}
		// メンタルの背景線を表示
		foreach (GameObject lineObject in comicLinesMental)
		{
			lineObject.SetActive(element == HpDef.eCHARATYPE.MENTAL);
		}
	}

	/// <summary>
	/// Sets the card info.
	/// </summary>
	/// <param name="card">Card.</param>
	/// <param name="character">Character.</param>
	/// <param name="isNewCaracter">If set to <c>true</c> is new caracter.</param>
	/// <param name="isChanged">If set to <c>true</c> is changed.</param>
	private void SetCardInfo(HpMasterCard card, HpMasterCharacter character, bool isNewCaracter, bool isChanged)
	{
		Sprite rarityIcon = null;
        // 属性によって変更する画像
        Sprite nameBackGround = null;
        Color pointColor = Color.white;
        Color effectColor = Color.white;
		// An element outside the three cases leaves the name background null, both colours white
		// and the cut-in particle material unchanged.
		switch ((HpDef.eCHARATYPE)card.FindElement())
		{
			case HpDef.eCHARATYPE.PHYSICAL:
				nameBackGround = physicalNameBackground;
				pointColor = physicalNameColor;
				reversalCutinParticlePar.material = physicalParticleParMaterial;
				effectColor = physicalParticleEffectColor;
				break;
			case HpDef.eCHARATYPE.INTELLI:
				nameBackGround = intelliNameBackground;
				pointColor = intelliNameColor;
				reversalCutinParticlePar.material = intelliParticleParMaterial;
				effectColor = intelliParticleEffectColor;
				break;
			case HpDef.eCHARATYPE.MENTAL:
				nameBackGround = mentalNameBackground;
				pointColor = mentalNameColor;
				reversalCutinParticlePar.material = mentalParticleParMaterial;
				effectColor = mentalParticleEffectColor;
				break;
			default:
				break;
		}

		// レアリティ表示
		rarityIcon = raritySprites[HpRarityIcon.CalcRarityIndex((int)card.keyId, isChanged)];
		// The icon index depends on keyId and the changed state, not on card.rarity, so a changed
		// card can show a different icon.
		foreach (Image image in rarityIcons)
		{
			image.sprite = rarityIcon;
			image.SetNativeSize();
		}

		// キャラ名背景設定
		foreach (Image image in characterNameBackground)
		{
			image.sprite = nameBackGround;
		}
		foreach (Outline outLine in characterNameOutLines)
		{
			outLine.effectColor = pointColor;

		}
		// 二つ名設定
		foreach (Text text in anotherNameText)
		{
			text.color = pointColor;
			text.text = card.nickname;
		}

		// 逆転時の二つ名周囲エフェクト用色
		foreach (ParticleSystem effect in reversalEffectNameFadeParticle)
		{
			// startColor affects particles emitted after this point, so it must be set before the
			// reversal effect plays.
			effect.startColor = effectColor;
		}

		// 逆転時のキラキラエフェクト用色
		foreach (ParticleSystem effect in reversalEffectKiraParticle)
		{
			effect.startColor = effectColor;
		}

		// キャラ名表示
		foreach (Text text in characterNameText)
		{
			text.text = character.name;
		}

		// キャラ名フリガナ表示
		foreach (Text text in characterFuriganaText)
		{
			text.text = character.nameRoman;
		}

		// This uses the same mapping as InitializeUI, so the flavour text comes from the same
		// costume as the standing art.
		HpDef.eCHANGE_STATE changeState = (isChanged) ? HpDef.eCHANGE_STATE.CHANGE : HpDef.eCHANGE_STATE.NOT_CHANGE;
		if (isNewCaracter)
		{
			foreach (HpJpnPhenationText text in characterFlavorText)
			{
				// isNewCaracter時は、初回カードの場合のみに表示される「はじめまして！」系のセリフを挿入する
				List<HpMasterWords> wordsList = HpMasterManager.GetMasterData<HpMasterWords>().Values.ToList();
				// First throws when no word has the NewScout scene for this character, and if
				// several match it takes the first one in the order of Values.
				text.text = wordsList.First(word => (word.scene == c_NEW_SCOUT_SERIF_KEY && word.targetId == card.characterId)).words;
			}
		}
		else
		{
			HpMasterCardCostume cardCostume = HpDef.GetCardCostumeFromMasterCard(card, changeState);
			foreach (HpJpnPhenationText text in characterFlavorText)
			{
				text.text = cardCostume.flavorText;
			}
		}

		// ボイスの有無を判定
		foreach (GameObject icon in characterVoiceIcon)
		{
			// Voice icons show only for a new character, the same case that uses the first-meeting
			// line.
			icon.SetActive(isNewCaracter);
		}
	}

	/// <summary>
	/// シルエット、流し絵が非同期処理中のうちは非表示にするための処理
	/// </summary>
	private void DisableLoadingSpriteImages()
	{
		// Each loader callback re-enables its own slots. Slots whose sprite is never requested for
		// this card, such as signs below SR, therefore remain hidden.
		for (int i = 0; i < shilhoutteImages.Length; ++i)
		{
			shilhoutteImages[i].enabled = false;
		}
		for (int i = 0; i < gachaComicImages.Length; ++i)
		{
			gachaComicImages[i].enabled = false;
		}
		for (int i = 0; i < characterStandingImages.Length; ++i)
		{
			characterStandingImages[i].enabled = false;
		}
		for (int i = 0; i < characterSignImages.Length; ++i)
		{
			characterSignImages[i].enabled = false;
		}
		for (int i = 0; i < characterReversalSerifImages.Length; ++i)
		{
			characterReversalSerifImages[i].enabled = false;
		}
		for (int i = 0; i < cutInImages.Length; ++i)
		{
			cutInImages[i].enabled = false;
		}
	}

	/// <summary>
	/// 対象スクリーンに登録されているパブリックオブジェクトの登録ミスチェック
	/// </summary>
	void ErrorCheckPublicObject()
	{
	}
}
