/*
 * Shows one item the player holds inside an exchange-list row: a thumbnail and the current
 * quantity. The parent row shows or hides it depending on how many display items its list has.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenExchangeListItemPossessionView : MonoBehaviour
{
	#region constant value
	#endregion

	#region public : Exposed to Unity
	[SerializeField] private Transform thumbnailParent;
	[SerializeField] private Text possessionCountText;
	#endregion

	#region public : Unity から参照されないメンバ変数
	#endregion

	#region private : Unity から参照されないメンバ変数
	#endregion

	#region public : Unity関数
	#endregion

	#region public : ビルド防止用
	public void Init(string pItemType, int sItemId)
	{
		this.NullCheck();
		// Calls HpItemThumbnail.Load on every Init and keeps no reference to reuse later.
		HpItemThumbnail.Load(thumbnailParent, sItemId, pItemType);
		var multiple = HpLocalizeManager.GetMessage("common/multiple").message;
		// The count is read when Init runs, so it reflects holdings at that moment. It is appended
		// after the localized multiplier text.
		possessionCountText.text = multiple + HpDef.GetPossessionItemNum(sItemId, pItemType);
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	#endregion

	#region protected : Unity関数
	#endregion

	#region protected : override/new 関数
	#endregion

	#region private : 小処理まとめ用関数
	#endregion

	#region private : 集合イベントのコールバック関数
	#endregion

	#region private : 内部作業用関数
	private void NullCheck()
	{

	}
	#endregion
}
