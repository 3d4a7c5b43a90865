/*
 * Lets the player choose a search type and a sort status for a recommended deck and confirm with
 * OK. Each button list is ordered to match its enum: pressing button i selects value i, and only
 * that button is toggled on. The choices stay in this instance. A caller registers a decision
 * callback with SetOnDecideClicked and reads GetSearchType and GetSearchStatus, and the OK press
 * invokes that callback before the dialog closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class HpDialogRecommendDeckEdit : MonoBehaviour
{
	//----------------------------------------
	// 列挙
	//----------------------------------------
	public enum eSEARCH_TYPE
	{
		/// <summary>
		/// The values double as indices into searchTypeButtonList, so the button order must follow
		/// this order.
		/// </summary>
		ALL_TYPE = 0,        //!<総合力順
		PHYSICAL = 1,        //!<作業優先
		INTELLI = 2,         //!<スコア優先
		MENTAL = 3,          //!<コンボ優先
	}
public enum eSEARCH_STATUS
{
	/// <summary>
	/// Indexed the same way into searchStatusButtonList; EVENT_APPEAL at 5 corresponds to a sixth
	/// button.
	/// </summary>
	TOTAL_APPEAL = 0,       //!<アピール合計
	VOCAL = 1,      //!<ボーカル順
	DANCE = 2,         //!<ダンス順
	VISUAL = 3,        //!<ビジュアル順
	TRUST = 4,		//信頼・余裕順
	EVENT_APPEAL = 5,
}

	//----------------------------------------
	// 静的
	//----------------------------------------
	public static HpDialogRecommendDeckEdit I = null;

	//----------------------------------------
	// パブリック変数
	//----------------------------------------
	public HpButtonEX cancelButton = null;	// キャンセルボタン
	public HpButtonEX okButton = null;		// OKボタン
	public HpButtonEX resetConditionsButton = null;

	//--------検索-------
	public List<HpButtonEX>	searchTypeButtonList = null;
	public List<HpButtonEX>	searchStatusButtonList = null;


	public GameObject blindObject = null;

	//----------------------------------------
	// プライベート変数
	//----------------------------------------
	private HpDialog mbrThisDialogComponent = null;

	//--------検索-------
	// 現在の検索条件・ソート条件
	eSEARCH_TYPE mbrCurrentSelectSearchType = eSEARCH_TYPE.ALL_TYPE;
	eSEARCH_STATUS mbrCurrentSelectSearchStatus = eSEARCH_STATUS.TOTAL_APPEAL;
	/// <summary>
	/// Set by the caller; when it is null, OK only shows the blind and closes.
	/// </summary>
	private Action cbOnDecideClicked = null;


	//----------------------------------------
	// Unity関数
	//----------------------------------------
	private void Awake()
	{
		I = this;
	}

	private void OnDestroy()
	{
		I = null;
	}

	//=============================
	/*!	初期化 */
	//=============================
	public void Start()
	{
		mbrThisDialogComponent = this.transform.GetComponent<HpDialog>();

		ErrorCheckPublicObject();

		// ボタンのコールバック登録
		SetButtonCallback();

		//----------------------------------------
		// 検索機能に関わるボタンの初期化
		//----------------------------------------
		ResetSearchSetting();

		// Hidden at start and shown again only when OK is pressed, just before the dialog closes.
		blindObject.SetActive(false);
	}

	//=============================
	/*!	publicオブジェクトチェック */
	//=============================
	private void ErrorCheckPublicObject()
	{
	}

	#region 検索系の情報
	/// <summary>
	/// どっちを探すか　ピックアップした際に呼ばれる関数
	/// </summary>
	/// <param name="index"></param>
	private void SetCurrentSearchType(int index)
	{
		// Every button is re-toggled, so only the button at index shows as selected and any
		// previous selection is cleared.
		mbrCurrentSelectSearchType = (eSEARCH_TYPE)index;

		for(int i = 0; i < searchTypeButtonList.Count; i++)
		{
			searchTypeButtonList[i].SwitchToggle(mbrCurrentSelectSearchType == (eSEARCH_TYPE)i);
		}
	}

	/// <summary>
	/// どいつをソートするのか　ピックアップした際に呼ばれる関数
	/// </summary>
	/// <param name="index"></param>
	private void SetCurrentSearchStatus(int index)
	{
		mbrCurrentSelectSearchStatus = (eSEARCH_STATUS)index;
		for(int i = 0; i < searchStatusButtonList.Count; i++)
		{
			// Same pattern as the type buttons: button i is on only when its index equals the
			// selected status.
			searchStatusButtonList[i].SwitchToggle(mbrCurrentSelectSearchStatus == (eSEARCH_STATUS)i);
		}
	}
		
	/// <summary>
	/// 検索条件とソート条件をAPIで返されそうなデフォルトに設定する
	/// </summary>
	private void ResetSearchSetting()
	{
		mbrCurrentSelectSearchType = eSEARCH_TYPE.ALL_TYPE;
		mbrCurrentSelectSearchStatus = eSEARCH_STATUS.TOTAL_APPEAL;

		// Both defaults are index 0, so the first button of each list ends up toggled on.
		SetCurrentSearchType((int)mbrCurrentSelectSearchType);
		SetCurrentSearchStatus((int)mbrCurrentSelectSearchStatus);
	}
	#endregion

	/// <summary>
	/// ボタンのコールバック登録を統括する
	/// </summary>
	private void SetButtonCallback()
	{
		// キャンセルボタンが押された
		cancelButton.OnClickUp(() =>
		{
			mbrThisDialogComponent.CloseDialog();
		});


		// タイプ選択ボタンが押された
		for(int i = 0; i < searchTypeButtonList.Count; i++)
		{
			// Copying i gives each closure its own index; capturing the loop variable directly
			// would make every button report the final count.
			int index = i;
			searchTypeButtonList[i].OnClickUp(() =>
			{
				SetCurrentSearchType(index);
			});
		}

		// ステータス選択ボタンが押された
		for(int i = 0; i < searchStatusButtonList.Count; i++)
		{
			int index = i;
			searchStatusButtonList[i].OnClickUp(() =>
			{
				SetCurrentSearchStatus(index);
			});
		}

		//----------------------------------------
		// 初期状態にもどす
		//----------------------------------------
		resetConditionsButton.OnClickUp(() =>
		{
			ResetSearchSetting();
		});

		//----------------------------------------
		// おーけー
		//----------------------------------------
		okButton.OnClickUp(CbPressOkButton);
	}

	/// <summary>
	/// OKボタン押された
	/// </summary>
	private void CbPressOkButton()
	{
		// The callback runs while this instance is still open, so it can read the current
		// selections through the getters.
		if (cbOnDecideClicked != null)
		{
			cbOnDecideClicked();
		}
		blindObject.SetActive(true);
		mbrThisDialogComponent.CloseDialog();
	}

	/// <summary>
	/// どっち範囲にあるカードやねんとる
	/// </summary>
	/// <returns></returns>
	public eSEARCH_TYPE GetSearchType()
	{
		return mbrCurrentSelectSearchType;
	}

	/// <summary>
	/// どいつの数値が高いカードやねんとる
	/// </summary>
	/// <returns></returns>
	public eSEARCH_STATUS GetSearchStatus()
	{
		return mbrCurrentSelectSearchStatus;
	}

	/// <summary>
	/// 選択を確定するボタンを押したときに呼ばれる関数
	/// </summary>
	/// <param name="cbAction"></param>
	public void SetOnDecideClicked(Action cbAction)
	{
		cbOnDecideClicked = cbAction;
	}
}
