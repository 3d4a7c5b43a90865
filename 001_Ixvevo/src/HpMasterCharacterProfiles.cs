using UnityEngine;
using System;

/// <summary>
/// Every profile field is free text with no default value, so any of them can be null.
/// </summary>
public class HpMasterCharacterProfiles : HpMasterData
{
	/// <summary>
	/// 誕生日.
	/// </summary>
	public string	birthday;
	
	/// <summary>
	/// 年齢.
	/// </summary>
	public string	age;
	
	/// <summary>
	/// 血液型.
	/// </summary>
	public string	bloodType;
	
	/// <summary>
	/// 身長.
	/// </summary>
	public string	height;
	
	/// <summary>
	/// 体重.
	/// </summary>
	public string	weight;
	
	/// <summary>
	/// 元職業.
	/// </summary>
	public string	formerJob;
	
	/// <summary>
	/// コメント.
	/// </summary>
	public string	comment;
	
	/// <summary>
	/// 年齢を単位なし文字列に変換して取得.
	/// </summary>
	public string AgeWithoutUnit()
	{
		// Removes the "才" suffix, so "17才" gives "17". A null age throws an exception here.
		return age.Replace("才", string.Empty);
	}
	
	/// <summary>
	/// デバッグ用.
	/// </summary>
	public override string ToString()
	{
		string str = "HpMasterCharacterProfiles";
		
		str += "birthday=" + birthday + ", ";
		str += "age=" + age + ", ";
		str += "bloodType=" + bloodType + ", ";
		str += "height=" + height + ", ";
		str += "weight=" + weight + ", ";
		str += "formerJob=" + formerJob + ", ";
		str += "comment=" + comment;
		return str;
	}
}
