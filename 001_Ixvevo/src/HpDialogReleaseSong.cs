/*
 * Shows a dialog announcing that a song has been unlocked. SetInputParam stores the song id and a
 * close callback in static fields. Awake registers cbLoading, which looks up the master song,
 * loads its jacket through a sprite cache, stores the sprite and ends loading. Start reads those
 * stored values to show the jacket, the title and a description, plays the unlock sound when the
 * pop-up finishes, and runs the close callback when the pop-down finishes. OnDestroy resets the
 * statics and unloads the jacket cache.
 */
#region USING

using System;
using UnityEngine;
using UnityEngine.UI;

#endregion USING

public class HpDialogReleaseSong : MonoBehaviour
{
    #region PUBLIC_VALUE
    public HpDialog selfDialog = null;
    public Image jacketImage = null;
    public Text V_MUSIC_NAME = null;
    public Text V_DESCRIPTION = null;
    public HpButtonEX closeButton = null;
    #endregion PUBLIC_VALUE

    #region PRIVATE_VALUE
    /// <summary>
    /// Set by SetInputParam before the dialog is created; cbLoading uses it as the master song key.
    /// </summary>
    static int s_SONGID = 0; // 楽曲ID.
    /// <summary>
    /// Registered as the pop-down end handler in Start; null means nothing runs on close.
    /// </summary>
    static Action s_CB_CLOSE = null;        // ダイアログが閉じた際の呼び出されるコールバック.
    #endregion PRIVATE_VALUE

    #region PRIVATE_VALUE
    /// <summary>
    /// The master song and sprite are filled by cbLoading and read by Start.
    /// </summary>
    HpMasterSong mbrMasterSong = null;  // マスターの楽曲データ.
    /// <summary>
    /// Held so OnDestroy can unload the jacket this dialog loaded.
    /// </summary>
    HpSpriteCache mbrSpriteCache = null;   // 楽曲のフルサイズのジャケット.
    Sprite mbrSongSprite = null;   // 楽曲のフルサイズのジャケット.
    #endregion PRIVATE_VALUE

    #region MONO_EVENT

    /* ----------------------------------------------------- */
    /**
     * name    : Awake
     * date    : 2016/08/30
     * brief   : 初期化処理(Awake).
     * @return none
     */
    /* ----------------------------------------------------- */
    void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake( cbLoading );
    }

    /* ----------------------------------------------------- */
    /**
     * name    : OnDestroy
     * date    : 2016/08/30
     * brief   : 終了処理(OnDestroy).
     * @return none
     */
    /* ----------------------------------------------------- */
    void OnDestroy()
    {
        s_SONGID = 0;
        s_CB_CLOSE = null;
        // Releases the jacket sprite loaded through this cache when the dialog goes away.
        this.mbrSpriteCache.Unload();
    }

    /* ----------------------------------------------------- */
    /**
     * name    : Start
     * date    : 2016/08/30
     * brief   : 初期化処理.
     * @return none
     */
    /* ----------------------------------------------------- */
    void Start()
    {

        //エラーチェック.
        ErrorCheck();

        // Relies on cbLoading having already stored the sprite.
        this.jacketImage.sprite = this.mbrSongSprite;

        this.V_MUSIC_NAME.text = this.mbrMasterSong.title;

        string artist = this.mbrMasterSong.artist;
        string additionalDescription = this.mbrMasterSong.GetFormattedAdditionalDescription();
        string description = this.mbrMasterSong.GetFormattedDescription();

        string description_text = string.Empty;
        // Each non-empty part is followed by two line breaks before the next one: with an artist
        // and a description but no additional text, the result is artist, a blank line, then the
        // description.
        if( !artist.Equals( string.Empty ) )
        {
            description_text += artist + Environment.NewLine + Environment.NewLine;
        }
        if( !additionalDescription.Equals( string.Empty ) )
        {
            description_text += additionalDescription + Environment.NewLine + Environment.NewLine;
        }
        if( !description.Equals( string.Empty ) )
        {
            description_text += description;
        }
        this.V_DESCRIPTION.text = description_text;

        // OKボタン
        this.closeButton.OnClickUp( () =>
        {
            //ダイアログを閉じる.
            this.selfDialog.CloseDialog();
        } );

        // The unlock sound plays once the pop-up animation has finished, not when the dialog is
        // created.
        this.selfDialog.SetOnPopUpEnd( () =>
        {
            HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_UNLOCK_001 );
        } );

        // ダイアログを閉じる処理を登録.
        this.selfDialog.SetOnPopDownEnd( s_CB_CLOSE );

    }

    #endregion MONO_EVENT

    #region PUBLIC_FUNC

    /* ----------------------------------------------------- */
    /**
     * name    : SetInputParam
     * date    : 2016/08/30
     * brief   : 必要となるパラメータを入力
     * @return none
     */
    /* ----------------------------------------------------- */
    public static void SetInputParam( int sSongId, Action cbClose = null )
    {
        // Both values are overwritten together; omitting cbClose clears any earlier callback.
        s_SONGID = sSongId;
        s_CB_CLOSE = cbClose;
    }

    /* ----------------------------------------------------- */
    /**
     * name    : cbLoading
     * date    : 2016/08/30
     * brief   : ローディングで動かす処理
     * @return none
     */
    /* ----------------------------------------------------- */
    #endregion PUBLIC_FUNC

    #region CALLBACK

    public void cbLoading()
    {
        // Looks up the master data by the static song id, so SetInputParam must be called before
        // the dialog is created.
        this.mbrMasterSong = HpMasterManager.GetMasterData<HpMasterSong>()[s_SONGID];
        // A new cache is created for each dialog and unloaded in OnDestroy.
        this.mbrSpriteCache = new HpSpriteCache( this.mbrMasterSong.jacketImagePath, true );
        this.mbrSpriteCache.GetAsync( ( pSprite )=>
        {
            // ダイアログオブジェクトが破棄されていなければジャケットを保持.
            if (this.gameObject != null)
            {
                // The sprite is kept only if the dialog still exists.
                this.mbrSongSprite = pSprite;
            }
            
            // ローディング終了.
            HpLoadingManager.SetProgress( 1.0f, 1.0f );
            // Ending loading after the sprite arrives means the jacket is already set when Start
            // runs.
            HpLoadingManager.EndLoading();

        } );
    }

    #endregion CALLBACK

    #region PRIVATE_FUNC
    /* ----------------------------------------------------- */
    /**
     * name    : ErrorCheck
     * date    : 2016/08/30
     * brief   : Publicオブジェクトのヌルチェック.
     * @return none
     */
    /* ----------------------------------------------------- */
    void ErrorCheck()
    {
    }

    #endregion PRIVATE_FUNC

}
