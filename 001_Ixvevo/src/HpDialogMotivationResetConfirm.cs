using UnityEngine;

/// <summary>
/// やる気が全回復しているキャラを指定していた場合に
/// 表示されるダイアログ
/// </summary>
public class HpDialogMotivationResetConfirm : MonoBehaviour
{

    /// <summary>
    /// ダイアログ
    /// </summary>
    public HpDialog selfDialog;

    /// <summary>
    /// OKボタン
    /// </summary>
    public HpButtonEX okBtn;

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public HpButtonEX cancelBtn;

    /// <summary>
    /// Continuation set by the caller. OK runs it before closing, and Cancel only closes. It is
    /// never cleared, so it stays in place until the next set.
    /// </summary>
    private static System.Action s_cbDeckEdit = null;
        
    /// <summary>
    /// 初期化。
    /// </summary>
    private void Start()
    {
        ErrorCheck();

        okBtn.OnClickUp( () =>
        {
            if( s_cbDeckEdit != null )
            {
                s_cbDeckEdit();
            }
            selfDialog.CloseDialog();
        }); 

        cancelBtn.OnClickUp( () =>
        {
            selfDialog.CloseDialog();
        });

    }
        
    /// <summary>
    /// 更新。
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// 渡す情報。
    /// </summary>
    /// <param name="pDeckEdit">継続して編集する場合の処理</param>
    public static void SetInputParameter( System.Action pDeckEdit )
    {
        s_cbDeckEdit = pDeckEdit;
    }

    /// <summary>
    /// エラーチェック。
    /// </summary>
    private void ErrorCheck()
    {
    }
    
}
