/*
 * Shows the gasha draw confirmation for a course and decides whether it or the not-enough dialog
 * opens. Callers store the gasha, course and currency details with SetInputParam.
 * OpenSuitableDialog then compares the owned currency with the step price, and Start builds its
 * texts from the same statics. Pressing OK hands the ids to the drawing screen, deducts the price
 * from local user data according to the currency kind, and then switches screens.
 */
using UnityEngine;
using UnityEngine.UI;


// ガシャ引き確認ダイアログのコンポーネント
public class HpDialogGashaConfirm : MonoBehaviour {
	private static HpResponseGashaListCourse s_course = null;
	private static HpResponseGashaListItem s_gashaData = null;
	private static string s_currencyName;
	private static string s_currencyTypeName;
	private static int s_currencyOwnedQuantity;
	private static Sprite s_currencySprite;

	//-------------------------------
	// インスペクター設定項目
	public HpDialog thisDialog = null;
	public HpButtonEX buttonClose = null;
	public HpButtonEX buttonCancel = null;
	public HpButtonEX buttonOK = null;
	public HpButtonEX buttonSct = null;
	public Image currencyIcon = null;
	public Text currencyNameText = null;
	public Text currentItemText = null;
	public Text reducedItemText = null;
	public Text titleText = null;
	public Text confirmText = null;

	// 通貨の所持数
	private int mbrOwnedCurrency;

	//-------------------------------
	// 初期化
	public void Start() {
		// インスペクターで設定された公開オブジェクトが正しく設定されているかチェック
		ErrorCheckPublicObject();

		// 右上閉じるボタン
		buttonClose.OnClickUp(() => {
			thisDialog.CloseDialog();
		});

		// キャンセルボタン
		buttonCancel.OnClickUp(() => {
			thisDialog.CloseDialog();
		});

		// OKボタン
		buttonOK.OnClickUp(cbDrawGasha);
		// A second handler registered on the OK button disables its component after the press.
		buttonOK.OnClickUp(() => {
			buttonOK.enabled = false;
		});

		// ステータスコードシュミレーター
		buttonSct.OnClickUp(() => {
			buttonSct.enabled = false;
			// The Sct button stays disabled until the simulator dialog calls back.
			HpDef.ReqActOnSctDialog(() => {
				buttonSct.enabled = true;
			});
		});

		// メッセージを取得する
		string confirmDesc = HpLocalizeManager.GetMessage("gasha/confirm_description").message;
		string templateCurrency = HpLocalizeManager.GetMessage("gasha/confirm_currency_template").message;
		string _currencyTypeName;
		// Paid gem courses get the paid-currency label, and every other course gets the owned
		// label.
		if (s_course.IsGem(true)) {
			_currencyTypeName = HpLocalizeManager.GetMessage("gasha/currency_paid").message;
		} else {
			_currencyTypeName = HpLocalizeManager.GetMessage("gasha/currency_has").message;
		}

		buttonSct.gameObject.SetActive(s_course.IsGem(false) || s_course.IsTicket());

		// 確認文章に書かれる通貨単価の名前
		string currencyNameForMessage = s_currencyName;
		// Item courses show the bare currency name, while other courses wrap it in the template
		// with the type label.
		if (!s_course.IsItem()) {
			currencyNameForMessage = string.Format(templateCurrency, _currencyTypeName, s_currencyName);
		}
		// 所持通貨の名前
		string _currencyName = string.Format(templateCurrency, _currencyTypeName, s_currencyTypeName);

		// 確認文章。石単価とガシャの回数を表示
		titleText.text = s_gashaData.tabText;
		confirmText.text = string.Format(confirmDesc, currencyNameForMessage, s_course.step.price, s_course.step.drawingCount);
		currencyNameText.text = _currencyName;

		// 通貨の状態
		mbrOwnedCurrency = s_currencyOwnedQuantity;
		currentItemText.text = mbrOwnedCurrency.ToString();

		// 残り石数を計算して表示
		reducedItemText.text = Mathf.Max(mbrOwnedCurrency - s_course.step.price, 0).ToString();


		// 通貨アイコンの処理
		currencyIcon.sprite = s_currencySprite;
		currencyIcon.gameObject.SetActive(s_currencySprite != null);
	}


	//-----------------------------------
	// OKボタンが押されたときのコールバック、ガシャ開始
	private void cbDrawGasha() {
		// データを演出画面に持ち渡る
		HpScreenGashaDrawing.s_gashaID = s_gashaData.id;
		HpScreenGashaDrawing.s_gashaCourse = s_course.id;
		HpScreenGashaDrawing.s_gashaCurrencyID = s_course.GetConsumptionCurrencyId();
		HpScreenGashaDrawing.s_isPlatinumEffect = s_course.IsGem(false) || s_course.IsTicket();

		// 石の個数を減らす
		s_currencyOwnedQuantity -= s_course.step.price;

		if (s_course.IsGem(true)) {
			HpUserData.GetUserDataCommon().ConsumeStone(s_course.step.price, true);
		} else if (s_course.IsGem(false)) {
			HpUserData.GetUserDataCommon().ConsumeStone(s_course.step.price, false);
		} else if (s_course.IsProducerPoint()) {
			// プロデューサーPを持っているか専用クラスがないためここで更新
			HpUserData.GetUserDataCommon().producePoint = s_currencyOwnedQuantity;
		} else if (s_course.IsItem()) {
			HpUserItem item = HpUserData.FindUserItemByID(s_course.GetConsumptionCurrencyId());
			item.SetQuantity(s_currencyOwnedQuantity);
		}


		// ガシャ演出画面へ
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.GASHA_DRAWING, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	//-----------------------------------
	// 外部からのパラメータ受け取り
	public static void SetInputParam(HpResponseGashaListItem gashaData, HpResponseGashaListCourse course, 
		string currencyName, string currencyTypeName, Sprite currencySprite, int ownedCurrency) {
		s_gashaData = gashaData;
		s_course = course;

		// ここでの通貨情報。ポップアップを開く前にこの情報を取っておく。
		s_currencyName = currencyName;
		s_currencyTypeName = currencyTypeName;
		s_currencySprite = currencySprite;
		s_currencyOwnedQuantity = ownedCurrency;
	}


	//-----------------------------------
	// 画面を開くとき、所持通貨によって開く画面が違います
	// 通貨不足の場合、「いしをかう」画面へ
	// そうじゃない場合、「ガシャ引き確認」画面へ
	public static void OpenSuitableDialog() {
		// 石の数はコースで設定された単価より多い場合
		if (s_currencyOwnedQuantity >= s_course.step.price) {
			// Example: with 300 owned and a price of 300 the confirm dialog opens, while with 250
			// owned the not-enough dialog opens with the same values.
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GASHA_CONFIRM, null, true);
		}

		// 石が足りない場合
		else {
			HpDialogGashaNotEnough.SetInputParams(s_gashaData, s_course, s_currencyName, s_currencyTypeName, s_currencySprite, s_currencyOwnedQuantity);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GASHA_NOT_ENOUGH, null, true);
		}
	}

	//-----------------------------------
	// エディタで設定された公開オブジェクトが正しく設定されているかチェックする。
	private void ErrorCheckPublicObject(){

	}
}
