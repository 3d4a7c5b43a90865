/*
 * Results screen whose back button returns to the saiko live top screen with a short load.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenSaikoLiveResult : MonoBehaviour {

    [SerializeField]
    private HpButtonEX buttonBack;


    void Start()
    {
        buttonBack.OnClickUp(CbBack);
    }

    void Update()
    {
    }

    private void CbBack()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
