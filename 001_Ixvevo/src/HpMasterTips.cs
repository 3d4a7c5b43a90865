/*
 * Row type for the Tips master holding a tip type, a title and a description; ToString joins all
 * three into one labelled string.
 */
using Log = HpDebug;
using System.Diagnostics;

/// <summary>
/// Tipsマスタ
/// </summary>
public class HpMasterTips : HpMasterData {

		public int tipType;                     // Tipsタイプ  1:サポートカード、2:聞きこみ
		public string title = string.Empty;     // title
		public string description = string.Empty;// 説明文
		
		/// <summary>
		/// 文字列を返します.
		/// </summary>
		public override string ToString () {
				string strRes = "[HpMasterTips] ";
				strRes += "tipType=" + tipType.ToString() + ",";
				// The title and description are appended as they are, with nothing after the
				// description.
				strRes += "title=" + title + ",";
				strRes += "description=" + description;
				return strRes;
		}
}
