/*
 * Shows a scouted idol card. SetIdol fills the rarity frame, portrait, names and line text and
 * keeps the words entry for voice, and Play runs the drop animation, which calls Finish at its
 * end. Wait freezes the animation once per SetUp. While it is frozen, a screen touch in MainUpdate
 * plays a push sound, seeks close to the clip end, resumes normal speed and stops the voice. SetUp
 * clears the flags so the object can be reused.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイドルスカウト.
/// </summary>
public class HpIdolScout : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// Public
	//-------------------------------------------------------------------------
	public const string c_CHARA_WORD_SCENE = "Work";

	public void SetUp()
	{
		mbrMstWords = null;

		mbrIsSet = false;
		mbrIsFinished = false;
		mbrIsWaiting = false;
		mbrHasWaited = false;
	}

	public void MainUpdate()
	{
		// A touch is acted on only while paused and not yet finished.
		if (!mbrIsFinished && mbrIsWaiting && HpDef.CheckIsScreenTouched()) {
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
			Skip();
			Resume();
			// The voice is stopped only when a words entry is set, the same check PlayVoice uses.
			if (mbrMstWords != null) {
				HpUIAudioPlayer.StopVoice();
			}
		}
	}

	public bool GetIsSet()
	{
		return mbrIsSet;
	}

	public bool GetIsFinished()
	{
		return mbrIsFinished;
	}

	public void SetIdol(HpMasterCard pMstCard, HpMasterWords pMstWord, Sprite pSprite)
	{
		int rarityNum = HpDef.GetEnumItemCount<HpDef.eCHARATYPE>();
		int element = pMstCard.FindElement();
		int rarity = pMstCard.rarity;
		// The table holds one row per rarity, and each row has one entry per character type. For
		// example, with 3 types, rarity 2 and element 1 select index 3*2+1 = 7.
		imageRarity.sprite = spritesRarity[rarityNum * rarity + element];
		imageIdol.sprite = pSprite;
		
		imageRarity.SetNativeSize();
		imageIdol.SetNativeSize();

		// Part 0 is shown as the card name and part 1 as the character name, so at least two parts
		// are needed.
		string[] sNames = pMstCard.GetSplitNames();
		textCardName.text = sNames[0];
		textCharaName.text = sNames[1];
		textSerif.text = pMstWord.words;
		mbrMstWords = pMstWord;

		mbrIsSet = true;
	}

	public void Play()
	{
		unityAnimDrop.Reset();
		unityAnimDrop.Play(Finish);
	}

	public void PlayVoice()
	{
		if (mbrMstWords != null) {
			HpUIAudioPlayer.PlayVoice(mbrMstWords.fileName, mbrMstWords.cueName);
		}
	}

	public void Wait()
	{
		// mbrHasWaited limits the pause to once per SetUp, even if Wait is called on later frames.
		if (!mbrHasWaited) {
			unityAnimDrop.objAnim[unityAnimDrop.objAnim.clip.name].speed = 0f;
			mbrIsWaiting = true;
			mbrHasWaited = true;
		}
	}

	//-------------------------------------------------------------------------
	// Private
	//-------------------------------------------------------------------------
	[SerializeField] private Image imageIdol;
	[SerializeField] private Image imageRarity;
	[SerializeField] private Text textCardName;
	[SerializeField] private Text textCharaName;
	[SerializeField] private Text textSerif;
	[SerializeField] private HpUnityAnimation unityAnimDrop;
	[SerializeField] private float timeReamaining = 0.5f;
	[SerializeField] private Sprite[] spritesRarity;

	private HpMasterWords mbrMstWords;
	private bool mbrIsSet;
	private bool mbrIsFinished;
	private bool mbrIsWaiting;
	private bool mbrHasWaited;

	/// <summary>
	/// 再開.
	/// </summary>
	private void Resume()
	{
		unityAnimDrop.objAnim[unityAnimDrop.objAnim.clip.name].speed = 1f;
		mbrIsWaiting = false;
	}

	/// <summary>
	/// 終了間近までシーク.
	/// </summary>
	private void Skip()
	{
		// The seek lands timeReamaining seconds before the end, so only the tail plays. For
		// example, a 3 s clip with 0.5 jumps to 2.5 s.
		unityAnimDrop.objAnim[unityAnimDrop.objAnim.clip.name].time = unityAnimDrop.objAnim.clip.length - timeReamaining;
	}

	private void Finish()
	{
		mbrIsFinished = true;
	}
}
