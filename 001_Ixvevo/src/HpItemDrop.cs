/*
 * Plays an item drop with a pause and skip. SetItem writes a rich-text label into a reused
 * StringBuilder, and Play starts the drop animation, whose end callback sets the finished flag.
 * Wait freezes the animation once per SetUp, and a touch while it is frozen seeks close to the end
 * and resumes. Initialize must run before SetItem because it creates the builder.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// アイテムドロップ演出.
/// </summary>
public class HpItemDrop : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// Public
	//-------------------------------------------------------------------------
	public void Initialize()
	{
		// maxTextLength sets only the starting capacity, and longer labels still grow the builder.
		mbrTextBuilder = new StringBuilder(maxTextLength);
	}
	
	public void SetUp()
	{
		mbrIsSet = false;
		mbrIsFinished = false;
		mbrIsWaiting = false;
		mbrHasWaited = false;
	}

	public void MainUpdate()
	{
		// A touch counts only while paused and unfinished, and playback then resumes from
		// timeReamaining seconds before the clip end.
		if (!mbrIsFinished && mbrIsWaiting && HpDef.CheckIsScreenTouched()) {
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
			Skip();
			Resume();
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

	public void SetItem(Sprite pSprite, string pName, int sQuantity)
	{
		imageItem.sprite = pSprite;

		// Resetting the length reuses one buffer across calls.
		mbrTextBuilder.Length = 0;
		// With quantity 3 the result is the name and the common/multiple message inside a #333333
		// colour tag, followed by 3 inside a #0066ff tag.
		mbrTextBuilder.Append("<color=");
		mbrTextBuilder.Append("#333333");
		mbrTextBuilder.Append(">");
		mbrTextBuilder.Append(pName);
		mbrTextBuilder.Append(HpLocalizeManager.GetMessage("common/multiple").message);
		mbrTextBuilder.Append("</color>");
		mbrTextBuilder.Append("<color=");
		mbrTextBuilder.Append("#0066ff");
		mbrTextBuilder.Append(">");
		mbrTextBuilder.Append(sQuantity);
		mbrTextBuilder.Append("</color>");
		textItem.text = mbrTextBuilder.ToString();

		mbrIsSet = true;
	}

	public void Play()
	{
		unityAnimDrop.Reset();
		unityAnimDrop.Play(Finish);
	}

	public void Wait()
	{
		// The pause happens at most once until SetUp clears mbrHasWaited.
		if (!mbrHasWaited) {
			unityAnimDrop.objAnim[unityAnimDrop.objAnim.clip.name].speed = 0f;
			mbrIsWaiting = true;
			mbrHasWaited = true;
		}
	}

	//-------------------------------------------------------------------------
	// Private
	//-------------------------------------------------------------------------
	[SerializeField] private Image imageItem;
	[SerializeField] private Text textItem;
	[SerializeField] private HpUnityAnimation unityAnimDrop;
	[SerializeField] private float timeReamaining = 0.5f;
	[SerializeField] private int maxTextLength = 30;

	private StringBuilder mbrTextBuilder;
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
		unityAnimDrop.objAnim[unityAnimDrop.objAnim.clip.name].time = unityAnimDrop.objAnim.clip.length - timeReamaining;
	}

	private void Finish()
	{
		mbrIsFinished = true;
	}
}
