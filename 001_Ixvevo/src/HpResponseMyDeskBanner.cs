/*
 * Holds a banner's image path and link, and formats them as two indented lines.
 */
using System;

// バナー情報。

[Serializable]
public class HpResponseMyDeskBanner
{
	public string	imagePath = String.Empty;
	public string	linkTo = String.Empty;

	public override string ToString()
	{
		string _tRet = String.Empty;

		_tRet += "     imagePath = " + imagePath + "\n";
		_tRet += "        linkTo = " + linkTo + "\n";

		return _tRet;
	}
}
