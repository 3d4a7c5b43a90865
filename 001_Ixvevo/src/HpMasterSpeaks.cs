/*
 * Row type for a speech master table: a title, a condition, a display weight and a start/end
 * window stored as yyyyMMddHHmmss numbers. Its wordId is resolved by GetMasterWord against the
 * HpMasterWords master, which returns null when the ID is absent.
 */
using Log = HpDebug;
using System.Diagnostics;

/// <summary>
/// <para>マネジメントガイドマスタのデータテーブルの情報を取得するクラスです.</para>
/// </summary>
public class HpMasterSpeaks : HpMasterData {

		public string title = string.Empty;     // タイトル.
		public string condition = string.Empty; // 条件
		public int wordId;                      // 台詞マスタID
		public int weight;                      // 表示優先度（高いほうを表示） 
		public long startAt;                    // 開始日時 yyyyMMddHHmmss
		public long endAt;                      // 終了日時 yyyyMMddHHmmss

		/// <summary>
		/// 該当する台詞マスタを取得します
		/// </summary>
		public HpMasterWords GetMasterWord() {
				// 台詞マスタID取得
				if (HpMasterManager.GetMasterData<HpMasterWords>().ContainsKey(wordId)) {
						// The master dictionary is fetched twice, once for the check and once for
						// the lookup.
						return HpMasterManager.GetMasterData<HpMasterWords>()[wordId];
				}
				return null;
		}
		
		/// <summary>
		/// 文字列を返します.
		/// </summary>
		public override string ToString () {
				string strRes = "[HpMasterSpeaks]";
				strRes += "title=" + title.ToString() + ", ";
				strRes += "condition=" + condition.ToString() + ", ";
				strRes += "wordId=" + wordId.ToString() + ", ";
				strRes += "weight=" + weight.ToString() + ", ";
				strRes += "startAt=" + startAt.ToString() + ", ";
				strRes += "endAt=" + endAt.ToString() + ", ";
				// The result ends with a ", " after endAt.
				return strRes;
		}
}
