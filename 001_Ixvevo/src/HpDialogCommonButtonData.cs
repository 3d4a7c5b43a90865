using System;

/// <summary>
/// 共通ボタンのデータ管理クラス
/// </summary>
public class HpDialogCommonButtonData
{
	/// <summary>
	/// ボタンの背景色(BlueかOrange)指定
	/// </summary>
	public bool isBlue = false;

	/// <summary>
	/// ボタンのテキスト設定、デフォルトでは空文字にしておく
	/// </summary>
	public string buttonText = string.Empty;

	/// <summary>
	/// ボタン押下時に呼ぶコールバック
	/// </summary>
	public Action buttonCallback = null;

	/// <summary>
	/// コンストラクタです。
	/// </summary>
	/// <param name="bIsBlue"></param>
	/// <param name="pButtonText"></param>
	/// <param name="pButtonCallback"></param>
	public HpDialogCommonButtonData(bool bIsBlue, string pButtonText, Action pButtonCallback)
	{
		// buttonText may be null when the caller passes null; the string.Empty default is then
		// overwritten.
		this.isBlue = bIsBlue;
		this.buttonText = pButtonText;
		this.buttonCallback = pButtonCallback;
	}
}
