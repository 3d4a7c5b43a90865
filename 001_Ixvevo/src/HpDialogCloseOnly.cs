using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Close(x)ボタンのみのダイアログ
/// </summary>
public class HpDialogCloseOnly : MonoBehaviour
{
	/// <summary>
	/// クローズボタン
	/// </summary>
	public HpButtonEX closeButton;

	/// <summary>
	/// 本文
	/// </summary>
	public Text mainText;

	/// <summary>
	/// Holds the most recently woken instance and is set to null on any instance's destroy, even
	/// when another one is still open.
	/// </summary>
	public static HpDialogCloseOnly I = null;

	private HpDialog mbrThisDialogComponent;

	// Awake はインスタンスがアクティブになった時に呼ばれる
	public void Awake()
	{
		I = this;
	}

	// OnDestroy はインスタンスが破棄される瞬間に呼ばれる
	public void OnDestroy()
	{
		I = null;
	}

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	public void Start()
	{
		// スクリプトが付属しているオブジェクトを取得
		mbrThisDialogComponent = this.transform.GetComponent<HpDialog>();
		// The dialog component must be on the same object; if it is missing, closing throws.
		ErrorCheckPublicObject();

		// X ボタンクリック時の動作
		closeButton.OnClickUp
		(
			() =>
			{
				mbrThisDialogComponent.CloseDialog();
			}
		);
	}

	/// <summary>
	/// Update はフレーム毎に1回呼び出されます
	/// </summary>
	public void Update()
	{
		ProcessMouseClickScreen();
	}

	/// <summary>
	/// 宣言の不備確認
	/// </summary>
	private void ErrorCheckPublicObject()
	{
	}

	/// <summary>
	/// 本文を設定します。
	/// </summary>
	/// <param name="pText"></param>
	public void SetText(string pText)
	{
		mainText.text = pText;
	}

	/// <summary>
	/// 画面押下時の処理です。Ｘボタンしかないので、どこを押しても閉じる設定にしておく
	/// </summary>
	private void ProcessMouseClickScreen()
	{
		// Any left click or touch release closes the dialog, including the one on the close button
		// itself, so CloseDialog can run twice in the same frame.
		if (Input.GetMouseButtonUp(0))
		{
			// X ボタンと同じ処理で閉じる
			this.cbPressCloseButton();
		}
	}

	/// <summary>
	/// ×ボタン押下時
	/// </summary>
	private void cbPressCloseButton()
	{
		mbrThisDialogComponent.CloseDialog();
	}
}
