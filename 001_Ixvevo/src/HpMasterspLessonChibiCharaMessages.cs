using Log = HpDebug;
using System.Diagnostics;

/// <summary>
/// <para>レッスンちびキャラメッセージマスタ.</para>
/// </summary>
public class HpMasterspLessonChibiCharaMessages : HpMasterData {
		
		/// <summary>
		/// Declared here as a separate field from any key held by HpMasterData.
		/// </summary>
		public int id;              // ID
		public int characterId;     // キャラクターID
		public string message = string.Empty;   // メッセージ
}
