/*
 * Shows a memorial card's detail. SetInputParameter stores the card id before the dialog starts,
 * and Start looks up the card's master data by that id, passes it to the detail view and wires the
 * close button.
 */
using UnityEngine;

public class HpDialogMemorialDetail : MonoBehaviour
{
    //=========================================
    //	Static variable.
    //=========================================
    private static int s_MEMORIAL_ID = 0;
    public HpMemorialDetail memorialDetail;
    public HpDialog thisDialog;
    public HpButtonEX closeButton;

    void Start()
    {
        var tMasterMemorial = HpMasterManager.GetMasterData<HpMasterMemorialCard>();
        var tMaster = tMasterMemorial[s_MEMORIAL_ID];
        memorialDetail.SetData(tMaster);
        closeButton.OnClickUp(thisDialog.CloseDialog);

    }
    public static void SetInputParameter(int sMemorialId)
    {
        s_MEMORIAL_ID = sMemorialId;
    }
}
