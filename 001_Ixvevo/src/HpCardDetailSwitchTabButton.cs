/*
 * Defines one tab button, its per-tab parameters and its paired selected and unselected visuals.
 * The owning tab row calls SetParameter right after creating the button. Start needs those stored
 * values: it wires the click, shows the lock overlay, fills both visuals with the title and name,
 * and picks sprites by tab shape. A press runs the tab's own action and then the row-wide callback
 * with this item's index, and UpdateButton toggles the button on when it matches the selected
 * index.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class HpCardDetailSwitchTabButtonUi
{
	public Image	buttonImage;
	public Text		buttonTitle;
	public Text		buttonName;

	//! パラメータを設定する
	public void SetParameter(Sprite pSprite, string pTitle, string pName)
	{
		buttonImage .sprite			= pSprite;
		buttonTitle	.text			= pTitle;
		buttonName	.text			= pName;
	}
};


public class HpCardDetailSwitchTabButtonParameter
{
	public string buttonName;
	public bool isLock;
	public Action cbPushAction;
}

public class HpCardDetailSwitchTabButton : MonoBehaviour {

	public enum eTAB_TYPE
	{
		LEFT,
		CENTER,
		RIGHT
	};

	public HpScrollItem				thisItem;

	public HpButtonEX					thisButton;
	public GameObject				lockBtnObj;			// ロック中のみ表示

	// 表示するボタン
	public HpCardDetailSwitchTabButtonUi selectedButton;
	public HpCardDetailSwitchTabButtonUi unselectedButton;

	// ロックしているときのイメージ
	public Image					lockImage;

	[Header("RESOURCE")]
	// ボタンイメージ
	public Sprite[]					selectedButtonSprite;
	public Sprite[]					unselectedButtonSprite;	

	// 設定されたパラメータを保存しておきます
	private HpCardDetailSwitchTabButtonParameter				mbrParameter;		

	// プッシュ時のコールバックアクション
	private Action<int>											mbrCbPushAction;

	// ボタンのタイプ
	private eTAB_TYPE											mbrButtonType;

	// タイトル名
	private string												mbrTabTitle;

	#region MonoBehaviour コールバック

	//! Start
	void Start()
	{
		ErrorCheck();

		thisButton.OnClickUp(cbPushAction);

		//ロック中なら表示
		lockBtnObj.SetActive(mbrParameter.isLock);

		// Both sprite arrays are indexed by the enum value (LEFT 0, CENTER 1, RIGHT 2), so each
		// needs at least three entries.
		selectedButton.SetParameter(selectedButtonSprite[(int)mbrButtonType], mbrTabTitle, mbrParameter.buttonName);
		unselectedButton.SetParameter(unselectedButtonSprite[(int)mbrButtonType], mbrTabTitle, mbrParameter.buttonName);

		lockImage.sprite = unselectedButtonSprite[(int)mbrButtonType];

		// The right edge is drawn by mirroring: the selected image's scale with x negated is
		// applied to all three images.
		if (mbrButtonType == eTAB_TYPE.RIGHT)
		{
			var tmpscale = selectedButton.buttonImage.transform.localScale;
			tmpscale.x *= -1;
			selectedButton.buttonImage.transform.localScale = tmpscale;
			unselectedButton.buttonImage.transform.localScale = tmpscale;
			lockImage.transform.localScale = tmpscale;
		}
	}

	#endregion

	//! パラメータを設定する
	public void SetParameter(string pTabTitle, HpCardDetailSwitchTabButtonParameter pParameter, eTAB_TYPE eTabType, Action<int> cbPushAction)
	{
		mbrParameter		= pParameter;
		mbrCbPushAction		= cbPushAction;
		mbrButtonType		= eTabType;
		mbrTabTitle			= pTabTitle;
	}

	//! ボタンを更新します
	public void UpdateButton(int sTabIndex)
	{
		thisButton.SwitchToggle(sTabIndex == thisItem.itemIndex);
		// The selected tab is disabled, while every other tab is re-enabled.
		thisButton.enabled = !(sTabIndex == thisItem.itemIndex);
	}

	#region プライベート メソッド

	//! ボタンが押された時の処理
	private void cbPushAction()
	{
		// 個別に設定されているコールバック
		if (mbrParameter.cbPushAction != null)
		{
			mbrParameter.cbPushAction();
		}

		// 全体で設定されているコールバック
		if (mbrCbPushAction != null)
		{
			mbrCbPushAction(thisItem.itemIndex);
		}
	}

	private void ErrorCheck()
	{

	}

	#endregion
};
