using UnityEngine;

/// <summary>
/// Breaktime系APIリクエスト.
/// </summary>
public class HpRequestBreaktime
{
	//<! パラメータすべて未指定で格納先の配列が空ならサーバー側が既存のpositionを返す.
	public uint user_id;
	/// <summary>
	/// -1 is the default sent when no option is chosen.
	/// </summary>
	public int optionNum = -1;
}
