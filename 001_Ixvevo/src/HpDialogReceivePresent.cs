/*
 * Shows the name of a received present, passed in beforehand through the static SetInputParam,
 * with a close button. s_ItemName is not cleared on destroy and keeps its last value until set
 * again.
 */
using UnityEngine;

public class HpDialogReceivePresent : MonoBehaviour
{
    [SerializeField]
    private HpDialog            thisDialog  = null;

    [SerializeField]
    private UnityEngine.UI.Text textItemName = null;

    [SerializeField]
    private UnityEngine.UI.Image        imageItem  = null;

    [SerializeField]
    private HpButtonEX          buttonClose  = default;

    private static string s_ItemName = null;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // textures
        textItemName.text       = s_ItemName;

        // initialize buttons
        buttonClose.OnClickUp(CbClose);
    }


    /// <summary>
    /// Close
    /// CBs
    /// </summary>
    public void CbClose()
    {
        thisDialog.CloseDialog();
    }

    /// <param name="pItemName"></param>
    public static void SetInputParam(string pItemName)
    {
        s_ItemName = pItemName;
    }
}
