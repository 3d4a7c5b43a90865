using System;
using System.Collections.Generic;

/// <summary>
/// ダイアログのオープンタイミングの制御を行うクラスです
/// </summary>
public class HpReservedDialogProcessor
{
	/// <summary>
	/// オープンを予約されているダイアログのオープンコールバックのキュー
	/// </summary>
	private Queue<System.Action> mbrReservedDialogs;

	/// <summary>
	/// コンストラクタです。
	/// </summary>
	public HpReservedDialogProcessor()
	{
		mbrReservedDialogs = new Queue<Action>();
	}

	/// <summary>
	/// 予約されたダイアログをオープンする
	/// </summary>
	public void Update()
	{
		// 画面上にダイアログが無ければ、予約された順にダイアログを開く
		if (!HpUIManager.IsDialogExistOnScreen() && mbrReservedDialogs.Count > 0)
		{
			// At most one dialog opens per Update, and only while none is on screen, so queued
			// dialogs open one after another.
			Action cbOpenDialog = mbrReservedDialogs.Dequeue();
			cbOpenDialog();
		}
	}

	/// <summary>
	/// ダイアログオープンを予約する
	/// </summary>
	/// <param name="cbOpenDialog"></param>
	public void AddDialog(Action cbOpenDialog)
	{
		mbrReservedDialogs.Enqueue(cbOpenDialog);
	}

	/// <summary>
	/// 予約済みダイアログの破棄
	/// </summary>
	public void ClearReservedDialog()
	{
		this.mbrReservedDialogs.Clear();
	}

	/// <summary>
	/// 指定スクリーン呼び出しと予約済みダイアログの破棄を同時に行う
	/// </summary>
	/// <param name="screenPath">遷移先のスクリーンパス</param>
	public void RequestScreenAndClear(HpDef.eSCREENPATHTYPE screenPath)
	{
		// The queue is cleared before the screen request so that reserved dialogs do not open over
		// the new screen.
		this.ClearReservedDialog();
		HpUIManager.ReqScreen(screenPath, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}
}
