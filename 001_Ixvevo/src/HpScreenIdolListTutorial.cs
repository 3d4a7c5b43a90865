/*
 * Runs the idol list tutorial: it locks list scrolling, finds the first card's face-icon button by
 * its child path one frame later, enables it and shows the pointer at a separate target object.
 * When the queue finishes, the shared unit-edit state becomes AUTO_EDIT.
 */
using UnityEngine;

using UnityEngine.UI;

public class HpScreenIdolListTutorial : HpScreenTutorialBase{
    /// <summary>
    /// Child path under listContent; the lookup throws if any segment is renamed, because FindChild
    /// then returns null.
    /// </summary>
    private const string c_FIRST_CARD_BUTTON_NAME   = "Group_0 <MAIN>/Item-0/FaceIconParent/FaceIcon(Clone)/ButtonFaceIcon";

    public GameObject       listContent;
    public GameObject       tutorialPointerObject;

    public ScrollRect       cardListScrollRect;


    public void CheckTutorial()
    {
        if (HpTutorialManager.IsInTutorial() == false)
        {
            return;
        }

        this.PlayIdolSelectTutorial();
    }


    private void PlayIdolSelectTutorial()
    {
        this.tutorialActionQueue.Clear();

        this.tutorialActionQueue.Enqueue( (System.Action action) => {
            this.cardListScrollRect.enabled = false;
            HpWait.WaitFrame( 1, () => {
                HpButtonEX firstCardButton = this.listContent.transform.FindChild( HpScreenIdolListTutorial.c_FIRST_CARD_BUTTON_NAME ).GetComponent<HpButtonEX>();
                firstCardButton.enabled = true;
                // The tap hides the pointer and re-enables the top dialog buttons; the step itself
                // continues without waiting for it.
                firstCardButton.OnClickUp( () => {
                    this.HideFingerPointer();
                    HpTutorialManager.ActivateTopDialogButtons();
                } );

                this.ShowFocusingPointer( this.tutorialPointerObject, Vector3.up );

                action();
            } );
        } );


        //チュートリアルの処理が全部終了した時に呼び出される
        this.PlayTutorial( () => {
            HpUnitEditTutorial.I.currentState = HpUnitEditTutorial.eUNIT_EDIT_TUTORIAL.AUTO_EDIT;
        } );
    }
}
