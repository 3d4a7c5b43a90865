/*
 * Full-screen card illustration dialog. A caller stores the costume, card, character and a
 * generic-background flag with one of the SetFullScreenImage overloads before the dialog opens.
 * Awake registers OnLoading, which loads the full-screen sprite. cbOnSpriteLoaded shows that
 * sprite and, for low rarity cards, also loads the my-page background before ending the loading.
 * Start wires both buttons to close the dialog, moves the image when the generic background is
 * used, and shows a rarity sign for rarity 2 and above. OnDestroy resets all the statics.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogFullScreenImage : MonoBehaviour {

    #region Constant

    // ・既存のフルスクリーンBG画像のレア度
    // 　　盤面B（置き換え対象） ：N
    // 　　盤面 ：R
    // 　　盤面G ：SR
    // 　　盤面GS ：SSR
    // 　　盤面アニメ ：UR
    // ・
    // 現状のN（盤面B）だけ置き換えし、コバルトブルーの背景表示にする。
    // 申請元の要望は、アイドルが通常でも特訓後でもなぜか盤面Bが表示されているので、
    // N以外の置き換えをお願い致します、という実装依頼です
    // よって対象条件をNのみにしています

    /// <summary>
    /// BG取得対象のレアリティ
    /// </summary>
    public const int c_GENERIC_GB_RARITY = 1;

    #endregion Constant

    #region Inspector
    // pfb参照
    public Image fullScreenImage;
    /// <summary>
    /// Enabled only when s_mbrUseGenericBG is set; otherwise it stays hidden behind the card image.
    /// </summary>
    public Image bgImage;

    public HpButtonEX fullScreenButton;
    public HpButtonEX bgButton;

    public HpDialog thisDialog;
    /// <summary>
    /// レアリティ印を表示するImage
    /// </summary>
    public Image signImage;
    #endregion Inspector

    #region Static Variable
    /// <summary>
    /// 表示するスプライトの元情報
    /// </summary>
    static HpMasterCardCostume s_mbrDisplayCostume = null;
    /// <summary>
    /// 表示するアイドルのマスター情報
    /// </summary>
    static HpMasterCard s_mbrMasterCard;

    /// <summary>
    /// アイドルのマスター情報
    /// </summary>
    static HpMasterCharacter s_mbrMasterCharater;
    /// <summary>
    /// 背景画像の置き換えフラグ
    /// </summary>
    static bool s_mbrUseGenericBG;
    #endregion Static Variable

    private void Awake()
    {        
        // Registered during Awake so the sprite loading runs within the loading step that opens
        // this dialog.
        HpLoadingManager.SetLoadingProcessOnAwake(this.OnLoading);
    }

    // Use this for initialization
    void Start () {
        fullScreenButton.OnClickUp( () => {
            this.thisDialog.CloseDialog();
        });

        bgButton.OnClickUp(() => {
            this.thisDialog.CloseDialog();
        });

        // GENERIC_BGの場合は、位置調整を行う	
        if (HpDialogFullScreenImage.s_mbrUseGenericBG) {
            // Sets y to half the difference between the image height and this dialog's height,
            // using the image's current sizeDelta. Example: a dialog 1334 high and an image 1600
            // high give y = 133; with centered pivots, the image's bottom edge (133 - 800 = -667)
            // then meets the dialog's bottom edge.
            Vector2 vec = GetComponent<RectTransform>().sizeDelta;
            Vector2 posiVec = new Vector2();
            posiVec.y = (fullScreenImage.rectTransform.sizeDelta.y - vec.y) / 2.0f;
            fullScreenImage.rectTransform.localPosition = posiVec;
        }

        // The sign stays transparent until its sprite arrives, so no blank image shows in the
        // meantime.
        signImage.color = Color.clear;
        // 一定レアリティ以上はレアリティ印を表示する
        if (HpDialogFullScreenImage.s_mbrMasterCharater != null
            && HpDialogFullScreenImage.s_mbrMasterCard.rarity >= 2)
        {
            HpDialogFullScreenImage.s_mbrMasterCharater.GetSpriteSignBasic(
                (pSprite) => {
                    // スプライトの割り当て
                    if (signImage != null)
                    {
                        signImage.sprite = pSprite;
                        signImage.SetNativeSize();
                        signImage.color = Color.white;
                    }
                });
        }
    }

    private void OnDestroy()
    {
        // スタティック変数の情報を解放しておく
        HpDialogFullScreenImage.s_mbrDisplayCostume = null;
        // Without this reset, the next dialog would start with a stale card and flag.
        HpDialogFullScreenImage.s_mbrMasterCard = null;
        HpDialogFullScreenImage.s_mbrMasterCharater = null;
        HpDialogFullScreenImage.s_mbrUseGenericBG = false;
    }
    
    #region SetterGetter
    /// <summary>
    /// フルスクリーン画像をセットする
    /// </summary>
    /// <param name="masterCard"></param>
    /// <param name="isChanged">trueのとき図鑑画像,falseのとき待受画像</param>
    public static void SetFullScreenImage(HpMasterCard masterCard, bool isChanged)
    {
        // 引数から必要な情報を収集
        HpDialogFullScreenImage.s_mbrDisplayCostume = HpDef.GetCardCostumeFromMasterCard(masterCard, isChanged ? HpDef.eCHANGE_STATE.CHANGE : HpDef.eCHANGE_STATE.NOT_CHANGE);
        HpDialogFullScreenImage.s_mbrMasterCard                     = masterCard;
        HpDialogFullScreenImage.s_mbrMasterCharater                 = masterCard.GetMasterCharacter();
        // Rarity 1 or lower uses the generic background (for example 1 gives true and 2 gives
        // false); rarity 2 and above instead get the sign in Start.
        HpDialogFullScreenImage.s_mbrUseGenericBG                   = masterCard.rarity <= c_GENERIC_GB_RARITY;
    }

    /// <summary>
    /// フルスクリーン画像をセットする
    /// </summary>
    /// <param name="userCard"></param>
    public static void SetFullScreenImage(HpUserCard userCard, HpMasterCharacter pMasterCharater)
    {
        // 引数から必要な情報を収集
        HpDialogFullScreenImage.s_mbrDisplayCostume             = HpMasterManager.GetMasterDataCardCostume()[userCard.currentCostume.cardCostumeId];
        // Same flag rule as the other overload. Here the costume comes from the user card's
        // current costume id, and the character is passed in by the caller.
        HpDialogFullScreenImage.s_mbrUseGenericBG               = (userCard.GetMasterCard().rarity <= c_GENERIC_GB_RARITY);
        HpDialogFullScreenImage.s_mbrMasterCharater             = pMasterCharater;
        HpDialogFullScreenImage.s_mbrMasterCard                 = userCard.GetMasterCard();
    }
    #endregion SetterGetter

    #region CallbackMethod
    /// <summary>
    /// ロード開始時処理
    /// </summary>
    private void OnLoading()
    {        
        // Needs s_mbrDisplayCostume set by SetFullScreenImage; cbOnSpriteLoaded nulls it once the
        // sprite is shown.
        HpDialogFullScreenImage.s_mbrDisplayCostume.GetSpriteFullScreen(this.cbOnSpriteLoaded);
    }

    /// <summary>
    /// フルスクリーン画像読込が終わったら表示する
    /// </summary>
    /// <param name="sprite"></param>
    private void cbOnSpriteLoaded(Sprite sprite)
    {
        if (fullScreenImage != null
             && bgImage != null) {
            fullScreenImage.sprite = sprite;
            fullScreenImage.SetNativeSize();

            // 背景表示部分の最終処理
            this.bgImage.enabled = HpDialogFullScreenImage.s_mbrUseGenericBG;

            // 役目を終えたので、ここで開放しておく
            HpDialogFullScreenImage.s_mbrDisplayCostume = null;

            // With the generic background, EndLoading waits for the background sprite's callback.
            // The return keeps EndLoading from being called twice.
            if (this.bgImage.enabled)
            {
                // 置き換えが必要な場合は、ここで備え付けのを読み込む
                HpDef.GetMypageSprite((Sprite bgSprite) =>
                {
                    if (this.bgImage != null)
                    {
                        this.bgImage.sprite = bgSprite;

                        this.bgImage.SetNativeSize();
                    }

                    // 読み込み終了
                    HpLoadingManager.EndLoading();
                });

                // 以降の処理には行かせない
                return;
            }
            
            // 読み込み終了
            HpLoadingManager.EndLoading();
        }
    }
    #endregion CallbackMethod
}
