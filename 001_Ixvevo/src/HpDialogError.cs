/*
 * An error dialog that shows a title and message handed in through the static inputParam. On
 * confirm, it closes itself and requests a move to inputParam.nextScreen. Callers fill inputParam
 * with SetInputParameter before the dialog starts, since Start reads it once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holder for what the dialog displays; the strings default to empty and nextScreen defaults to the
/// enum's default value.
/// </summary>
public class HpDialogErrorParameter
{
    public HpDef.eSCREENPATHTYPE nextScreen;
    public string title = string.Empty;
    public string message = string.Empty;
}

public class HpDialogError : MonoBehaviour
{
    // [SerializeField] Prefab内で埋め込まれるオブジェクト
    public HpDialog selfDialog;

    public HpButtonEX btnCONFIRM;

    public Text V_TITLE;
    public Text V_MESSAGE;



    // Trickが外部（HpUIManagerなど）から値を渡すことを中々許してくれないので
    // 代替品として「入力用のパラメータ」をpublicに用意しておいて、
    // 上位ヤツにそのデータを入れてもらうように変更しました。
    public static HpDialogErrorParameter inputParam = new HpDialogErrorParameter();



    /// <summary>
    /// Resetting on destroy means a later error dialog opened without SetInputParameter shows empty
    /// text instead of the previous error's.
    /// </summary>
    public void OnDestroy()
    {
        //! 静的な変数は使いまわされるので、OnDestroyで戻します。
        inputParam = new HpDialogErrorParameter();
    }

    // Use this for initialization
    public void Start()
    {
        // 確認のボタンイベント
        // 押されたら再度更新処理を行う
        this.btnCONFIRM.OnClickUp(() =>
        {
            // Closes first, then requests the next screen with the short loading type.
            selfDialog.CloseDialog();
            HpUIManager.ReqScreen(inputParam.nextScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            return;
        });


        // タイトル
        this.V_TITLE.text = inputParam.title;

        // メッセージ
        this.V_MESSAGE.text = inputParam.message;
    }

    // Update is called once per frame
    public void Update()
    {
    }


    /******************************************************************************
	 * public
	 ******************************************************************************/
    //! 外部から引数を設定する処理
    public static void SetInputParameter(HpDef.eSCREENPATHTYPE eNextScreen, string pTitle, string pMessage)
    {
        //! 内部で保持しているパラメーターを一旦新規に作り直している

        inputParam = new HpDialogErrorParameter();
        inputParam.nextScreen = eNextScreen;
        inputParam.title = pTitle;
        inputParam.message = pMessage;
    }
}
