/*
 * Loads the support screen header under headerParent, with a back callback that requests the menu
 * screen using the short loading type.
 */
using UnityEngine;

public class HpScreenSupportGroup : MonoBehaviour
{
    public enum eSCREEN_INDEX
    {
        SUPPORT_TOP,                // サポート top
        TERMS_OF_SERVICE,           // 利用規約
    }

    public Transform headerParent = null;

    void Start()
    {
        ErrorCheck();

        // -------------------------------------
        HpUIScreenTitle.Load(this.headerParent, "support/title", cbBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
    }

    // エラーチェック
    private void ErrorCheck()
    {
    }

    private void cbBack()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MENU, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
