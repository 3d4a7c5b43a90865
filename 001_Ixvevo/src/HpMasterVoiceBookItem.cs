/*
 * Row type for the voice book display master: a word ID, a title, a display priority and a
 * yyyyMMddHHmmss start time. GetMasrterWords looks up the word through the data service it is
 * given.
 */
using Log = HpDebug;
using System.Diagnostics;
/// <summary>
/// ボイスブック表示情報マスタ
/// </summary>
public class HpMasterVoiceBookItem : HpMasterData {
	public int wordId;			// 台詞マスタID
	public string title = string.Empty;     // タイトル
	public int priority;			// 表示優先順位
	public long startAt;			// 開始日時 yyyyMMddHHmmss

	/// <summary>
	/// 台詞マスタから必要情報を取得
	/// </summary>
	public HpMasterWords GetMasrterWords(HpMasterDataService pMasterDataService){
		// Unlike the other masters here, this uses the service passed in and indexes without a
		// ContainsKey check.
		return pMasterDataService.GetMasterData<HpMasterWords>()[wordId];
	}

	/// <summary>
	/// 文字列を返します.
	/// </summary>
	public override string ToString () {
		string strRes = "[HpMasterVoiceBookItem]";
		strRes += "wordId=" + wordId + ", ";
		strRes += "title=" + title + ", ";
		strRes += "priority=" + priority + ", ";
		strRes += "startAt=" + startAt + ", ";
		return strRes;
	}
}
