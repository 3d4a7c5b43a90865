using UnityEngine;
using UnityEngine.UI;

public class HpScreenVoiceListView : MonoBehaviour {

	// ボイスのリスト
	public HpScrollList scrollList;
	// ヘッダー
	public Transform headerParent;

	// アイドル画像
	public Image idolImage;
	// セリフ表示
	public Text wordText;
	// セリフ表示窓オブジェクト
	public GameObject wordObj;
	// 所持ボイス数表示用
	public Text possessionText;
	// 停止用のボタン画像
	public Image playVoiceImage;
	// 再生停止のスプライトのプレファブ
	public Sprite stopVoiceSprite;
	// 再生中のスプライトのプレファブ
	public Sprite playVoiceSprite;

	/// <summary>
	/// Start
	/// </summary>
	void Start () {
		// The word window stays hidden until the first voice is played.
		ErrorCheck();

		// 表示窓をまず消しておく
		wordObj.SetActive(false);
	}

	/// <summary>
	/// リスト作成
	/// </summary>
	/// <param name="sNum"></param>
	public void CreateList(int sNum) {
		// The whole voice list goes into a single group.
		scrollList.itemNumPerGroup = sNum;
		scrollList.Create();
	}

	/// <summary>
	/// ヘッダー作成
	/// </summary>
	/// <param name="pHeaderTitle"></param>
	/// <param name="cbBack"></param>
	public void CreateHeader( string pHeaderTitle , System.Action cbBack ) {
		// タイトル
		HpUIScreenTitle.Load(headerParent, pHeaderTitle, cbBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD );
		// ヘッダー
		HpUIScreenHeader.Load(headerParent, HpDef.eHEADER_TYPE.SHOP);
	}

	/// <summary>
	/// メニュー作成
	/// </summary>
	public void CreateGlobalMenu() {
		// グローバルメニュー
		HpGlobalMenu.Load( headerParent , null );
	}


	/// <summary>
	/// アイドル画像をセット
	/// </summary>
	/// <param name="pSprite"></param>
	public void SetIdolImage(Sprite pSprite) {
		// Resets the color along with the sprite, since the image may be tinted before a sprite
		// arrives.
		idolImage.color = Color.white;
		idolImage.sprite = pSprite;
		// Sizes the image to the sprite's pixel dimensions, so the layout follows each character's
		// art.
		idolImage.SetNativeSize();
	}

	/// <summary>
	/// 所持数表示を切り替える関数
	/// </summary>
	/// <param name="sCurrent"></param>
	/// <param name="sMax"></param>
	public void SetPossession(int sCurrent, int sMax) {
		// Example: 12 owned out of 30 displays "12/30".
		possessionText.text = sCurrent + "/" + sMax;
	}

	/// <summary>
	/// ボイスを再生中かどうかでアイコンを切り替えるメソッド
	/// </summary>
	/// <param name="bPlayVoice">再生中かどうかのフラグ</param>
	public void ToggleVoiceIcon(bool bPlayVoice) {
		// true shows the playing sprite, false the stopped one; called with false when playback
		// ends.
		if (bPlayVoice) {
			// 再生中のアイコンにする
			playVoiceImage.sprite = playVoiceSprite;
		} else {
			// 停止中のアイコンにする
			playVoiceImage.sprite = stopVoiceSprite;
		}
	}

	/// <summary>
	/// セリフを喋らせるメソッド
	/// </summary>
	/// <param name="pWord">セリフ</param>
	public void DisplayWord(string pWord) {
		// ウィンドウを表示させて
		wordObj.SetActive(true);
		// セットして
		wordText.text = pWord;
	}

	/// <summary>
	/// エラーチェック
	/// </summary>
	void ErrorCheck() {
	}

}
