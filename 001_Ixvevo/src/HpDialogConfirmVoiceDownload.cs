/*
 * Asks whether to play a drama with or without voice and remembers the drama ids for which voice
 * was chosen. TryOpenDialog opens the dialog only for ids not yet cached and stores a callback in
 * a static field, which Awake moves into the instance. Choosing voice first checks free storage.
 * With too little space it shows a failure message and closes without running the callback.
 * Otherwise the callback sets hasVoice, caches the id when voice was chosen and runs the optional
 * close action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogConfirmVoiceDownload : MonoBehaviour
{
    public HpDialog thisDialog;

    // ボイスありボタン
    public HpButtonEX withVoiceButton;
    // ボイスなしボタン
    public HpButtonEX noVoiceButton;

    // 閉じるボタン
    public HpButtonEX closeButton;

    Action<bool> mbrCbReqScreen;

    /// <summary>
    /// This threshold is compared with UniStorage.StorageAvailableMb, so the unit is megabytes.
    /// </summary>
    int c_NEED_STORAGE_MB = 20; //この数値以下だとゲームができないので、MBでいいはず

    void Awake()
    {
        // Clearing the static field stops a later dialog from picking up this callback.
        // SetInputParam has to run before this Awake.
        this.mbrCbReqScreen = s_CB_CLOSE_DIALOG;
        s_CB_CLOSE_DIALOG = null;
    }

    //============================================================

    // Use this for initialization
    void Start ()
    {
        this.ErrorCheck();

        // 閉じるボタンの設定
        closeButton.OnClickUp( new Action( thisDialog.CloseDialog ) );

        // ボイスありボタンの設定
        withVoiceButton.OnClickUp( () =>
            {
                OnClick( true );
            }
        );

        // ボイスなしボタンの設定
        noVoiceButton.OnClickUp( () =>
            {
                OnClick( false );
            }
        );
    }

    //============================================================

    // ボイスありかボイスなしかを選択した際のコールバック登録
    static Action<bool> s_CB_CLOSE_DIALOG = null;

    // ダウンロードしたドラマレッスンのidリスト
    static List<int> s_DRAMA_ID_CACHED = new List<int>();

    /// <summary>
    /// ボイスの有無を選択した際のコールバック登録
    /// </summary>
    public static void SetInputParam( Action<bool> cbCloseDialog )
    {
        s_CB_CLOSE_DIALOG = cbCloseDialog;
    }

    /// <summary>
    /// ダウンロード済みのドラマidか確認
    /// </summary>
    public static bool IsVoiceDownloaded( int sDramaId )
    {
        // The cache is a static in-memory list that lasts until ClearCache is called.
        return s_DRAMA_ID_CACHED.Contains( sDramaId );
    }
    /// <summary>
    /// ダウンロード済みンのドラマid登録
    /// </summary>
    public static void CacheDramaID( int sDramaId )
    {
        // A duplicate id is ignored.
        if( !s_DRAMA_ID_CACHED.Contains( sDramaId ) )
        {
            s_DRAMA_ID_CACHED.Add( sDramaId );
        }
    }

    /// <summary>
    /// キャッシュしているドラマidのリストの削除
    /// </summary>
    public static void ClearCache()
    {
        s_DRAMA_ID_CACHED.Clear();
    }

    /// <summary>
    /// ダイアログを表示する試み
    /// </summary>
    /// <param name="pCloseDialog">ダイアログの遷移元を終了するためのAction</param>
    public static bool TryOpenDialog( HpCharagekiInputParam pInputParam, Action pCloseDialog = null )
    {
        if( pInputParam == null )
        {
            return false;
        }

        bool result = false;
        // This returns true only when the dialog was requested. Null input or an already cached id
        // returns false without touching hasVoice.
        if( !HpDialogConfirmVoiceDownload.IsVoiceDownloaded(pInputParam.dramaId) )
        {
            HpDialogConfirmVoiceDownload.SetInputParam( ( bool bIsDownload ) =>
            {
                pInputParam.hasVoice = bIsDownload;
                if( bIsDownload )
                {
                    HpDialogConfirmVoiceDownload.CacheDramaID( pInputParam.dramaId );
                }

                if( pCloseDialog != null )
                {
                    pCloseDialog();
                }
            });
            HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.CONFIRM_VOICE_DOWNLOAD );
            result = true;
        }
        return result;
    }
    //============================================================

    private void ErrorCheck()
    {

    }

    private void OnClick( bool bIsVoice )
    {
        if( this.mbrCbReqScreen != null ) {
            int sTotalMb = UniStorage.StorageAvailableMb();

            // Storage is checked only when voice is chosen.
            if( bIsVoice && sTotalMb < c_NEED_STORAGE_MB ) {
                HpDialogMessageWindow.SetTexts(string.Empty, HpLocalizeManager.GetMessage("common/asset_download_failure").message);
                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, null, true );
                thisDialog.CloseDialog();
                return;
            }

            this.mbrCbReqScreen( bIsVoice );
            // The callback is cleared so that a second tap cannot run it again.
            this.mbrCbReqScreen = null;
            this.thisDialog.CloseDialog();

        } else {

        }

    }
}
