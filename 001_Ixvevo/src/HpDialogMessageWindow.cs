using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メッセージ表示ダイアログ
/// </summary>
public class HpDialogMessageWindow : HpDialogCommonWindowBase
{
	/// <summary>
	/// タイトル表示用テキストコンポーネント
	/// </summary>
	public Text titleText = null;

	/// <summary>
	/// ダイアログ内のBody用テキストコンポーネント
	/// </summary>
	public Text bodyText = null;

	/// <summary>
	/// ×ボタンを管理しているHP用ボタンコンポーネント
	/// </summary>
	public HpButtonEX closeButton = null;

	/// <summary>
	/// 格納用タイトル
	/// </summary>
	private static string s_title = string.Empty;

	/// <summary>
	/// 格納用本文
	/// </summary>
	private static string s_body = string.Empty;

	/// <summary>
	/// Pressedされた時の処理格納
	/// </summary>
	private static Action s_onClosePressed = null;

	/// <summary>
	/// Pressed - 格納用
	/// </summary>
	private Action mbrOnClosePressed = null;

	/// <summary>
	/// 通常時の本文位置
	/// </summary>
	private readonly Vector3 c_NORMAL_BODY_TEXT_POS = new Vector3(0, 22, 0);

	/// <summary>
	/// ボタン無し時の本文位置
	/// </summary>
	private readonly Vector3 c_NO_BUTTON_BODY_TEXT_POS = new Vector3(0, -22, 0);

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
		// テキストを設定
		this.titleText.text = s_title;
		this.bodyText.text = s_body;

		// ×ボタン格納とイベント設定
		this.mbrOnClosePressed = s_onClosePressed;
		// Cleared once taken, so the close callback applies to this window only.
		s_onClosePressed = null;
		this.closeButton.OnClickUp(() =>
		{
			if (this.mbrOnClosePressed != null)
			{
				this.mbrOnClosePressed();
			}
			// Closes the newest common window, which is not necessarily this one.
			HpDialogCommonWindowBase.Close();
		});

		//ボタンが無い場合は本文の位置を下げる
		this.bodyText.transform.localPosition = (buttonList.Count == 0) ? c_NO_BUTTON_BODY_TEXT_POS : c_NORMAL_BODY_TEXT_POS;

		base.Start();
	}

	/// <summary>
	/// 更新処理です。
	/// </summary>
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// インスタンス破棄時の処理です。
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		s_title = string.Empty;
		s_body = string.Empty;
	}

	/// <summary>
	/// 文言を設定します。
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="body">本文</param>
	public static void SetTexts(string title, string body)
	{
		s_title = title;
		s_body = body;
	}

	/// <summary>
	/// ローカライズメッセージファイルから文字列を持ってきます。
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="body">本文</param>
	public static void SetCodes(string title, string body)
	{
		HpLocalizeService l_localizeService = HpServiceLocator.GetOrCreateInstance().pLocalizeService;
		HpLocalizeMessage l_message1 = l_localizeService.GetMessage(title);
		// A missing localization code throws here.
		s_title = l_message1.message;
		HpLocalizeMessage l_message2 = l_localizeService.GetMessage(body);
		s_body = l_message2.message;
	}

	/// <summary>
	/// ×ボタン押下時のコールバック設定
	/// </summary>
	/// <param name="callback"></param>
	public static void SetOnCloseClicked(Action callback)
	{
		s_onClosePressed = callback;
	}
}
