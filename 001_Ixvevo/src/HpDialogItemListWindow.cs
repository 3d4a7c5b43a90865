using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログ アイテム表示リスト
/// </summary>
public class HpDialogItemListWindow : HpDialogCommonWindowBase
{
	/// <summary>
	/// タイトル文字管理
	/// </summary>
	public Text titleText = null;

	/// <summary>
	/// Body文字管理
	/// </summary>
	public Text bodyText = null;

	/// <summary>
	/// リスト管理
	/// </summary>
	public HpScrollList scrollList = null;

	/// <summary>
	/// 格納用タイトル
	/// </summary>
	private static string s_title = string.Empty;

	/// <summary>
	/// 格納用本文
	/// </summary>
	private static string s_body = string.Empty;

	/// <summary>
	/// ダイアログに表示するアイテム格納
	/// </summary>
	private static List<HpDialogItemListWindowUnitData> s_itemList = new List<HpDialogItemListWindowUnitData>();

	/// <summary>
	/// 種別
	/// </summary>
	public enum eITEM_TYPE
	{
		/// <summary>
		/// 標準.
		/// </summary>
		COMMON,

		/// <summary>
		/// イベント.
		/// </summary>
		EVENT_REWARD
	}

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// テキストを設定
		this.titleText.text = s_title;
		this.bodyText.text = s_body;

		// リストの描画情報をセット＆描画
		scrollList.itemNumPerGroup = s_itemList.Count;
		this.scrollList.Create();
	}

	/// <summary>
	/// 更新処理です。
	/// </summary>
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// インスタンス破棄時の処理です。
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		s_title = string.Empty;
		s_body = string.Empty;
		// A new list replaces the old one, so items staged for the next dialog before this one is
		// destroyed are lost.
		s_itemList = new List<HpDialogItemListWindowUnitData>();
	}

	/// <summary>
	/// 文言の設定を行います。
	/// </summary>
	/// <param name="pTitle"></param>
	/// <param name="pBody"></param>
	public static void SetParam(string pTitle, string pBody)
	{
		s_title = pTitle;
		s_body = pBody;
	}

	/// <summary>
	/// リワードリストに個別のデータを追加して格納
	/// </summary>
	/// <param name="sId">アイテムのマスターデータから参照するアイテムのId</param>
	/// <param name="pType">アイテムの追加先を隔てる為の指定</param>
	/// <param name="sNum">アイテムの個数</param>
	/// <param name="eItemType">取得する際に使用する型を決めるパラメーター</param>
	public static void AddItem(int sId, string pType, int sNum, eITEM_TYPE eItemType = eITEM_TYPE.COMMON)
	{
		// Only COMMON gives a base item; every other value gives an event reward item.
		if (eItemType == eITEM_TYPE.COMMON)
		{
			// COMMON指定なら標準のアイテム
			s_itemList.Add(new HpDialogItemListWindowUnitData(sId, pType, sNum));
		}
		else
		{
			// EVENT_REWARD指定ならイベント報酬用のアイテム
			s_itemList.Add(new HpDialogEventRewardItemListWindowUnitData(sId, pType, sNum));
		}
	}

	/// <summary>
	/// リワードリストのデータ要素引き渡し
	/// 範囲外のindexにはnullを返す
	/// </summary>
	/// <param name="sIndex">リワードリストが保持する要素数の範囲にする</param>
	public static HpDialogItemListWindowUnitData GetItemData(int sIndex)
	{
		// A negative index is not guarded and throws.
		if (sIndex < s_itemList.Count)
		{
			return s_itemList[sIndex];
		}
		else
		{
			return null;
		}
	}
}
