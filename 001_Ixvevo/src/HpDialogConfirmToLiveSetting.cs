/*
 * A two-choice confirmation whose outcomes are actions stored statically through
 * SetCallbackActions before the dialog opens. OK registers the OK action, and Cancel or the back
 * key registers the cancel action. Each action is set through SetOnPopDownEnd before CloseDialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogConfirmToLiveSetting : MonoBehaviour {

    [SerializeField]
    HpDialog                       thisDialog                                     = null;

    [SerializeField]
    HpButtonEX                 btnOK                                         = null;

    [SerializeField]
    HpButtonEX                  btnCancel                                    = null;

    static System.Action s_ON_OK = null;

    static System.Action s_ON_CANCEL = null;

    //============================================================
    public static void SetCallbackActions(System.Action pOnOK, System.Action pOnCancel)
    {
        // The actions are never cleared, so a later opening reuses them unless they are set again.
        s_ON_OK = pOnOK;
        s_ON_CANCEL = pOnCancel;
    }

    void Start ()
    {
        btnOK.enabled = true;
        btnCancel.enabled = true;

        btnOK.OnClickUp(() =>
        {
            thisDialog.SetOnPopDownEnd(s_ON_OK);
            thisDialog.CloseDialog();
        });
        btnCancel.OnClickUp(() =>
        {
            thisDialog.SetOnPopDownEnd(s_ON_CANCEL);
            thisDialog.CloseDialog();
        });

        thisDialog.OnBackKeyPressed(() =>
            {
            thisDialog.SetOnPopDownEnd(s_ON_CANCEL);
            thisDialog.CloseDialog();
        });
    }
}
