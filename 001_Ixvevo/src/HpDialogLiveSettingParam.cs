/// <summary>
/// ライブ設定ダイアログの入力パラメータ.
/// What HpDialogLiveSetting asks of the screen that opened it: the live setting to edit, and the
/// preparation before it moves to rhythm trim or to a practice live. Each screen's parameter
/// (HpDialogLiveSettingParamStandard and its subclasses) decides where those lead back to.
/// </summary>
public interface HpDialogLiveSettingParam
{
	/// <summary>
	/// 編集対象のライブ設定. The same object on every call, so edits made by the dialog are kept.
	/// </summary>
	HpLocalDataLiveSetting GetLiveSetting();

	/// <summary>
	/// リズムトリム画面へ遷移する直前の処理.
	/// </summary>
	void cbOnReqRhythmTrim();

	/// <summary>
	/// プラクティスライブ画面へ遷移する直前の処理.
	/// </summary>
	void cbOnReqPracticeLive();
}
