using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// HpListのアイテムクラスです
/// </summary>
public class HpSwitchListItem : MonoBehaviour
{

	//============================================================================
	// 定数 
	//============================================================================

	//============================================================================
	// 変数
	//============================================================================

	/// <summary>親となるHpSwitchList</summary>
	private HpSwitchList			mbrSwitchList;

	/// <summary>スイッチインのアニメーション</summary>
	public HpAnimPlayer				animSwitchIn;

	/// <summary>スイッチアウトのアニメーション</summary>
	public HpAnimPlayer				animSwitchOut;

	/// <summary>スイッチインの開始時に行う処理</summary>
	public Action					OnSwitchInStart;

	/// <summary>スイッチインの終了時に行う処理</summary>
	public Action					OnSwitchInEnd;

	/// <summary>スイッチアウトの開始時に行う処理</summary>
	public Action					OnSwitchOutStart;

	/// <summary>スイッチアウトの終了時に行う処理</summary>
	public Action					OnSwitchOutEnd;
		
	//============================================================================
	// 関数
	//============================================================================

	/// <summary>
	/// スクリーンをスワイプする
	/// @params sIndex 切り替え先のスクリーンのインデックス、通常は左右スワイプを前提として引数なしで呼び出す
	/// @return none
	/// </summary>
	public void SwitchScreen(int sIndex = -1)
	{
		// Throws until SetParentList has been called, which happens when the list shows this item.
		this.mbrSwitchList.SwitchScreen(sIndex);
	}

	/// <summary>
	/// 親となるHpListのインスタンスをセットする
	/// @params pParent 親となるHpListのインスタンス
	/// @return none
	/// </summary>
	public void SetParentList(HpSwitchList pParent)
	{
		this.mbrSwitchList = pParent;
	}
	
	/// <summary>
	/// スイッチインアニメーションを再生中かどうか
	/// @params none
	/// @return true..スイッチインのアニメーションが再生中 false..スイッチインのアニメーションが再生中でない、もしくはアニメーションが登録されていない
	/// </summary>
	public bool IsSwitchInAnimPlaying()
	{	
		if (this.animSwitchIn == null) {
			return false;
		}
		// Any assigned animation that has not ended counts as playing, including one that was
		// never started.
		return !this.animSwitchIn.IsEnd();
	}

	/// <summary>
	/// スイッチアウトアニメーションを再生中かどうか
	/// @params none
	/// @return true..スイッチアウトのアニメーションが再生中 false..スイッチアウトのアニメーションが再生中でない、もしくはアニメーションが登録されていない
	/// </summary>
	public bool IsSwitchOutAnimPlaying()
	{
		if (this.animSwitchOut == null) {
			return false;
		}
		return !this.animSwitchOut.IsEnd();
	}
}
