/*
 * Sizes the scroll list before building it.
 */
using UnityEngine;

public class HpScreenSupportTermsOfService : MonoBehaviour
{
    public enum eITEM_TYPE
    {
        TERMS_OF_SERVICE,		// 利用規約
        COPY_RIGTH,				// 権利表記
        MAX,
    }

    public HpSwitchListItem thisItem = null;
    public HpScrollList scrollList = null;

    void Start()
    {
        ErrorCheck();
        // MAX follows the two real entries, so itemNumPerGroup becomes 2, and it has to be set
        // before Create is called.
        scrollList.itemNumPerGroup = (int)eITEM_TYPE.MAX;
        scrollList.Create();
    }

    // エラーチェック
    private void ErrorCheck()
    {
    }
}
