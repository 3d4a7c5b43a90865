/*
 * Asks the user to confirm a download of one or more asset requests, then runs it. A caller fills
 * a parameter object and calls the static ReqDialog, which stores it in a static slot and has the
 * UI service open the dialog. Awake copies that slot into instance fields, fills a null title or
 * data name with localized text, and clears the slot, so each dialog needs its own earlier
 * ReqDialog call. Start wires the buttons and shows the total size in megabytes. OK closes the
 * dialog, shows a loading panel and hands the work to the domain object, whose completion hides
 * the panel and passes the downloaded paths to the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 共通アセットダウンロードダイアログのパラメータを表現するクラス
/// </summary>
public class HpDialogCommonAssetDownloadParam
{
	/// <summary>
	/// ダイアログの表示タイトル文字列
	/// </summary>
	public string pDialogTitle;
	/// <summary>
	/// ダウンロードデータ名
	/// </summary>
	public string pDataName;

	/// <summary>
	/// リクエストアセット
	/// </summary>
	public HpAssetDownloadRequest[] pAssetRequests;

	/// <summary>
	/// アセットダウンロード完了時のコールバック
	/// </summary>
	public Action<string[]> pOnDownloadFinished;

	/// <summary>
	/// コンストラクタです。
	/// </summary>
	/// <param name="pRequests">対象のリクエストアセット</param>
	/// <param name="pOnDownloadFinished">アセットダウンロード完了時のコールバック</param>
	public HpDialogCommonAssetDownloadParam(HpAssetDownloadRequest[] pRequests, Action<string[]> pOnDownloadFinished)
	{
		// The array is kept by reference. The title and data name stay null unless set afterwards,
		// and Awake then replaces them with localized defaults.
		this.pAssetRequests = pRequests;
		this.pOnDownloadFinished = pOnDownloadFinished;
	}

	/// <summary>
	/// コンストラクタです。
	/// </summary>
	/// <param name="pRequest">対象のリクエストアセット</param>
	/// <param name="pOnDownloadFinished">アセットダウンロード完了時のコールバック</param>
	public HpDialogCommonAssetDownloadParam(HpAssetDownloadRequest pRequest, Action<string[]> pOnDownloadFinished)
	{
		// A single request is wrapped in a one-element array, so the dialog and domain code only
		// handle arrays.
		this.pAssetRequests = new HpAssetDownloadRequest[] { pRequest };
		this.pOnDownloadFinished = pOnDownloadFinished;
	}
}

/// <summary>
/// 共通アセットダウンロードダイアログのクラス
/// </summary>
public class HpDialogCommonAssetDownload : MonoBehaviour
{
	//===========================================================================
	// settings
	//===========================================================================
	/// <summary>
	/// ダイアログコンポーネント
	/// </summary>
	[SerializeField]
	private HpDialog thisDialog;

	/// <summary>
	/// ダイアログタイトルコンポーネント
	/// </summary>
	[SerializeField]
	private Text textDialogTitle;

	/// <summary>
	/// サイズ表示の説明テキストコンポーネント
	/// </summary>
	[SerializeField]
	private Text textDescription;

	/// <summary>
	/// ×ボタンコンポーネント
	/// </summary>
	[SerializeField]
	private HpButtonEX buttonClose;

	/// <summary>
	/// OKボタンコンポーネント
	/// </summary>
	[SerializeField]
	private HpButtonEX buttonOK;

	/// <summary>
	/// キャンセルボタンコンポーネント
	/// </summary>
	[SerializeField]
	private HpButtonEX buttonCancel;

	//===========================================================================
	// members
	//===========================================================================
	/// <summary>
	/// ダイアログのドメインロジックのインスタンス
	/// </summary>
	private HpDialogCommonAssetDownloadDomain mbrDomain;

	/// <summary>
	/// ダウンロード完了時のハンドラ
	/// </summary>
	private Action<string[]> mbrOnDownloadFinished;

	/// <summary>
	/// 一時保持ダイアログタイトル
	/// </summary>
	private string mbrDialogTitle;

	/// <summary>
	/// 一時保持ダウンロードデータ名
	/// </summary>
	private string mbrDataName;

	//===========================================================================
	// static
	//===========================================================================
	/// <summary>
	/// 共通アセットダウンロードパラメータ
	/// </summary>
	private static HpDialogCommonAssetDownloadParam s_INPUT_PARAM = null;

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	private void Awake()
	{
		// Awake reads the static parameter, so ReqDialog must have run before this dialog is
		// instantiated.
		HpLocalizeService l_localizeService = HpServiceLocator.GetOrCreateInstance().pLocalizeService;

		mbrDomain = new HpDialogCommonAssetDownloadDomain(s_INPUT_PARAM.pAssetRequests);
		// The ?? operator keeps any caller title, even an empty one, and falls back to the
		// localized text only when the title is null.
		mbrDialogTitle = s_INPUT_PARAM.pDialogTitle ?? l_localizeService.GetMessage("common/confirm").message;
		mbrDataName = s_INPUT_PARAM.pDataName ?? l_localizeService.GetMessage("songmanagement/dialog_titile").message;
		mbrOnDownloadFinished = s_INPUT_PARAM.pOnDownloadFinished;
		// Clearing the slot means the next dialog only sees the parameter from its own ReqDialog
		// call.
		s_INPUT_PARAM = null;
	}

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	private void Start()
	{
		HpUIService l_UIService = HpServiceLocator.GetOrCreateInstance().pUIService;
		HpLocalizeService l_localizeService = HpServiceLocator.GetOrCreateInstance().pLocalizeService;

		// バツボタンのクリック時のコールバック
		buttonClose.OnClickUp(() =>
		{
			thisDialog.CloseDialog();
		});

		// OKボタンのクリック時のコールバック
		buttonOK.OnClickUp(() =>
		{
			// The dialog closes before the download starts, so while the domain works the loading
			// panel is what stays on screen.
			thisDialog.CloseDialog();

			// ダウンロード中にロードパネルを表示
			l_UIService.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

			// The callback receives the paths of all requests combined, in the order the requests
			// finished.
			mbrDomain.StartDownload(pPaths =>
			{
				// ロードパネルを非表示
				l_UIService.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

				mbrOnDownloadFinished(pPaths);
			});
		});

		// キャンセルボタンクリック時のコールバック
		buttonCancel.OnClickUp(() =>
		{
			thisDialog.CloseDialog();
		});

		// サイズを表示する文字列のセット
		string l_sSizeMessage = l_localizeService.GetMessage("common/asset_download_description_main").message;
		// Integer division truncates. 2,621,440 bytes (2.5 MB) shows as 2, and any total under
		// 1,048,576 bytes shows as 0.
		int l_sTotalFileSizeInMB = mbrDomain.ComputeTotalFileSize() / 1024 / 1024;
		// The data name and the megabyte count are passed as format arguments 0 and 1.
		textDescription.text = string.Format(l_sSizeMessage, mbrDataName, l_sTotalFileSizeInMB);

		textDialogTitle.text = mbrDialogTitle;
	}

	/// <summary>
	/// ダイアログを表示します。
	/// </summary>
	/// <param name="pParam"></param>
	public static void ReqDialog(HpDialogCommonAssetDownloadParam pParam)
	{
		// The parameter is only stored here. The dialog reads it in Awake when the UI service
		// instantiates it.
		HpUIService l_UIService = HpServiceLocator.GetOrCreateInstance().pUIService;

		// ダイアログに引き渡すパラメータにリクエストを代入
		s_INPUT_PARAM = pParam;

		//ダイアログのパスを渡して開かせる
		l_UIService.ReqDialog(HpDef.eDIALOGPATHTYPE.COMMON_ASSET_DOWNLOAD);
	}
}
