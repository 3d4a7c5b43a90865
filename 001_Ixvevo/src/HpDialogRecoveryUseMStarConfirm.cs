/*
 * Shows a confirmation dialog for restoring stamina or LP by spending stones. SetRecoveryType
 * stores the recovery type and an optional callback in static fields before the dialog is created.
 * Start calls UpdateDialogUi, which reads the stone cost from master constants and the current
 * totals, decides whether stones fall short, and lays out the widgets to match; Start then wires
 * the close, OK and SCT buttons. When enough stones are held, OK sends a RECOVERY_AP or
 * RECOVERY_LP request; on success it fills in the completion dialog, updates status points and
 * stone counts, and runs the callback. When stones are short, OK opens the purchase shop instead
 * and records the current screen so the shop can return to it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
//*********************************************************************************
//! ダイアログ：M☆使用確認画面用クラス.
//*********************************************************************************
public class HpDialogRecoveryUseMStarConfirm : MonoBehaviour
{
    //value取得時code
    private const int c_STAMINA_RECOVERY_AMOUNT = 100;    //スタミナで100ポイント
    private const int c_LP_RECOVERY_AMOUNT = 3;   //LPで3ポイント
    //-------------------------------------------------------------------------
    //以下ダイアログの
    [SerializeField] public Text titleText; //タイトル
    [SerializeField] public Text descriptionText;  //説明文
	[SerializeField] public Text supplementaryExplanation;  //補足説明文
    [SerializeField] public Text maxRecoveryExplanationText;  //最大回復量説明文
    [SerializeField] public Text recoveryPointText;  //回復対象(スタミナ　or LP)
    [SerializeField] public Text currentMStarNum;  //現在のミラクルスター
    [SerializeField] public Text changedMStarNum;  //変化後のミラクルスター
    [SerializeField] public Text currentPointNum;  //現在のステータスポイント（スタミナ　or LP)
    [SerializeField] public Text changedPontNum;  //変化後のステータスポイント(スタミナ or LP)
    [SerializeField] public Text okButtonText;  //OKボタンの文章
    [SerializeField] public RectTransform currencyMStarBgRect;  //現在のミラクルスター数値゙のRectTransform
    [SerializeField] public GameObject mStarReducedUiParent;  //ミラクルスター枠(currencyMStarBg)の子オブジェクト
    [SerializeField] public GameObject recoveryPointBg;  //回復対象(スタミナ」ORLP)の枠
    [SerializeField] public GameObject insufficientCaution;  //注意書きの枠
    [SerializeField] public HpDialog thisDialog; //このオブジェクトのHpDialogコンポーネント
    [SerializeField] public HpButtonEX closeButton;  //閉じるボタン
    [SerializeField] public HpButtonEX okButton;  //OKボタン  

    
    /// <summary>
    /// Opens the SCT notice dialog through HpDef.ReqActOnSctDialog.
    /// </summary>
    [SerializeField] public HpButtonEX sctButton;    //!< SCT取引法表記ボタン.
	
	/// <summary>
	/// Set in UpdateDialogUi and read in CbPressOkButton; true when fewer stones are held than the
	/// recovery costs.
	/// </summary>
	public bool mbrInsufficientStone;    //!<所得石が足りないordはないかfalse~足りてる、true~足りてない.
	
    //-------------------------------------------------------------------------
    private static HpDef.eRECOVERY_TYPE s_RecoveryType = HpDef.eRECOVERY_TYPE.STAMINA; //!< 回復方法.
    /// <summary>
    /// Cleared in OnDestroy and when the recovery request is sent.
    /// </summary>
    private static Action s_CbUseMSter = null;    //!< ミラクルスター.

    // 通常時の「所持ミラクルスター」表示枠のサイズ.
    private static readonly Vector2 c_DEFAULT_CURRENCY_MSTAR_BG_SIZE = new Vector2( 640.0f, 62.0f );
    // 石不足時の「所持ミラクルスター」表示枠のサイズ.
    private static readonly Vector2 c_INSUFFICIENT_CURRENCY_MSTAR_BG_SIZE = new Vector2( 375.0f, 62.0f );
    // 通常時の「所持ミラクルスター消費演出枠」の位置.
    private static readonly Vector2 c_DEFAULT_MSTAR_REDUCED_UI_POS = new Vector2( -5.0f, 0.0f );
    // 石不足時の「所持ミラクルスター消費演出枠」の位置.
    private static readonly Vector2 c_INSUFFICIENT_MSTAR_REDUCED_UI_POS = new Vector2( 98.0f, 0.0f );

    /// ------------------------------------------------
    /// @brief 破棄時処理.
    /// 
    /// 使用後のコールバックを破棄する
    /// @date
    /// 2016/12/08:new 作成
    /// ------------------------------------------------
    void OnDestroy()
    {
        s_CbUseMSter = null;
    }
    
    /// ------------------------------------------------
    /// @brief 初期化処理.
    /// @date
    /// 2016/02/01:new作成
    /// ------------------------------------------------
    private void Start()
    {
        // ErrorCheckPublicObject has an empty body.
        ErrorCheckPublicObject();

        // Must run before the OK button can be pressed, because it sets mbrInsufficientStone,
        // which decides between recovery and the shop.
        UpdateDialogUi();
        
        // 閉じるボタン押下時.
        closeButton.OnClickUp( thisDialog.CloseDialog );
        // OKボタン押下時.
		okButton.OnClickUp( CbPressOkButton );

        // The button is disabled while the SCT dialog is open and re-enabled from its completion
        // callback, so repeated presses cannot open it more than once.
        sctButton.OnClickUp( () =>
        {
            this.sctButton.enabled = false;
            HpDef.ReqActOnSctDialog( () =>
            {
                this.sctButton.enabled = true;
            });
        });
    }
    
    /// ------------------------------------------------
    /// @brief （誘導バナーの高さを調整）それと、ミラクルスター、回復対象のポイントを表示するのと" ※ミラクルスター"を表示するのを切り替え→HpDialogRecoveryUseMStarConfirm
    /// @date
    /// 2016/02/09:new作成
    /// ------------------------------------------------
    void SetMSterAndRecoveryPointUi(bool bInsufficientStone)
    {
		// The recovery-point frame and the stone-use display are shown only when enough stones are
		// held; the caution frame is shown only when they fall short.
		recoveryPointBg.SetActive(!bInsufficientStone);//回復対象(スタミナ　or LP)の枠

        insufficientCaution.SetActive(bInsufficientStone);

        mStarReducedUiParent.SetActive(!bInsufficientStone);

        // When stones are short, the stone frame is narrowed and the count is moved and recolored;
        // otherwise the default size, position and color are restored, so calling this again with
        // either value gives a consistent layout.
        if (bInsufficientStone)
        {
            // currencyMStarBg.
            currencyMStarBgRect.sizeDelta = c_INSUFFICIENT_CURRENCY_MSTAR_BG_SIZE;

            // currentMStarNum.
            currentMStarNum.transform.localPosition = c_INSUFFICIENT_MSTAR_REDUCED_UI_POS;
            currentMStarNum.color = HpDef.CreateColorFromHtmlString("#eb3d58");
        }
        else
        {
            // currencyMStarBg.
            currencyMStarBgRect.sizeDelta = c_DEFAULT_CURRENCY_MSTAR_BG_SIZE;

            // currentMStarNum.
            currentMStarNum.transform.localPosition = c_DEFAULT_MSTAR_REDUCED_UI_POS;
            currentMStarNum.color = HpDef.CreateColorFromHtmlString("#333333");
        }
		
    }
    
    /// ------------------------------------------------
    /// @brief ダイアログ表示(情報の更新)
    /// @date
    /// 2016/12/08:new作成
    /// ------------------------------------------------
    private void UpdateDialogUi()
    {
		// GetTotalStone gives the stone total that is compared against the cost below.
		var userData = HpUserData.GetUserDataCommon();
		// 所持石
		int sMStarHave = userData.GetTotalStone();	

		int sExchangeNum = 0;
		string sRecoveryTypeName = string.Empty;
        int sCurrentPoint = 0;
        
        // sRecoveryPointMax is the amount one recovery adds; sTotalRecoveryPointMax is twice that
        // and is used only in the max-recovery explanation text.
        int sRecoveryPointMax = 0;   // スタミナ・LPの回復量.
        int sTotalRecoveryPointMax = 0;   // スタミナ・LPの最大回復量.
        
		switch( s_RecoveryType )
		{
			case HpDef.eRECOVERY_TYPE.STAMINA:
                sRecoveryTypeName = HpLocalizeManager.GetMessage("common/stamina").message;   //スタミナ
                // Stamina recovery adds apMax: with apMax 120, one recovery adds 120 and the
                // explanation shows 240.
                sTotalRecoveryPointMax = (userData.apMax + userData.apMax);
                sRecoveryPointMax = userData.apMax;
                // The stone cost comes from a master constant, not from the client.
                sExchangeNum = HpMasterManager.GetMasterDataConst()["ap_recovering_stone_quantity"].GetValueToInt();  //スタミナ回復に必要な石
                sCurrentPoint = userData.ap;
				break;
			case HpDef.eRECOVERY_TYPE.LP:
                sRecoveryTypeName = HpLocalizeManager.GetMessage("common/lp").message;   //LP
                // LP recovery adds a fixed 3, and the explanation shows 6.
                sTotalRecoveryPointMax = 3 + 3;
                sRecoveryPointMax = 3;
                sExchangeNum = HpMasterManager.GetMasterDataConst()["lp_recovering_stone_quantity"].GetValueToInt();   //ライブポイント回復に必要な石
                sCurrentPoint = userData.lp;
                break;
            // Any other type leaves the cost, the amounts and the name at zero or empty.
            default:
				break;
		}
        
		//タイトル
		string sStringFormatTitle = HpLocalizeManager.GetMessage("common/confirm_recovery").message;
        titleText.text = string.Format( sStringFormatTitle, sRecoveryTypeName );
        //説明文
		string sStringFormatDest = HpLocalizeManager.GetMessage("common/confirm_recovery_use_mstar").message;
		descriptionText.text = string.Format( sStringFormatDest, sExchangeNum, sRecoveryTypeName, sRecoveryPointMax );
		//補足説明文
		string _sStringFormatSupplementary = HpLocalizeManager.GetMessage("common/comform_recovery_supplementary_explanation").message;
		supplementaryExplanation.text = string.Format( _sStringFormatSupplementary, sRecoveryTypeName, sRecoveryPointMax );
		//最大回復量説明文
		string _sStringFormatMax = HpLocalizeManager.GetMessage("common/max_recovery_explanation").message;
        maxRecoveryExplanationText.text = string.Format( _sStringFormatMax, sRecoveryTypeName, sTotalRecoveryPointMax );
		
		// (ミラクルスターが不足している見込みなら真)
		mbrInsufficientStone = sMStarHave < sExchangeNum;
		//（誘導バナーの高さを調整）それと、ミラクルスター、回復対象のポイントを表示するのと" ※ミラクルスター"を表示するのを切り替え
		SetMSterAndRecoveryPointUi(mbrInsufficientStone);
		
		//回復対象(スタミナ　or LP)の文字を入力
		recoveryPointText.text = sRecoveryTypeName;
		//現在のミラクルスター
		currentMStarNum.text = sMStarHave.ToString();
		//変化後のミラクルスター
		changedMStarNum.text = (sMStarHave - sExchangeNum).ToString();
		//現在のステータスポイント（スタミナ　or LP)
		currentPointNum.text = sCurrentPoint.ToString();
		//変化後のステータスポイント(スタミナ or LP)
		changedPontNum.text = (sCurrentPoint + sRecoveryPointMax).ToString();
		//OKボタンの文章を変更
		if (mbrInsufficientStone)
        {
            // ミラクルスター不足.
            okButtonText.text = HpLocalizeManager.GetMessage("confirmusenstar/buy_mstar_button").message;
		}
        else
        {
            // ミラクルスター足りている.
            okButtonText.text = HpLocalizeManager.GetMessage("common/ok_button").message;
		}
		
    }
    
    /// ------------------------------------------------
    /// @brief 通信処理.
    /// @date
    /// 2016/02/01:new作成
    /// ------------------------------------------------
    private void RequestRecovery()
    {
        var reqRecovery = new HpRequestGeneric();
        reqRecovery.user_id = HpDef.GetUserID();

        // Starts as the stamina API, and only the LP type switches it, so any type other than LP
        // sends RECOVERY_AP.
        HpAPIDef.eAPITYPE sApiType = HpAPIDef.eAPITYPE.RECOVERY_AP;

        switch( s_RecoveryType )
        {
            // LP
            case HpDef.eRECOVERY_TYPE.LP:
                sApiType = HpAPIDef.eAPITYPE.RECOVERY_LP;
                break;
        }

        // コールバック関数の内容を一時変数に格納
        var tempAction = s_CbUseMSter;
        // 使われる前にコールバック関数を削除
        s_CbUseMSter = null;
        // サーバーにリクエスト送信
        HpAPIManager.ReqAPI<HpResponseRecovery>(
            sApiType,

            // 成功時
            (getRecoveryResponse) =>
            {
                HpUserDataCommon userData = HpUserData.GetUserDataCommon();
                HpResponseRecoveryUserData sRecoveryUserData = getRecoveryResponse.user;

                // 回復リザルトデータセット.
                switch( sApiType )
                {
                    // スタミナ回復.
                    case HpAPIDef.eAPITYPE.RECOVERY_AP:
                        // The old value is read from user data before SetStatusPoints below
                        // overwrites it, and the new value comes from the response; doing these in
                        // the other order would make both the same.
                        HpDialogStaminaLpRecoveryComplete.SetParams( s_RecoveryType, userData.ap, sRecoveryUserData.ap );
                        break;
                    // LP回復.
                    case HpAPIDef.eAPITYPE.RECOVERY_LP:
                        HpDialogStaminaLpRecoveryComplete.SetParams( s_RecoveryType, userData.lp, sRecoveryUserData.lp );
                        break;
                }

                //ステータスポイント更新
                userData.SetStatusPoints(sRecoveryUserData);
                // The server's free and paid stone counts replace the local ones, so GetTotalStone
                // reflects what this recovery spent.
                userData.freeStone = sRecoveryUserData.stoneFree;
                userData.paidStone = sRecoveryUserData.stonePaid;
                // Requested after SetParams so the completion dialog starts with the recovery
                // values already set.
                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY_COMPLETE );
                //ローディング削除
                HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );

                if( tempAction != null )
                {
                    tempAction();
                }
            },
            reqRecovery );

        // 全てのダイアログを閉じる
        HpUIManager.I.CloseAllDialogs();
    }
    
    /// ------------------------------------------------
    /// @brief どれを変化させるか（スタミナ　or LP）.
    /// @date
    /// 2016/02/e09:new作成
    /// ------------------------------------------------
    public static void SetRecoveryType( HpDef.eRECOVERY_TYPE eType, Action cbUseMSter = null )
    {
        // Both are overwritten together; omitting cbUseMSter clears any earlier callback.
        s_RecoveryType = eType;
        s_CbUseMSter = cbUseMSter;
    }
    
    
    /// ------------------------------------------------
    /// @brief ヌルチェック.
    /// @date
    /// 2016/02/09:new作成
    /// ------------------------------------------------
    private void ErrorCheckPublicObject()
    {

    }
    

    
    /// ------------------------------------------------
    /// @brief OKボタンの動作→HpDialogRecoveryUseMStarConfirm
    /// @date
    /// 2016/02/09:new作成
    /// ------------------------------------------------
    private void CbPressOkButton()
    {
        // Uses the flag computed in UpdateDialogUi; stone counts are not read again at press time.
        if (!mbrInsufficientStone)//石足りてたら
        {
            // ローディングを表示.
            HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			
			//回復処理を行う
            RequestRecovery();
        }
        else//石足りてないなら、無課金石お買い物画面へ
        {
			//18/09/14 修正
			var _mScreenName = "Screen/" + HpUIManager.GetCurrentScreen().name;
			// Rebuilds the current screen's path from its name and maps it to a screen type, which
			// the shop keeps as its return destination.
			var _eScreenType = HpDef.GetScreenPassType(_mScreenName);
			HpScreenPurchaseShop.SetBackScreen(_eScreenType);
			
			// Opens the purchase shop screen with the short screen-loading type.
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.PURCHASE_SHOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		}
    }
}
