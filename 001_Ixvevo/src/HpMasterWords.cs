/*
 * Row type for the words master: a line of dialogue with its scene, target type and ID, voice file
 * and cue names, and an idol-file flag. The enum helpers compare the string columns to fixed
 * values. The text helpers either strip the split marker from words or break the text into lines.
 */
using Log = HpDebug;
using System;
using System.Diagnostics;
using UnityEngine;
using System.Text;

/// <summary>
/// <para>台詞マスタ.</para>
/// </summary>
public class HpMasterWords : HpMasterData {
		public enum eSCENE {
				MY_DESK,	// デスク
				NEW_SCOUT,	// スカウト
				OUTWORK,	// 営業
			};
		
		public enum eTARGET_TYPE {
				CARD,	// カード
				CHARACTER,	// キャラクター
			};

		public string scene = string.Empty;     // シーン名
		public string targetType = string.Empty;// 対象種別
		public int targetId;			// 対象ID
		public string fileName = string.Empty;  // ファイル名
		public string cueName = string.Empty;   // cue名
		public string words = string.Empty;     // 台詞
		public int isIdolfile = 1;										// アイドル化ファイルフラグ（0：非アイドル化, 1：アイドル化）
		
		/// <summary>
		/// アイドル化ファイル取得
		/// </summary>
		public bool IsIdolFile(){
				return isIdolfile > 0;
		}
		
		/// <summary>
		/// 対象が引数に一致するか
		/// </summary>
		public bool EqualsTargetType(eTARGET_TYPE eType){
				// Matching is exact and case-sensitive, so "card" does not match CARD.
				switch (eType) {
						case eTARGET_TYPE.CARD:
								return targetType.Equals("Card");
						case eTARGET_TYPE.CHARACTER:
								return targetType.Equals("Character");
						default:
								return false;
				}
		}

		/// <summary>
		/// シーンが引数に一致するか
		/// </summary>
		public bool EqualsScene(eSCENE eType){
				switch (eType) {
						case eSCENE.MY_DESK:
								return scene.Equals("MyDesk");
								
						case eSCENE.NEW_SCOUT:
								return scene.Equals("NewScout");
								
						case eSCENE.OUTWORK:
								return scene.Equals("Outwork");
								
						default:
								return false;
				}
		}
		
		/// <summary>
		/// セリフを返します.
		/// </summary>
		public string GetText (int sCharaPerLine=30, bool bIsConvertNewLine=false) {
				// Lines are converted only when requested and the split marker is present;
				// otherwise every marker is removed and the text is returned on one line.
				if(bIsConvertNewLine && words.IndexOf(HpDef.s_WORD_SPLIT_CHAR) != -1){
						return HpDef.ConvertPipeLineText(words, sCharaPerLine);
				}
				return words.Replace(HpDef.s_WORD_SPLIT_CHAR, string.Empty);
		}

		/// <summary>
		/// 指定した文字数で改行をいれた文字列を取得
		/// </summary>
		public string GetFixedText (int sCharaPerLine=30) {
				string split = "";
				int totalByteLen = 0;
				// Each character adds its UTF-8 byte count, capped at s_WORD_EM_SIZE, against a
				// budget of sCharaPerLine times that size. An ASCII letter adds 1, so a line of
				// ASCII holds more characters than a line of capped characters.
				int resizeByteLen = sCharaPerLine * HpDef.s_WORD_EM_SIZE;
				for(int i = 0; i < words.Length; ++i){
						string singleStr = words.Substring(i, 1);
						totalByteLen += Mathf.Min(HpDef.s_WORD_EM_SIZE, Encoding.UTF8.GetByteCount(singleStr));
						split += singleStr;
						// The newline goes right after the character that meets the budget, so
						// text that ends exactly on the budget ends with a newline.
						if(totalByteLen >= resizeByteLen){
								split += System.Environment.NewLine;
								singleStr = "";
								totalByteLen = 0;
						}
				}

				return split;
		}
		
		/// <summary>
		/// 文字列を返します.
		/// </summary>
		public override string ToString () {
				string strRes = "[HpMasterWords]";
				strRes += "scene=" + scene + ", ";
				strRes += "targetType=" + targetType + ", ";
				strRes += "targetId=" + targetId.ToString() + ", ";
				strRes += "fileName=" + fileName + ", ";
				strRes += "cueName=" + cueName + ", ";
				strRes += "words=" + words;
				return strRes;
		}
}
