/*
 * Shows the dialog opened when the owned currency is below the course price, built in Start from
 * statics filled by SetInputParams. It states how much is missing and shows the owned count and
 * icon, and for IsGem(false) courses it also offers a shop button. Both exits clear the stored
 * gasha data. The shop exit first sets the shop's back screen to the gasha screen for the same
 * gasha.
 */
using UnityEngine;
using UnityEngine.UI;


// ガシャ引くとき、所持数が足りない場合に表示される画面
public class HpDialogGashaNotEnough : MonoBehaviour {
	private static HpResponseGashaListCourse s_course;
	private static HpResponseGashaListItem s_gashaData;
	private static string s_currencyName;
	private static string s_currencyTypeName;
	private static int s_currencyOwnedQuantity;
	private static Sprite s_currencySprite;

	//-------------------------------
	// インスペクター設定項目
	public HpDialog thisDialog = null;
	public HpButtonEX buttonClose = null;
	public HpButtonEX buttonShop = null;
	public HpButtonEX buttonSct = null;
	public Text titleText;
	public Text descriptionText;
	public Text currentItemText;
	public Text currencyNameText;
	public Image currencyIcon;

	//-------------------------------
	// 初期化
	public void Start() {
		// インスペクターで設定された公開オブジェクトが正しく設定されているかチェック
		ErrorCheckPublicObject();

		// 右上閉じるボタン
		buttonClose.OnClickUp(CloseDialog);

		// ショップ画面へボタン
		buttonShop.OnClickUp(ReqShopScreen);

		// ステータスコードシュミレーター
		buttonSct.OnClickUp(() => {
			buttonSct.enabled = false;
			HpDef.ReqActOnSctDialog(() => {
				buttonSct.enabled = true;
			});
		});

		// 初期化
		string _title = s_gashaData.tabText;
		// Item courses use their own localized message key.
		string messageId = s_course.IsItem() ? "gasha/not_enough_item" : "gasha/not_enough";
		string notEnoughMessage = HpLocalizeManager.GetMessage(messageId).message;
		string templateCurrency = HpLocalizeManager.GetMessage("gasha/confirm_currency_template").message;
		string currencyTypeName;
		if (s_course.IsGem(true)) {
			currencyTypeName = HpLocalizeManager.GetMessage("gasha/currency_paid").message;
		} else {
			currencyTypeName = HpLocalizeManager.GetMessage("gasha/currency_has").message;
		}

		buttonSct.gameObject.SetActive(s_course.IsGem(false) || s_course.IsTicket());
		// The shop button only shows for IsGem(false) courses, while the Sct button also shows for
		// ticket courses.
		buttonShop.gameObject.SetActive(s_course.IsGem(false));

		// 単価に書かれた通貨の名前　"石"、"無償の石"、"アイテム"
		string currencyNameForMessage = s_currencyName;
		// Same naming rule as the confirm dialog: item courses use the bare currency name.
		if (!s_course.IsItem()) {
			currencyNameForMessage = string.Format(templateCurrency, currencyTypeName, s_currencyName);
		}

		// 通貨の名前　"所持数"、"ガシャチケット数"、"無償の石 所持数"
		string _currencyName = string.Format(templateCurrency, currencyTypeName, s_currencyTypeName);

		// ゲームに表示された文章
		titleText.text = _title;
		// Example: a price of 300 with 250 owned reports 50 missing.
		descriptionText.text = string.Format(notEnoughMessage, currencyNameForMessage, s_course.step.price - s_currencyOwnedQuantity);
		currentItemText.text = s_currencyOwnedQuantity.ToString();
		currencyNameText.text = _currencyName;

		// 通貨アイコンの処理
		currencyIcon.sprite = s_currencySprite;
		currencyIcon.gameObject.SetActive(s_currencySprite != null);
	}

	//-----------------------------------
	// 外部から情報を受け取る
	public static void SetInputParams(HpResponseGashaListItem gashaData, HpResponseGashaListCourse course, string currencyName,
		string currencyTypeName, Sprite currencySprite, int ownedCurrency) {
		s_gashaData = gashaData;
		s_course = course;
		s_currencyName = currencyName;
		s_currencyTypeName = currencyTypeName;
		s_currencySprite = currencySprite;
		s_currencyOwnedQuantity = ownedCurrency;
	}

	//-----------------------------------
	// エディタで設定された公開オブジェクトが正しく設定されているかチェックする。
	private void ErrorCheckPublicObject() {

	}

	//-----------------------------------
	// そのままガシャスクリーンへ
	private void CloseDialog() {
		// Only the gasha data is cleared, and the other statics stay until the next SetInputParams
		// call.
		s_gashaData = null;
		thisDialog.CloseDialog();
	}

	//-----------------------------------
	// ショップへ行く
	private void ReqShopScreen() {
		// ガシャ画面から自分をコールする場合は、ガシャ画面へ戻るコールバックをセットする
		int gashaID = s_gashaData.id;
		HpScreenPurchaseShop.SetBackScreen(HpDef.eSCREENPATHTYPE.GASHA, () => {
			HpScreenGasha.SetInputParam(gashaID);
		});

		s_gashaData = null;
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PURCHASE_SHOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}
}
