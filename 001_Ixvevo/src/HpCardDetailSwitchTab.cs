/*
 * Builds a row of tab buttons under a given parent from a list of button parameters, and keeps one
 * of them shown as selected. Load instantiates the prefab and stores the title, the parameters and
 * the starting index. Start then creates one list item per parameter, gives each its parameter,
 * its edge shape and UpdateTabButton as the shared press callback, and applies the starting
 * selection. An instance placed without Load builds no buttons, because the parameter list starts
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpCardDetailSwitchTab : MonoBehaviour {

	private const string c_PREFAB_PATH = "Prefab/CardDetailCostumeSwitchTab";

	// タブボタンリスト
	public HpCenteredList tabButtonList;

	// 現在のタブ
	private int		mbrSelectedTabIndex;

	// タブ名
	private string  mbrTabTitle;

	// ボタンに表示する内容
	private List<HpCardDetailSwitchTabButtonParameter> mbrButtonParameters = new List<HpCardDetailSwitchTabButtonParameter>();

	// ボタンリスト
	private List<HpCardDetailSwitchTabButton>		mbrTabButtons = new List<HpCardDetailSwitchTabButton>();

	#region MonoBehaviour コールバック

	//! Start
	void Start()
	{
		ErrorCheck();
		CreateList();
		UpdateTabButton(mbrSelectedTabIndex);
	}

	#endregion

	#region public メソッド

	/// <summary>
	/// Loads the prefab, instantiates it under pParent and stores the arguments; the buttons
	/// themselves are built later, in Start.
	/// </summary>
	public static HpCardDetailSwitchTab Load(Transform pParent, string pTabTitle, List<HpCardDetailSwitchTabButtonParameter> pParameter, int sSelectedTabIndex)
	{
		GameObject pPrefab  = HpResourceManager.LoadResource<GameObject> (c_PREFAB_PATH);
		HpCardDetailSwitchTab pObj = HpDef.Create<HpCardDetailSwitchTab> (pPrefab, pParent, true);

		pObj.SetParameter(pParameter, pTabTitle, sSelectedTabIndex);
		return pObj;
	}

	// スケール変更（かけっこデッキ編成の衣装変更用）
	public void SetScale(float fScale)
	{
		transform.localScale = new Vector3(fScale, fScale);
	}

	#endregion

	private void SetParameter(List<HpCardDetailSwitchTabButtonParameter> pParameter, string pTabTitle, int sSelectedTabIndex)
	{
		mbrButtonParameters = pParameter;
		mbrSelectedTabIndex = sSelectedTabIndex;
		mbrTabTitle			= pTabTitle;
	}

	//! 生成する
	private void CreateList()
	{
		// The item count comes from the parameter count, so parameter i pairs with list item i.
		tabButtonList.itemNum = mbrButtonParameters.Count;
		tabButtonList.Create();

		List<HpScrollItem> pItems = tabButtonList.GetListItems();

		for (int i = 0; i < pItems.Count; i++)
		{
			HpCardDetailSwitchTabButton pButton = pItems[i].GetComponent<HpCardDetailSwitchTabButton>();
			HpCardDetailSwitchTabButton.eTAB_TYPE eType = HpCardDetailSwitchTabButton.eTAB_TYPE.LEFT;
			// Shape follows position: three tabs get LEFT, CENTER and RIGHT, while a single tab
			// stays LEFT because index 0 is checked first.
			if (i == 0)
			{
				eType = HpCardDetailSwitchTabButton.eTAB_TYPE.LEFT;
			}
			else if (i >= pItems.Count - 1)
			{
				eType = HpCardDetailSwitchTabButton.eTAB_TYPE.RIGHT;
			}
			else
			{
				eType = HpCardDetailSwitchTabButton.eTAB_TYPE.CENTER;
			}
			pButton.SetParameter(mbrTabTitle, mbrButtonParameters[i], eType, UpdateTabButton);
			mbrTabButtons.Add(pButton);
		}
	}

	//! 現在のタブで更新
	private void UpdateTabButton(int sTabIndex)
	{
		// Each button compares sTabIndex with its own item index, so one call selects that button
		// and deselects all the others.
		for (int i = 0; i < mbrTabButtons.Count; i++)
		{
			mbrTabButtons[i].UpdateButton(sTabIndex);
		}
	}


	private void ErrorCheck()
	{

	}
}
