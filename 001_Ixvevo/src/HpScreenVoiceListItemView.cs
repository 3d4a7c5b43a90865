using UnityEngine;
using UnityEngine.UI;

public class HpScreenVoiceListItemView : MonoBehaviour {

	// アイテム管理親
	public HpScrollItem thisItem;
	
	// 再生ボタン
	public HpButtonEX playVoiceBtn;

	// ボイスの題名
	public Text	titleText;

	// 新着マーク
	public GameObject newIcon;

	/// <summary>
	/// スタート時
	/// </summary>
	void Start() {

		ErrorCheck();

		// Relies on the screen singleton already existing when this item starts.
		HpScreenVoiceList.I.InitializeItem(this as HpScreenVoiceListItemView);

		// データをセット
		HpScreenVoiceList.I.SetData( this as HpScreenVoiceListItemView , thisItem.itemIndex);
	}

	/// <summary>
	/// アクションを呼ぶ
	/// </summary>
	/// <param name="cbPlayVoice"></param>
	public void Initialize(System.Action<int> cbPlayVoice) {
		// Reads itemIndex when clicked, not when registered, so a reused scroll item plays its
		// current entry.
		playVoiceBtn.OnClickUp(
			() => {
				// 新着アイコンを消す
				newIcon.SetActive(false);
				// ボイス再生
				cbPlayVoice(thisItem.itemIndex);
			}
		);
	}

	/// <summary>
	/// セット
	/// </summary>
	/// <param name="pTitle"></param>
	/// <param name="bIsNew"></param>
	public void SetData(string pTitle, bool bIsNew) {
		titleText.text = pTitle;

		// The icon is also hidden locally on click, before the played ID is saved.
		newIcon.SetActive(bIsNew);
	}

	/// <summary>
	/// エラーチェック
	/// </summary>
	void ErrorCheck() {
	}
}
