/*
 * Turns "dialog:<path>?<key>=<value>" into a dialog banner link. The path text is mapped to a
 * dialog enum, which is redirected to a message window when transfer settings already exist. It is
 * paired with a callback built from the unredirected path and the optional key=value part.
 * MakeTransition runs that callback, then opens the stored dialog.
 */
using System;


/// <summary>
/// ダイアログ遷移先を生成するクリエータークラス
/// </summary>
public class HpDialogBannerLinkCreater : HpBannerLinkCreaterBase
{
    /// <summary>
    /// ダイアログパス情報から遷移先を作成
    /// </summary>
    /// <returns>HpBannerLinkBaseクラスを継承した派生クラスのインスタンス</returns>
    public override HpBannerLinkBase Create(string pLinkTo)
    {
        HpBannerLinkBase screen = new HpDialogBannerLink();

        // Example: "dialog:abc?id=5" splits into "abc" and "id=5"; a string without ':' throws
        // here.
        string[] sSplitPath = pLinkTo.Split(c_SPLIT_CHAR);
        string[] sDialogIdSplitPath = sSplitPath[1].Split(c_ID_ASSIGNMENT_DELIMITER);
        // When transfer settings are already stored, dialogPath becomes the message window. The
        // callback built below then fills that window and adds an OK button that reopens the
        // transfer dialog.
        HpDef.eDIALOGPATHTYPE eDialog = GetBannerLinkOpenDialogPath(sDialogIdSplitPath[0]);
        screen.dialogPath = eDialog;
        screen.callbackType = HpBannerLinkBase.eCALLBACK_TYPE.REQ_DIALOG;
        screen.isValid = true;

        if (sDialogIdSplitPath.Length > 1)
        {// "ダイアログ指定文字列 : 遷移先のパス指定識別子 “？” id指定識別子 “=“ id” で分割した二つめの文字列が存在する場合
            screen.transitionCallback = CreateBannerLinkOpenDialogCallback(sDialogIdSplitPath[0], sDialogIdSplitPath[1]);
        }
        else
        {
            screen.transitionCallback = CreateBannerLinkOpenDialogCallback(sDialogIdSplitPath[0], string.Empty);
        }

        return screen;
    }

    /// <summary>
    /// 引き継ぎパスの特別処理
    /// 一定条件下で別のパスにリダイレクトする
    /// </summary>
    /// <param name="pPath">バナーから遷移するパス</param>
    /// <returns>リダイレクト後のパス</returns>
    private HpDef.eDIALOGPATHTYPE GetBannerLinkOpenDialogPath(string pPath)
    {
        HpDef.eDIALOGPATHTYPE path = HpDef.GetDialogPassType(pPath);

        // アナザーショットを利用した引き継ぎ設定画面への遷移
        if (path == HpDef.eDIALOGPATHTYPE.TRANSFER_SETTING)
        {
            // 引き継ぎ設定済みかフラグを取得
            bool isAlreadyExists = HpLocalDataManager.Get<bool>("isSettingAlreadyExists", false, "Transfer");
            if (isAlreadyExists)
            {// 引き継ぎ設定済みの場合
                path = HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM;     // 警告ダイアログを開く
            }
            else
            {// 引き継ぎ未設定の場合
                path = HpDef.eDIALOGPATHTYPE.TRANSFER_SETTING;      // 元のパスでダイアログを開く
            }
        }

        return path;
    }

    /// <summary>
    /// Callbackを生成する処理
    /// </summary>
    /// <returns>画面遷移Callback</returns>
    private System.Action CreateBannerLinkOpenDialogCallback(string pDialogPath, string pIdPath = "")
    {
        HpDef.eDIALOGPATHTYPE eDialog = HpDef.GetDialogPassType(pDialogPath);

        // Returns null for dialogs that need no setup, so MakeTransition only opens the dialog.
        switch (eDialog)
        {
            case HpDef.eDIALOGPATHTYPE.PRESENT_BOX:
                // Ignores any id part and only turns on the present-list API before the box opens.
                return delegate ()
                {
                    HpDialogPresentBox.SetUsePresentListApi(true);
                };
            case HpDef.eDIALOGPATHTYPE.TRANSFER_SETTING:
                {
                    // 引き継ぎ設定済みかフラグを取得
                    bool isAlreadyExists = HpLocalDataManager.Get<bool>("isSettingAlreadyExists", false, "Transfer");
                    // When transfer settings are not yet stored, break leads to the null return
                    // and the dialog opens without setup.
                    if (isAlreadyExists)
                    {// 引き継ぎ設定済みの場合
                        return delegate ()
                        {
                            HpDialogMessageWindow.SetCodes("transfer/confirm_title", "transfer/confirm_description");
                            HpDialogCommonWindowBase.AddButton(true, "common/ok_button", delegate ()
                            {
                                HpDialogCommonWindowBase.Close();
                                HpUIManager.ReqDialog(
                                    HpDef.eDIALOGPATHTYPE.TRANSFER_SETTING
                                );
                            });
                        };
                    }
                    else
                    {
                        break;
                    }
                }
            case HpDef.eDIALOGPATHTYPE.ANNOUNCEMENTS:
                {
                    // Without an id part, no callback is made. Otherwise the value after '=' is
                    // read only when the callback runs, so a part lacking '=' throws at transition
                    // time, not at creation.
                    if (pIdPath == string.Empty)
                    {
                        return null;
                    }
                    string[] pIdSplitPath = pIdPath.Split(c_ID_EXTRACTION_DELIMITER);

                    // ID変数指定文字省略時、別途ID初期化
                    return delegate () {
                        HpDialogAnnouncements.SetInputParameter(pIdSplitPath[1]);
                    };
                }
            case HpDef.eDIALOGPATHTYPE.COMMENT_MEMORIAL:
                {
                    // Uses the same id handling as the announcements case.
                    if (pIdPath == string.Empty)
                    {
                        return null;
                    }
                    string[] pIdSplitPath = pIdPath.Split(c_ID_EXTRACTION_DELIMITER);

                    // ID変数指定文字省略時、別途ID初期化
                    return delegate () {
                        HpDialogCommentMemorial.SetInputParameter(pIdSplitPath[1]);
                    };
                }
        }

        // Any other dialog type gets no callback.
        return null;
    }
}
