/*
 * Single-line form of the valid-text step. It cuts the typed text to textMaxLength, strips
 * newlines and turns whitespace-only input into an empty string, then sets the truncation flag.
 */
using System;
using UnityEngine;

public class HpInputSingleLineText : HpInputText
{

	///-------------------------------------------------------------------------------------------
	protected override void _GenerateValidText()
	{
		//テキストの長さ制限
		int sLength	= Mathf.Min(this.mbrInputText.Length, this.textMaxLength);
		this.mbrValidText	= this.mbrInputText.Substring(0, sLength);

		//テキストから改行を除去
		this.mbrValidText	= this.mbrValidText.Replace(Environment.NewLine, string.Empty);

		//入力テキストが空だった場合の整形
		if(this.mbrValidText.Trim() == string.Empty){
			this.mbrValidText	= string.Empty;
		}

		// Any change in length sets the flag, so stripped newlines or blanked whitespace count as
		// truncation, not only the length cut.
		this.mbrIsTextTruncated	= (this.mbrValidText.Length != mbrInputText.Length);	//文字数が変わったら切り捨てを行ったとみなす
	}

}
