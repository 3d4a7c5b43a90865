/*
 * Shows a card's image, parameters and flavor text, and lets the user switch between the card's
 * unchanged and changed costume. A caller sets the card id with the static SetInputParameter
 * before Start runs. Start looks up the card, picks the initial state, builds the images through
 * UpdateGUI, and then decides which image is visible. The costume button flips the visibility and
 * the state flag in ChangeCostume, then calls UpdateGUI again. For change-only cards the unchanged
 * image is never created, and the button's toggle is set to false.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カード詳細情報ダイアログ
/// </summary>
public class HpDialogMaxParamCardDetail : MonoBehaviour
{
	/// <summary> 顔アイコンサイズ </summary>
	private const float c_FACE_ICON_SIZE = 0.85f;

	//========================================================
	// public.
	//========================================================

	/// <summary> ダイアログコンポーネント </summary>
	public HpDialog thisDialog;
	/// <summary> closeButton </summary>
	public HpButtonEX closeButton;

	/// <summary> defaultCostumeCharacterImage </summary>
	public Transform defaultCostumeCharacterImage;
	/// <summary> changedCostumeCharacterImage </summary>
	public Transform changedCostumeCharacterImage;

	/// <summary> changeCustumeButton </summary>
	public HpButtonEX changeCustumeButton;

	/// <summary> cardparameter </summary>
	public HpDialogCardDetailParams cardParameter;
	/// <summary> flavorText </summary>
	public Text flavorText;

	//========================================================
	// private.
	//========================================================

	/// <summary> カード詳細表示情報 </summary>
	private HpCardDetail mbrBeforeCardDetail = null;
	/// <summary> カード詳細表示情報 </summary>
	private HpCardDetail mbrAfterCardDetail = null;
	/// <summary> 変身状態 </summary>
	private bool mbrIsCostumeChanged = false;
	/// <summary> マスターデータ </summary>
	private HpMasterCard mbrMasterCard = null;

	//========================================================
	// static.
	//========================================================

	/// <summary> カード id </summary>
	private static int s_MASTER_CARD_ID = 0;

	//========================================================
	// method.
	//========================================================

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	private void Start()
	{
		System.Collections.Generic.Dictionary<int, HpMasterCard> l_masterCardDataDict = HpMasterManager.GetMasterData<HpMasterCard>();
		// The id comes from the static field set by SetInputParameter. It keeps its last value
		// between dialogs, because nothing here resets it.
		mbrMasterCard = l_masterCardDataDict[s_MASTER_CARD_ID];

		// 本来の姿のみのカードであれば変身状態にする
		if (mbrMasterCard.IsChangeOnly())
		{
			// Change-only cards start in the changed state, so the flavor text matches the only
			// image they have.
			mbrIsCostumeChanged = true;
		}

		//最初の画面を表示
		UpdateGUI();

		// カード詳細の初期化
		if (this.mbrBeforeCardDetail != null)
		{
			// Both images exist here because UpdateGUI ran just above, except the unchanged image
			// of a change-only card, which stays null.
			this.mbrBeforeCardDetail.gameObject.SetActive(true);
		}
		if (this.mbrAfterCardDetail != null)
		{
			if (mbrMasterCard.IsChangeOnly())
			{
				// 変身のみのキャラクター（アリス前など）の場合は、変身後のものを初期設定として表示する
				this.mbrAfterCardDetail.gameObject.SetActive(true);
			}
			else
			{
				// Other cards start with the unchanged image visible and the changed image hidden.
				this.mbrAfterCardDetail.gameObject.SetActive(false);
			}
		}

		// 変身前のみのカードは変身ボタン不要なので非アクティブにするための処置
		this.changeCustumeButton.SwitchToggle(!mbrMasterCard.IsChangeOnly());

		//変身前
		this.changeCustumeButton.OnClickUp(() =>
		{
			// ChangeCostume sets the state flag first, so the UpdateGUI call that follows picks
			// the matching flavor text.
			this.ChangeCostume();

			//画面表示を更新
			this.UpdateGUI();
		});

		this.closeButton.OnClickUp(this.thisDialog.CloseDialog);
	}

	/// <summary>
	/// 入力パラメータを設定します。
	/// </summary>
	/// <param name="sMasterCardId">マスターカードid</param>
	public static void SetInputParameter(int sMasterCardId)
	{
		// Must be called before the dialog's Start, which reads this value once.
		s_MASTER_CARD_ID = sMasterCardId;
	}

	//========================================================
	// 画面表示.
	//========================================================

	/// <summary>
	///     画面表示を更新
	/// </summary>
	private void UpdateGUI()
	{
		// カード画像を設定
		this.SetCardImage(this.mbrMasterCard);

		// カードパラメーター
		this.cardParameter.SetData(this.mbrMasterCard);

		// フレーバーテキスト更新
		HpMasterCardCostume l_masterCardCostume = null;
		// 衣装変更がされているかのフラグを基にコスチュームを更新
		if (mbrIsCostumeChanged)
		{
			l_masterCardCostume = HpDef.GetCardCostumeFromMasterCard(mbrMasterCard, HpDef.eCHANGE_STATE.CHANGE);
		}
		else
		{
			l_masterCardCostume = HpDef.GetCardCostumeFromMasterCard(mbrMasterCard, HpDef.eCHANGE_STATE.NOT_CHANGE);
		}

		// If no costume entry is found, the previous flavor text stays on screen.
		if (l_masterCardCostume != null)
		{
			this.flavorText.text = l_masterCardCostume.flavorText;
		}
	}

	//========================================================
	// カード画像.
	//========================================================

	/// <summary>
	/// 変身前、変身後の画像をまとめて設定
	/// </summary>
	private void SetCardImage(HpMasterCard pMasterCard)
	{
		// The null checks mean only the first UpdateGUI creates images. Later calls reuse them and
		// only rebuild the parameters and flavor text.
		if (
				this.mbrBeforeCardDetail == null
				&& !pMasterCard.IsChangeOnly() // 変身しないキャラクターは変身前の画像を持つ親は不要なので画像を読み込まない
				)
		{
			this.mbrBeforeCardDetail = SetCardDetailImage(this.defaultCostumeCharacterImage, pMasterCard, HpDef.eCHANGE_STATE.NOT_CHANGE);
		}
		if (this.mbrAfterCardDetail == null)
		{
			this.mbrAfterCardDetail = SetCardDetailImage(this.changedCostumeCharacterImage, pMasterCard, HpDef.eCHANGE_STATE.CHANGE);
		}
	}

	/// <summary>
	/// カード画像の設定
	/// </summary>
	/// <param name="pParent">親情報</param>
	/// <param name="pMasterCard">マスターデータ</param>
	/// <param name="custumeType">変身情報</param>
	/// <returns>読み込んだカード情報</returns>
	private HpCardDetail SetCardDetailImage(Transform pParent, HpMasterCard pMasterCard, HpDef.eCHANGE_STATE custumeType)
	{
		// 顔アイコン読み込み・設定
		HpCardDetail l_cardDetail = HpCardDetail.Load(pParent);
		l_cardDetail.SetDataFromMasterCard(pMasterCard, custumeType, true);
		// Every loaded image is scaled by c_FACE_ICON_SIZE, which is 0.85.
		l_cardDetail.SetScale(c_FACE_ICON_SIZE);
		return l_cardDetail;
	}

	//========================================================
	// 衣装変更.
	//========================================================

	/// <summary>
	/// 衣装変更します。
	/// </summary>
	private void ChangeCostume()
	{
		// The unchanged image's active state decides the direction. If it is visible, switch to
		// the changed image; if it is hidden, switch back.
		if (this.mbrBeforeCardDetail.gameObject.activeSelf)
		{
			this.mbrAfterCardDetail.gameObject.SetActive(true);
			this.mbrBeforeCardDetail.gameObject.SetActive(false);

			//衣装情報を変更後の状態に設定
			this.mbrIsCostumeChanged = true;
		}
		else
		{
			this.mbrBeforeCardDetail.gameObject.SetActive(true);
			this.mbrAfterCardDetail.gameObject.SetActive(false);

			//衣装情報を変更前の状態に設定
			this.mbrIsCostumeChanged = false;
		}
	}
}
