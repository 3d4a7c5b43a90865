/*
 * Shows a titled list of reward items. Callers use SetParam for the title, body and close
 * callback, and call AddItem once per entry before the dialog opens. Start fills the texts and
 * creates the scroll list with one row per entry. GetItemData returns the entry at a given index.
 * OnDestroy resets every static, so entries accumulate across AddItem calls only until the dialog
 * is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class HpDialogRewardItemListWindow : MonoBehaviour
{
	//
	// * 外部設定パラメータ
	//
	public enum eITEM_TYPE
	{
		COMMON = 0,
		EVENT_REWARD = 1,
	}
	

	// コールバック
	public static System.Action s_OnClose = null;

	private static string s_title = string.Empty;
	private static string s_body = string.Empty;
	/// <summary>
	/// Filled by AddItem and read by Start and GetItemData.
	/// </summary>
	private static List<HpDialogItemListWindowUnitData>	s_itemList = new List<HpDialogItemListWindowUnitData>();
	
	//
	// * メンバ変数 (Inspector更新)
	//
	public Text		titleText;
	public Text		bodyText;
	
	public HpScrollList			scrollList;

	public HpDialog	thisDialog;
	public HpButton	closeButotn;

	

	//
	// * ダイアログ関数
	//
	void Start ()
	{
		closeButotn.OnClickUp( () => {
			thisDialog.CloseDialog();
		});
		
		// The close callback runs at pop-down end, after the close finishes.
		thisDialog.SetOnPopDownEnd( () => {
			if( s_OnClose != null )
			{
				s_OnClose();
			}
		});

		this.titleText.text = s_title;
		this.bodyText.text = s_body;
		
		scrollList.itemNumPerGroup = s_itemList.Count;
		scrollList.Create( 0 );
	}
	
	void OnDestroy ()
	{
		s_title = string.Empty;
		s_body = string.Empty;
		// A fresh list replaces the old one, ready for the next opening's AddItem calls.
		s_itemList = new List<HpDialogItemListWindowUnitData>();
		s_OnClose = null;
	}
	
	//
	// * 外部設定用の関数
	//
	public static void SetParam( string pTitle ,string pBody ,System.Action cbOnClose = null )
	{
		s_title = pTitle;
		s_body = pBody;
		s_OnClose = cbOnClose;
	}
	
	/// <summary>
	/// COMMON stores base unit data, and every other type stores the event reward subclass. Both
	/// are kept in the same list.
	/// </summary>
	public static void AddItem( int sId, string pType, int sNum, eITEM_TYPE eItemType = eITEM_TYPE.COMMON )
	{
		if( eItemType == eITEM_TYPE.COMMON )
		{
			s_itemList.Add( new HpDialogItemListWindowUnitData( sId, pType, sNum ) );
		}
		else
		{
			s_itemList.Add(new HpDialogEventRewardItemListWindowUnitData( sId, pType, sNum ) );
		}
	}
	
	public static HpDialogItemListWindowUnitData GetItemData( int sIndex )
	{
		// An index at or beyond the count returns null instead of throwing.
		if( sIndex < s_itemList.Count )
		{
			return s_itemList[ sIndex ];
		}
		return null;
	}


}
