/*
 * Holds one recommendation's id, images, button settings and link, and formats all six fields as
 * padded name = value lines.
 */
using System;

// おすすめ情報。

[Serializable]
public class HpResponseRecommendation
{
	public int		id;
	public string	imagePath = String.Empty;
	public int		buttonType;
	public string	buttonText = String.Empty;
	public string	buttonImagePath = String.Empty;
	public string	linkTo = String.Empty;

	public override string ToString()
	{
		string _tRet = String.Empty;

		// id and buttonType are ints joined straight into the string.
		_tRet += "             id = " + id + "\n";
		_tRet += "      imagePath = " + imagePath + "\n";
		_tRet += "     buttonType = " + buttonType + "\n";
		_tRet += "     buttonText = " + buttonText + "\n";
		_tRet += "buttonImagePath = " + buttonImagePath + "\n";
		_tRet += "         linkTo = " + linkTo + "\n";

		return _tRet;
	}
}
