/*
 * Shows a dialog announcing that a card's live costume has been released. SetInputParameter stores
 * the card in a static field before the dialog is created. Awake registers CbLoadIdolThumbnail,
 * which fetches the costume thumbnail sprite and then ends loading. Start wires the close button,
 * writes the card name, and adds a small face icon for the card.
 */
#region USING
using UnityEngine;
using UnityEngine.UI;

#endregion USING

/* ----------------------------------------------------- */
/**
 * class     : HpDialogReleaseLiveCostume
 * date      : 2016/11/01
 * brief     : ライブ衣装解放ダイアログポップ
 */
/* ----------------------------------------------------- */
public class HpDialogReleaseLiveCostume : MonoBehaviour
{
    #region PUBLIC_VALUE
    public HpDialog thisDialog;
    public Text V_CARD_NAME = null;
    public HpButtonEX closeButton;
    public Transform faceIconParent;    // フェイスアイコン親.
    #endregion PUBLIC_VALUE
    #region PRIVATE_VALUE
    /// <summary>
    /// OnDestroy is not defined here, so this value stays set after the dialog closes until
    /// SetInputParameter replaces it.
    /// </summary>
    static HpUserCard s_USER_CARD = null;   //!< ユーザーカードデータ
    #endregion PRIVATE_VALUE
    #region DEFINE_VALUE
    /// <summary>
    /// Scale applied to the XS face icon, shrinking it to 60 percent.
    /// </summary>
    const float c_ICON_SIZE = 0.6f;     //!< アイコンのサイズ
    #endregion DEFINE_VALUE
    #region MONO_EVENT
    /* ----------------------------------------------------- */
    /**
     * name    : Awake
     * date    : 2016/08/xx
     * brief   : 初期化処理(Awake).
     * @return none
     */
    /* ----------------------------------------------------- */
    void Awake()
    {
        // サムネイル読み込みのためローディング生成
        HpLoadingManager.SetLoadingProcessOnAwake( CbLoadIdolThumbnail );
    }
    /* ----------------------------------------------------- */
    /**
     * name    : Start
     * date    : 2016/08/xx
     * brief   : 初期化処理.
     * @return none
     */
    /* ----------------------------------------------------- */
    void Start()
    {
        //エラーチェック.
        ErrorCheck();

        // 閉じるボタン押下時.
        closeButton.OnClickUp(thisDialog.CloseDialog );

        // Start reads s_USER_CARD without checking it, so SetInputParameter must be called before
        // the dialog is shown.
        var card = s_USER_CARD.GetMasterCard();

        // isChanged selects which name variant is split and formatted.
        string[] names = card.GetSplitNames(s_USER_CARD.isChanged);
        // When the first split part is non-empty the multi-part formatted name is used; otherwise
        // the one-line form is used.
        if (!string.IsNullOrEmpty(names[0])) V_CARD_NAME.text = card.GetFormattedName(s_USER_CARD.isChanged);
        else V_CARD_NAME.text = card.GetFormattedOneLinedName(s_USER_CARD.isChanged);

        // The rarity icon is hidden, and the scale is set after the card data is applied.
        HpFaceIcon faceObj = HpFaceIcon.LoadFaceIconXS(faceIconParent);
        faceObj.SetCardData(s_USER_CARD);
        faceObj.SetRarityIconActive(false);
        faceObj.SetScale(c_ICON_SIZE);

    }
    #endregion MONO_EVENT
    #region PUBLIC_FUNC
    /* ----------------------------------------------------- */
    /**
     * name    : SetInputParameter
     * date    : 2016/10/31
     * brief   : 引数の受け取り.
     * @return none
     */
    /* ----------------------------------------------------- */
    public static void SetInputParameter(HpUserCard pUserCard )
    {
        s_USER_CARD = pUserCard;
    }

    #endregion PUBLIC_FUNC
    #region PRIVATE_FUNC
    /* ----------------------------------------------------- */
    /**
     * name    : ErrorCheck
     * date    : 2016/10/25
     * brief   : NULLチェック.
     * @return none
     */
    /* ----------------------------------------------------- */
    void ErrorCheck()
    {
    }

    /* ----------------------------------------------------- */
    /**
     * name    : CbLoadIdolThumbnail
     * date    : 2016/10/31
     * brief   : アイドルサムネイルロード終了時コールバック.
     * @return none
     */
    /* ----------------------------------------------------- */
    private void CbLoadIdolThumbnail()
    {
        // The costume comes from the card's current state, not from a costume id passed in.
        HpMasterCardCostume mMasterCardCostume = HpDef.GetCardCostumeFromUserCard( s_USER_CARD );
        // The sprite returned here is not used; the callback only finishes the loading process
        // once the thumbnail is ready.
        mMasterCardCostume.GetSpriteThumbnail( ( pSprite ) =>
        {
            HpLoadingManager.SetProgress( 1.0f, 1.0f );
            HpLoadingManager.EndLoading();
        });
    }

    #endregion PRIVATE_FUNC
}
