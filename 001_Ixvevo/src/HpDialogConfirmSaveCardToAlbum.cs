/*
 * Confirms saving a card to the album. Start binds OK to the card-detail screen's save and Cancel
 * to closing this dialog. It then passes this dialog to HpScreenCardDetail.I.SetCardName, and the
 * name text is set through SetCardNameString.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogConfirmSaveCardToAlbum : MonoBehaviour
{
    //============================================================
    #region publicメンバ
    public HpDialog thisDialog;
    public HpButtonEX btnOK;
    public HpButtonEX btnCancel;
    public HpButtonEX btnDescSaveCardToAlbum;
    public Text cardNameText;
    #endregion
    //============================================================

    // Use this for initialization
    void Start()
    {
        btnOK.OnClickUp( cbSaveCardToAlbum );
        btnCancel.OnClickUp( cbCloseDialog );
        btnDescSaveCardToAlbum.OnClickUp( cbDispDescSaveCardToAlbum );
		// HpScreenCardDetail.I has to exist when this dialog starts.
		HpScreenCardDetail.I.SetCardName( this );
    }

	public void SetCardNameString(string cardNameString)
	{
		cardNameText.text = cardNameString;
	}

    private void cbSaveCardToAlbum()
    {
        // OK does not close this dialog here.
        HpScreenCardDetail.I.SaveCardToAlbum();
    }
    
    private void cbCloseDialog()
    {
        thisDialog.CloseDialog();
    }

    private void cbDispDescSaveCardToAlbum()
    {
    }
    private void cbInitActionScreenIdolList()
    {
        HpDialogShowMessage.message = cardNameText.text + "\nをアルバムに保存しました";
        HpDialogShowMessage.closeMessage = "アイドル一覧画面に戻る";
        HpUIManager.ReqDialog (HpDef.eDIALOGPATHTYPE.RESULT_CARD_SAVED_TO_ALBUM);
    }
}
