/*
 * Holds a BGM id and title, and formats them as two indented lines.
 */
using System;

// BGM情報。

[Serializable]
public class HpResponseMyDeskBgm
{
	public int		id;
	public string	title = String.Empty;

	public override string ToString()
	{
		string _tRet = String.Empty;

		_tRet += "        id = " + id.ToString() + "\n";
		_tRet += "     title = " + title + "\n";

		return _tRet;
	}
}
