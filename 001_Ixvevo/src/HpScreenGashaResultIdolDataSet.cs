using UnityEngine;
using System.Collections.Generic;

public class HpScreenGashaResultIdolDataSet
{
	/// <summary>ユーザー情報</summary>
	public HpUserCard userCard;
	
	/// <summary>マスター情報</summary>
	public HpMasterCard masterCard;
	
	/// <summary>結び付けたコンポーネント</summary>
	private List<HpScreenGashaResultListItem> mbrBindComponents = new List<HpScreenGashaResultListItem>();
	
	/// <summary>
	/// Initializes a new instance of the <see cref="HpScreenGashaResultIdolDataSet"/> class.
	/// </summary>
	/// <param name="userCard">User card.</param>
	public HpScreenGashaResultIdolDataSet(HpUserCard userCard)
	{
		this.userCard = userCard;
		// The master card is looked up by cardId when the data set is built, so cardId must exist
		// in the master table.
		masterCard = HpMasterManager.GetMasterDataCard () [userCard.cardId];
	}

	/// <summary>
	/// 表示の切り替え
	/// </summary>
	public void SwitchDisplay()
	{
		// These loops act only on active bound items; inactive ones are skipped.
		for(int i = 0; i < this.mbrBindComponents.Count; i++) {
			if(this.mbrBindComponents[i].gameObject.activeSelf) {
				this.mbrBindComponents[i].SwitchDisplay();
			}
		}
	}
	
	/// <summary>
	/// コンポーネントを関連付け
	/// </summary>
	/// <param name="pCom">P com.</param>
	public void AddBindComponent(HpScreenGashaResultListItem pCom)
	{
		// Binding the same item twice is ignored, so effects never run twice on it.
		if(this.mbrBindComponents.Contains(pCom)) { return; }
		this.mbrBindComponents.Add (pCom);
	}
	
	/// <summary>
	/// ボーカル取得
	/// </summary>
	/// <returns>The vocal.</returns>
	public int GetVocal()
	{
		return userCard.CalculateVocal(userCard.level);
	}
	
	/// <summary>
	/// ダンス取得
	/// </summary>
	/// <returns>The dance.</returns>
	public int GetDance()
	{
		return userCard.CalculateDance(userCard.level);

	}
	
	/// <summary>
	/// ビジュアル取得
	/// </summary>
	/// <returns>The visual.</returns>
	public int GetVisual()
	{
		return userCard.CalculateVisual(userCard.level);
	}

	/// <summary>
	/// ライト用アニメーション再生
	/// </summary>
	public void PlayLightAnimation() {
		for(int i = 0; i < this.mbrBindComponents.Count; i++) {
			if(this.mbrBindComponents[i].gameObject.activeSelf) {
				this.mbrBindComponents[i].PlayAnimation();
			}
		}
	}

	public void DisableAnimation() {
		for(int i = 0; i < this.mbrBindComponents.Count; i++) {
			if(this.mbrBindComponents[i].gameObject.activeSelf) {
				this.mbrBindComponents[i].DisableAnimation();
			}
		}
	}
	
	/// <summary>
	/// アニメーションが再生終了かどうか
	/// </summary>
	/// <returns><c>true</c>, if animation was ended, <c>false</c> otherwise.</returns>
	public bool IsEndAnimation() {
		for(int i = 0; i < this.mbrBindComponents.Count; i++) {
			if(this.mbrBindComponents[i].gameObject.activeSelf) {
				if(!this.mbrBindComponents[i].IsEndAnimation()) {
					// 再生中のコンポーネントがあるよ
					return false;
				}
			}
		}
		// True when there are no active bound items at all.
		return true;
	}
}
