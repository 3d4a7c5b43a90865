/*
 * Holds localization rows, each a code with its messages and a bit-flag state recording whether
 * the row was added, modified or deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class HpLocalizeDataTable
{
	public List<HpLocalizeDataRow> rows = new List<HpLocalizeDataRow>();
}

[Serializable]
public class HpLocalizeDataRow
{
	public enum eROW_STATE
	{
		UNCHANGED	= 0x01,
		ADDED		= 0x02,
		MODIFIED	= 0x04,
		DELETED		= 0x08,
	}

	public string					code		= string.Empty;
	public List<HpLocalizeMessage>	messages	= new List<HpLocalizeMessage>();

	public float					height;

	/// <summary>
	/// rowState is a flag set. A new table row starts at UNCHANGED (1); SetAddedRow makes it 3;
	/// SetModified then clears 1 and sets 4, giving 6. IsAdded is then true, while IsUnchanged,
	/// which needs exactly 1, is false.
	/// </summary>
	public eROW_STATE				rowState	= eROW_STATE.UNCHANGED;

	/// <summary>
	/// コピーして返却
	/// </summary>
	public HpLocalizeDataRow Clone()
	{
		// The copy gets the code and a per-message Clone of each message, but its height and
		// rowState start at their defaults.
		var ret = new HpLocalizeDataRow()
		{
			code = code,
		};

		ret.messages.AddRange(messages.Select(pData => pData.Clone()));

		return ret;
	}

	/// <summary>
	/// 変更なし
	/// </summary>
	public bool IsUnchanged()
	{
		return ( rowState == eROW_STATE.UNCHANGED );
	}

	/// <summary>
	/// 削除済み
	/// </summary>
	public bool IsDeleted()
	{
		return ( eROW_STATE.DELETED == (rowState & eROW_STATE.DELETED) );
	}

	/// <summary>
	/// 追加された行
	/// </summary>
	public bool IsAdded()
	{
		return ( eROW_STATE.ADDED == (rowState & eROW_STATE.ADDED) );
	}

	/// <summary>
	/// 変更なしにする
	/// </summary>
	public void SetUnchanged()
	{
		rowState = eROW_STATE.UNCHANGED;
	}

	// テーブルに追加された際に追加状態を付与
	// 必ずSetModifiedと同時に呼ばれる事
	public void SetAddedRow()
	{
		rowState |= eROW_STATE.ADDED;
	}

	// テーブルに存在している行で変更された際に変更状態に遷移
	// UNCHANGEDフラグを破壊する
	public void SetModified()
	{
		rowState &= ~eROW_STATE.UNCHANGED;
		rowState |= eROW_STATE.MODIFIED;
	}

	// 削除状態に遷移する
	public void SetDeleted()
	{
		rowState |= eROW_STATE.DELETED;
	}
}
