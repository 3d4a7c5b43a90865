/*
 * Blocks the back key while this dialog is open by replacing the dialog's back-key handler with an
 * empty action.
 */
using System;
using UnityEngine;

public class HpDialogFreeze : MonoBehaviour {
    [SerializeField]
    private HpDialog thisDialog;     // このスクリプトが付いているHpDialog

    static Action beh = null;

    void Start()
    {
        CheckError();
        FreezeBackKey();
    }

    void CheckError()
    {

    }

    void FreezeBackKey()
    {
        thisDialog.OnBackKeyPressed(() => { });
    }
}
