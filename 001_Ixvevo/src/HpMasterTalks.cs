/*
 * Row type for a conversation master: a kind, a title, a weight, a yyyyMMddHHmmss start/end window
 * and up to three word IDs. GetMasterWord1 to GetMasterWord3 each resolve one ID against the
 * HpMasterWords master and return null when it is absent. GetCharacterWordList combines their
 * results, in order, for voice playback.
 */
using Log = HpDebug;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// <para>会話マスタ.</para>
/// </summary>
public class HpMasterTalks : HpMasterData {

		public int kind;				// 台詞種別
		public string title = string.Empty;     // タイトル
		public int word1Id;			// 第1台詞マスタID
		public int word2Id;			// 第2台詞マスタID
		public int word3Id;			// 第3台詞マスタID
		public int weight;			// 表示優先度（高いほうを表示）
		public long startAt;			// 開始日時 yyyyMMddHHmmss
		public long endAt;			// 終了日時 yyyyMMddHHmmss
		
		/// <summary>
		/// キャラクターボイス再生用のワードを返します
		/// </summary>
		public List<HpMasterWords> GetCharacterWordList() {
				
				// The first word is added even when GetMasterWord1 returns null, so the list
				// always has at least one element, possibly null; the second and third are added
				// only when found.
				List<HpMasterWords> pList = new List<HpMasterWords>();
				pList.Add(GetMasterWord1());
				
				HpMasterWords pWord2 = GetMasterWord2();
				if (pWord2 != null) {
						pList.Add(pWord2);
				}
				
				// If word2Id is missing but word3Id is found, the list is [word1, word3], so a
				// list index does not map back to a word slot.
				HpMasterWords pWord3 = GetMasterWord3();
				if (pWord3 != null) {
						pList.Add(pWord3);
				}
				
				return pList;
		}
		
		/// <summary>
		/// 第1台詞マスタを取得します
		/// </summary>
		public HpMasterWords GetMasterWord1() {
				// 台詞マスタID取得
				if (HpMasterManager.GetMasterData<HpMasterWords>().ContainsKey(word1Id)) {
						return HpMasterManager.GetMasterData<HpMasterWords>()[word1Id];
				}
				return null;
		}
		
		/// <summary>
		/// 第2台詞マスタを取得します
		/// </summary>
		public HpMasterWords GetMasterWord2() {
				// 台詞マスタID取得
				if (HpMasterManager.GetMasterData<HpMasterWords>().ContainsKey(word2Id)) {
						return HpMasterManager.GetMasterData<HpMasterWords>()[word2Id];
				}
				return null;
		}
		
		/// <summary>
		/// 第3台詞マスタを取得します
		/// </summary>
		public HpMasterWords GetMasterWord3() {
				// 台詞マスタID取得
				if (HpMasterManager.GetMasterData<HpMasterWords>().ContainsKey(word3Id)) {
						return HpMasterManager.GetMasterData<HpMasterWords>()[word3Id];
				}
				return null;
		}

		/// <summary>
		/// 文字列を返します.
		/// </summary>
		public override string ToString () {
				string strRes = "[HpMasterTalks]";
				strRes += "kind=" + kind.ToString() + ", ";
				strRes += "title=" + title.ToString() + ", ";
				strRes += "word1Id=" + word1Id.ToString() + ", ";
				strRes += "word2Id=" + word2Id.ToString() + ", ";
				strRes += "word3Id=" + word3Id.ToString() + ", ";
				strRes += "weight=" + weight.ToString() + ", ";
				strRes += "startAt=" + startAt.ToString() + ", ";
				// Unlike the other fields, endAt gets no trailing separator.
				strRes += "endAt=" + endAt.ToString();
				return strRes;
		}
}
