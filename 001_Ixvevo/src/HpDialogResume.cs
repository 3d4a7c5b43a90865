/*
 * Shows a character's resume image. A caller sets the character through SetInputParam before
 * opening. Awake registers CbLoading, which requests the resume sprite and ends loading inside the
 * sprite callback. Start wires the close button and, during a tutorial, activates the top dialog's
 * buttons.
 */
using UnityEngine;

public class HpDialogResume : MonoBehaviour
{
	//
	// * 外部設定パラメータ
	//
	private static HpMasterCharacter s_MASTER_CHARACTER = null;
	
	//
	// * メンバ変数 (Inspector更新)
	//
    public HpDialog thisDialog;
    public HpButtonEX closeDialog;
    public UnityEngine.UI.Image resumeImage;
    
	//
	// * 関数
	//
    void Awake () {
        HpLoadingManager.SetLoadingProcessOnAwake( CbLoading, true );
    }
    
    void Start () {
        closeDialog.OnClickUp( thisDialog.CloseDialog );
		// Explicitly enables the close button after wiring it.
		closeDialog.enabled = true;
		if( HpTutorialManager.IsInTutorial() ) {
			HpTutorialManager.ActivateTopDialogButtons();
		}
    }
    
	//
	// 外部設定用の関数
	//
	public static void SetInputParam( HpMasterCharacter pMasterCharacter )
    {
		s_MASTER_CHARACTER = pMasterCharacter;
    }
    
	//
	// * private
	//
	void CbLoading ()
	{
        // The image is sized to the sprite's native size and shown only once the sprite arrives.
        s_MASTER_CHARACTER.GetSpriteResume ( ( Sprite pSprite ) => {
            if( resumeImage != null ) {
                resumeImage.sprite = pSprite;
                resumeImage.SetNativeSize();
                resumeImage.enabled = true;
            }
            // Progress is reported as complete and loading is ended even when resumeImage is null.
            HpLoadingManager.SetProgress( 1, 1 );
            HpLoadingManager.EndLoading();
        } );
	}
}
