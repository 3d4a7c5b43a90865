/*
 * Turns any logged error or exception into one modal error dialog whose only button returns to the
 * title screen. HpDef.IgnoreErrorHandling may first downgrade a log type. A flag keeps a second
 * dialog from opening until the first has closed.
 */
using Ixvevo;
using System;
using UnityEngine;

// Javaのcatch(Throwable e)相当の処理
public class HpErrorHandler : MonoBehaviour
{
	bool mbrIsShowingDialog;

	private void Awake()
	{
		Application.logMessageReceived += HandleLog;
	}

	// ログが出力された際に呼ばれるコールバック
	private void HandleLog(string pLogString, string pStackTrace, LogType pLogType)
	{
		pLogType = HpDef.IgnoreErrorHandling(pLogString, pLogType);
		if (LogType.Error != pLogType && LogType.Exception != pLogType)
		{
			return;
		}

		// 表示中の場合は何もしない
		if (mbrIsShowingDialog)
		{
			return;
		}

		HpDialogErrorMessageWindow.SetCodes("common/unknown_error");
		HpDialogCommonWindowBase.AddButton(false, "common/go_to_title", OnTitleButtonClicked);

		// バックキーが押された場合は何もしない。
		HpDialogCommonWindowBase.SetOnPressBackKey(() =>
		{
		});
		// The flag is cleared only when the dialog finishes closing, so the next error can show a
		// fresh dialog.
		HpDialogCommonWindowBase.SetOnPopDownEnd(() =>
		{
			mbrIsShowingDialog = false;
		});

		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);

		mbrIsShowingDialog = true;
	}

	private void OnTitleButtonClicked()
	{
		// チュートリアルステータスを初期化
		HpTutorialManager.I.UpdateTutorialStatue(false);

		HpLoadingManager.HideAllLoading();
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}
}
