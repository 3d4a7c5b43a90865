/*
 * Holds the desk screen user's profile and currencies on top of the status points base, and
 * formats them for debug output as one padded name = value line per field.
 */
using System;

// マイデスク画面で返却されるユーザ情報。

[Serializable]
public class HpResponseMyDeskUser : HpResponseStatusPoints
{
	public string	name = String.Empty;
	public int		level;
	public int		exp;
	public int		stone;
	public int		money;
	public long		lastLoginedAt;
	public int		producePoint;
	public int		presentsCount;
	public int		announcementsCount;	// お知らせBOXから見てないお知らせの数

	/// <summary>
	/// Starts with a bare "user" line, which HpResponseMyDesk.ToString places after its own header.
	/// </summary>
	public override string ToString()
	{
		string _tRet = String.Empty;

		_tRet += "user\n";
		_tRet += "                  name = " + name + "\n";
		_tRet += "                 level = " + level.ToString() + "\n";
		_tRet += "                   exp = " + exp.ToString() + "\n";
		// ap and apRestSec are not declared in this class, so they come from
		// HpResponseStatusPoints.
		_tRet += "                    ap = " + ap.ToString() + "\n";
		_tRet += "             apRestSec = " + apRestSec.ToString() + "\n";
		_tRet += "                 stone = " + stone.ToString() + "\n";
		_tRet += "                 money = " + money.ToString() + "\n";
		_tRet += "         lastLoginedAt = " + lastLoginedAt.ToString() + "\n";
		_tRet += "          producePoint = " + producePoint.ToString() + "\n";
		_tRet += "         presentsCount = " + presentsCount.ToString() + "\n";
		_tRet += "    announcementsCount = " + announcementsCount.ToString() + "\n";

		return _tRet;
	}
}
