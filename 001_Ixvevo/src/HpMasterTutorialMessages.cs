/*
 * Row type for tutorial messages: a message-set ID, an expression type and the text; ToString
 * prints all three on one line.
 */
using Log = HpDebug;
using System.Diagnostics;

/// <summary>
/// <para>チュートリアルメッセージマスタ.</para>
/// </summary>
public class HpMasterTutorialMessages : HpMasterData {
		
		public int setId;			// チュートリアルメッセージ設定ID
		public int faceType;		// 表情タイプ
		public string message = string.Empty;   // メッセージ
		
		/// <summary>
		/// 文字列を返します.
		/// </summary>
		public override string ToString () {
				string strRes = "[HpMasterTutorialMessages] ";
				// The ints are concatenated directly through their implicit ToString.
				strRes += "setId=" + setId + ", ";
				strRes += "faceType=" + faceType + ", ";
				strRes += "message=" + message;
				return strRes;
		}
}
