/*
 * The sort toggle button. Each press goes to a single callback that advances the sort kind
 * elsewhere. The button shows the localized name of the current kind, and its visibility is
 * controlled from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenExchangeSortView : MonoBehaviour
{
	#region constant value
	#endregion

	#region public : Exposed to Unity
	[SerializeField] private HpButtonEX onNextSortButton;
	[SerializeField] private Text buttonText;
	#endregion

	#region public : Unity から参照されないメンバ変数
	#endregion

	#region private : Unity から参照されないメンバ変数
	#endregion

	#region public : Unity関数
	#endregion

	#region public : ビルド防止用
	public void Initialize(System.Action pOnSelectNextType)
	{
		NullCheck();
		this.onNextSortButton.OnClickUp(pOnSelectNextType);
	}

	public void UpdateSortButtonText(HpScreenExchangeDomain.eSORTKIND eSortKind)
	{
		var text = string.Empty;
		// Each of the four kinds maps to its own localized key. An unlisted value leaves the key
		// empty before the lookup.
		switch (eSortKind)
		{
			case HpScreenExchangeDomain.eSORTKIND.All:
				text = "common/all";
				break;
			case HpScreenExchangeDomain.eSORTKIND.Idol:
				text = "common/idol";
				break;
			case HpScreenExchangeDomain.eSORTKIND.Item:
				text = "common/item";
				break;
			case HpScreenExchangeDomain.eSORTKIND.Other:
				text = "common/other";
				break;
		}
		this.buttonText.text = HpLocalizeManager.GetMessage(text).message;
	}

	public void Show()
	{
		// HpScreenExchangeView shows it when a list's items open and hides it for categories and
		// for the no-category alert.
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
