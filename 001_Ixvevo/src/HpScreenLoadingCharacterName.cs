/*
 * Shows a character's name and reading on a background image and enlarges all three when the name
 * is long.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenLoadingCharacterName : MonoBehaviour {

	public Text nameText;	//!< 名前の表示用テキスト
	public Text furiganaText;	//!< ふりがなの表示用テキスト
	public Image thisImage;	//!< 背景画像
	
	//名前ロングバージョンの時の大きさ
	private readonly Vector2 c_LongerNameImageSize = new Vector2(204,62);
	//名前ロングバージョンの時の文字サイズ
	private readonly Vector2 c_LongerNameSize = new Vector2(210,30);
	//名前ロングバージョンの時の大きさ
	private readonly Vector2 c_LongestNameImageSize = new Vector2(284,62);
	//名前ロングバージョンの時の文字サイズ
	private readonly Vector2 c_LongestNameSize = new Vector2(250,30);
	
	private readonly int c_LongerNameBorder = 5;//!< 名前ロングバージョンと認識する文字数(以上)
	private readonly int c_LongestNameBorder = 7;//!< 名前ロングバージョンと認識する文字数(以上)
	
	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// 表示するキャラクターのデータを名前を元に設定する
	/// </summary>
	public void SetCharacterData(string name,string furigana)
	{
		nameText.text = name;
		furiganaText.text = furigana;
		
		//名前の長さに応じて大きさを変える
		if (name.Length > c_LongestNameBorder)
		{
			thisImage.rectTransform.sizeDelta = c_LongestNameImageSize;
			nameText.rectTransform.sizeDelta = c_LongestNameSize;
			furiganaText.rectTransform.sizeDelta = c_LongestNameSize;
		}
		else if (name.Length > c_LongerNameBorder)
		{
			thisImage.rectTransform.sizeDelta = c_LongerNameImageSize;
			nameText.rectTransform.sizeDelta = c_LongerNameSize;
			furiganaText.rectTransform.sizeDelta = c_LongerNameSize;
		}
	}

	/// <summary>
	/// Tints only the background image; both texts keep their own colours.
	/// </summary>
	public void SetColor(Color imageColor)
	{
		thisImage.color = imageColor;
	}
}
