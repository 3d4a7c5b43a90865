using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エラーメッセージを表示するためのメッセージウィンドウ
/// </summary>
public class HpDialogErrorMessageWindow : HpDialogCommonWindowBase
{
	/// <summary>
	/// ダイアログ内のBody用テキストコンポーネント
	/// </summary>
	public Text bodyText = null;

	/// <summary>
	/// 格納用本文
	/// </summary>
	private static string s_body = string.Empty;

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	protected override void Start()
	{
		base.Start();
		// base.Start runs first, so the buttons are already created when the text is set.
		this.bodyText.text = s_body;

		// このままではclickEventが走らないので、子のボタンを有効にする
		HpButtonEX[] buttonObjs = GetComponentsInChildren<HpButtonEX>();
		foreach (HpButtonEX button in buttonObjs)
		{
			// Every HpButtonEX child, including the cloned buttons, is enabled.
			button.enabled = true;
		}
	}

	/// <summary>
	/// インスタンス破棄時の処理です。
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		s_body = string.Empty;
	}


	/// <summary>
	/// 文言を設定します。
	/// </summary>
	/// <param name="body"></param>
	public static void SetTexts(string body)
	{
		s_body = body;
	}

	/// <summary>
	/// ローカライズメッセージファイルから文字列を持ってきます。
	/// </summary>
	/// <param name="body"></param>
	public static void SetCodes(string body)
	{
		HpLocalizeMessage l_message = HpLocalizeManager.GetMessage(body);
		// Throws when the code has no localized message, unlike AddButton, which falls back to the
		// code.
		s_body = l_message.message;
	}
}
