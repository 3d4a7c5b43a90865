/*
 * Shows the obtained and total counts joined by the localized slash text; for example, 3 and 10
 * give "3/10" when that text is "/".
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenAlbumPossessionView : MonoBehaviour
{
    [SerializeField]
    private Text     possessionCountText;

    //===============================================
    //
    //		Public Method
    //
    //===============================================
    public void Initialize(int sPossessionCount, int sTotalCount)
    {
        NullCheck();

        string slashMark = HpLocalizeManager.GetMessage("common/slash").message;

        possessionCountText.text = sPossessionCount + slashMark + sTotalCount;
    }

    private void NullCheck()
    {

    }
}
