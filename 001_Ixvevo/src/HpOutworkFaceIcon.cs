using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wraps a size S HpFaceIcon with selection, working and numbered badge overlays; LoadFaceIcon must
/// run before any method that uses faceIcon.
/// </summary>
public class HpOutworkFaceIcon : MonoBehaviour
{
	[SerializeField]
	private GameObject		outworkSelecting;	// 選択しているか示すもの

	[SerializeField]
	private GameObject		outworkWorking;		// 作業中か示すもの

	private HpFaceIcon		faceIcon;			// フェイスアイコン 

	[SerializeField]
	private List<GameObject>	positionBadges = new List<GameObject>();


	private void ErrorCheck()
	{}

	/// <summary>
	/// Load function call start FaceIcon function, and do some setting.
	/// 
	/// </summary>
	/// <param name="pFaceIconParent">FaceIcon parent transform.</param>
	/// <param name="pButtonClickUp">Callback action of pushing FaceIcon.</param>
	/// <param name="pButtonClickHold">Callback action of holding FaceIcon.</param>
	public void LoadFaceIcon(Transform pFaceIconParent, 
		System.Action pButtonClickUp, 
		System.Action pButtonClickHold
	)
	{
		this.ErrorCheck();

		// 選択表示と作業中の表示は外しておく
		outworkSelecting.SetActive(false);
		outworkWorking.SetActive(false);

		// Sサイズのフェイスアイコンを取得して設定
		faceIcon = HpFaceIcon.LoadFaceIcon(HpFaceIcon.eSIZE.S, pFaceIconParent);
		// The bond button and limit-break icon are hidden, and the click sound is set but switched
		// off, so taps are silent unless turned on later.
		faceIcon.SetKizunaButtonActive(false);
		faceIcon.SetLimitBreakIconActive(false);
		faceIcon.SetClickUp(pButtonClickUp);
		faceIcon.SetHold(pButtonClickHold);
		faceIcon.SetClickUpSe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
		faceIcon.SetClickUpSoundON(false);
	}

	/// <summary>
	/// Set selected true or false.
	/// </summary>
	/// <param name="bSelected">If set to <c>true</c> b selected.</param>
	public void SetSelected(bool bSelected)
	{
		this.outworkSelecting.SetActive(bSelected);
		this.faceIcon.SetSelected(bSelected);
	}

	/// <summary>
	/// Sets the badge on or off.
	/// </summary>
	/// <param name="bActive">If set to <c>true</c> b active.</param>
	public void SetBadge(bool bActive, int sNum = 0)
	{
		// Indexes outside the badge list are ignored instead of throwing.
		if(sNum >= 0 && sNum < positionBadges.Count){
			positionBadges[sNum].SetActive(bActive);	
		}
	}

	/// <summary>
	/// Sets the running on off.
	/// </summary>
	/// <param name="bActive">If set to <c>true</c> b active.</param>
	public void SetRunning(bool bActive)
	{
		outworkWorking.SetActive(bActive);
	}

	/// <summary>
	/// Test, Set gray color.
	/// </summary>
	public void SetGray()
	{
		// Only these two colour setters check for null; the other methods that use faceIcon throw
		// if LoadFaceIcon has not run.
		if(this.faceIcon != null){
			this.faceIcon.SetGray(true);
			this.faceIcon.SetGrayText();
		}
	}	

	/// <summary>
	/// Test, Set white color.
	/// </summary>
	public void SetWhite()
	{
		if(this.faceIcon != null){
			this.faceIcon.SetGray(false);
			this.faceIcon.SetWhiteText();
		}
	}	

	/// <summary>
	/// Shows the text.
	/// Need test function, when player select battle members.
	/// </summary>
	/// <param name="ePattern">E pattern.</param>
	public void ShowText(HpFaceIconText.ePATTERN ePattern){
		this.faceIcon.ShowText(ePattern);
	}

	/// <summary>
	/// Hides the text.
	/// Need test function, when player finished select battle members.
	/// </summary>
	public void HideText()
	{
		this.faceIcon.HideText();	
	}

	/// <summary>
	/// Sets the user card data.
	/// Call HpFaceIcon function, it has process of set card data. 
	/// </summary>
	/// <param name="pUserCard">User card.</param>
	/// <param name="bIsCenter">If set to <c>true</c> b is center.</param>
	/// <param name="bIsLock">If set to <c>true</c> b is lock.</param>
	/// <param name="onCompleteLoading">On complete loading.</param>
	public void SetCardData(HpUserCard pUserCard, bool bIsCenter = false, bool bIsLock = false, System.Action onCompleteLoading = null)
	{
		this.faceIcon.SetCardData(pUserCard, bIsCenter, bIsLock, onCompleteLoading);
	}

	/// <summary>
	/// Gets the face icon.
	/// </summary>
	/// <returns>The face icon.</returns>
	public HpFaceIcon GetFaceIcon(){
		return faceIcon;
	}

	/// <summary>
	/// Function has reset process for all position bages.
	/// </summary>
	public void ResetBadge()
	{
		for(var i = 0; i < this.positionBadges.Count; ++i) {
			this.SetBadge(false, i);
		}
	}
}
