/*
 * Runs the deck edit screen's tutorial steps, chosen by the shared HpUnitEditTutorial state. Each
 * step is queued on the base class's tutorialActionQueue as an action that receives a
 * continuation, and PlayTutorial runs the queue and then a completion callback. The center-idol
 * step points at an idol button and moves the state to SELECT_IDOL; the auto-edit step waits for
 * taps on the auto-edit and save buttons, runs the tutorial save, then requests the my-page
 * screen.
 */
using UnityEngine;

using DG.Tweening;

public class HpScreenDeckEditTutorial : HpScreenTutorialBase{
    //盗作防止で花子ちゃんを真ん中にしているのでその対策(本来は0番)
    private const string c_FIRST_DECK_OBJECT_NAME           = "Item-0/FaceIconParent";
    private const string c_FACE_ICON_BUTTON_BJECT_NAME      = "ButtonFaceIcon";

    /// <summary>
    /// Child index 2 under the first deck item's icon parent, that is its third slot.
    /// </summary>
    private const int c_CENTER_IDOL_UNIT_OBJECT_PLACE       = 2;

    private const int c_DECK_EDIT_EXPLANATION_SET_ID        = 3;
    private const int c_AUTO_EDIT_EXPLANATION_SET_ID        = 4;

    /// <summary>
    /// Delay in seconds before the center-idol pointer appears and before the auto-edit explanation
    /// starts.
    /// </summary>
    private const float c_LITTLE_EFFECT_TIME                = 0.5f;

    public  GameObject      unitList;
    public  GameObject      pointerTarget;

    public HpButtonEX autoEditButton;
    public HpButtonEX saveEditButton;


    public void CheckTutorial()
    {
        if( HpTutorialManager.IsInTutorial() == false )
        {
            return;
        }

        // Any state other than these two leaves the screen without a tutorial.
        switch ( HpUnitEditTutorial.I.currentState )
        {
            case HpUnitEditTutorial.eUNIT_EDIT_TUTORIAL.SELECT_CENTER_IDOL_POSITION:
                {
                    this.PlaySelectCenterIdolTutorial();
                    break;
                }
            case HpUnitEditTutorial.eUNIT_EDIT_TUTORIAL.AUTO_EDIT:
                {
                    this.PlayAutoEditTutorial();
                    break;
                }
            default:
                {
                    break;
                }
        }        
    }


    //センターアイドルを選択するチュートリアル
    private void PlaySelectCenterIdolTutorial()
    {
        // Clearing first keeps steps queued by an earlier run from being replayed.
        this.tutorialActionQueue.Clear();

        //説明文
        this.tutorialActionQueue.Enqueue( (System.Action action) => {
            this.ShowTutorialExplanation( c_DECK_EDIT_EXPLANATION_SET_ID, action );
        } );

        //エフェクト
        this.tutorialActionQueue.Enqueue( (System.Action action) => {
            // The button lookup is deferred by one frame, and the pointer then waits a further 0.5
            // seconds.
            HpWait.WaitFrame( 1, () => {

                //フォーカス先決定
                Transform centerIdolTransform = this.unitList.transform.FindChild( c_FIRST_DECK_OBJECT_NAME ).GetChild( c_CENTER_IDOL_UNIT_OBJECT_PLACE );
                // FindChild returns null when a path segment or the icon button is missing, which
                // makes these chained lookups throw.
                HpButtonEX centerIdolButton = centerIdolTransform.FindChild( c_FACE_ICON_BUTTON_BJECT_NAME ).GetComponent<HpButtonEX>();

                HpWait.WaitSeconds( c_LITTLE_EFFECT_TIME, () => {
                    //フォーカス
                    this.ShowFocusingPointer( this.pointerTarget, Vector3.up );
                    // The tap handler disables the button again so it reacts only once, and
                    // removes the pointer.
                    centerIdolButton.OnClickUp( () => {
                        //タッチ制限
                        centerIdolButton.enabled = false;
                        this.HideFingerPointer();
                    } );

                    //タッチ有効
                    centerIdolButton.enabled = true;

                    // The queue continues right away rather than on tap, so the completion
                    // callback that sets SELECT_IDOL can run before the player taps the idol.
                    action();
                } );
            } );
        } );


        //チュートリアルの処理が全部終了した時に呼び出される
        this.PlayTutorial( () => {
            HpUnitEditTutorial.I.currentState = HpUnitEditTutorial.eUNIT_EDIT_TUTORIAL.SELECT_IDOL;
        } );
    }
	
    //オートエディットチュートリアル
    /**
     *  1.オートエディットボタンタップ
     *  2.保存ボタンタップ
     */
    private void PlayAutoEditTutorial()
    {
        this.tutorialActionQueue.Clear();

        // Steps run in order: a 0.5 second pause, explanation set 4, a tap on auto-edit, a tap on
        // save, the tutorial save, then the move to my page.
        this.tutorialActionQueue.Enqueue( (System.Action action) => {
            HpWait.WaitSeconds( c_LITTLE_EFFECT_TIME, action );
        } );

        this.tutorialActionQueue.Enqueue((System.Action action) => {
            this.ShowTutorialExplanation(c_AUTO_EDIT_EXPLANATION_SET_ID, action);
        
        } );

        // オートエディットボタンタップ
        this.tutorialActionQueue.Enqueue((System.Action action) => {
            // Here the continuation is called inside the tap handler, so the queue waits until the
            // player taps this button.
            this.autoEditButton.enabled = true;
            this.autoEditButton.OnClickUp(() =>
            {
                this.autoEditButton.enabled = false;
                this.HideFingerPointer();
                action();
            });
            this.ShowFocusingPointer(this.autoEditButton.gameObject, Vector3.up);
        });

        this.tutorialActionQueue.Enqueue((System.Action action) => {
            this.saveEditButton.enabled = true;
            this.saveEditButton.OnClickUp(() =>
            {
                this.saveEditButton.enabled = false;
                this.HideFingerPointer();
                action();
            });
            this.ShowFocusingPointer(this.saveEditButton.gameObject, Vector3.up);
        });

        // 保存ボタン処理
        this.tutorialActionQueue.Enqueue((System.Action action) => {
            // The save receives the continuation, so the screen change at the end waits until the
            // save calls it back.
            HpScreenDeckEdit.I.CbSaveForTutorial(action);
        } );

        this.PlayTutorial(() => {
            // Requests the my-page screen with the short loading type once every queued step has
            // finished.
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });

        
    }

}
