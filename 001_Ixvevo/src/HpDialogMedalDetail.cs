/*
 * Shows the detail of the medal whose id was stored through SetInputParameter. Awake registers
 * CbLoading with the loading manager. CbLoading looks up the medal's master data and ends loading
 * once its sprite arrives asynchronously. Start hands mbrMasterMedal, which only CbLoading
 * assigns, to the detail view.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogMedalDetail : MonoBehaviour
{
    //=========================================
    //	Static variable.
    //=========================================
    private static int s_MEDAL_ID = 0;
    public HpMedalDetail medalDetail;
    public HpDialog thisDialog;
    public HpButtonEX closeButton;


    private HpMasterMedals mbrMasterMedal;




  
    void Awake() {
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoading, true);
    }

    void Start()
    {
        medalDetail.SetData(mbrMasterMedal);
        closeButton.OnClickUp(thisDialog.CloseDialog);

    }
    public static void SetInputParameter(int sMedalId)
    {
        s_MEDAL_ID = sMedalId;
    }
    private void CbLoading() {
        var tMasterMedals = HpMasterManager.GetMasterData<HpMasterMedals>();
        mbrMasterMedal = tMasterMedals[s_MEDAL_ID];
        mbrMasterMedal.GetSpriteAsync((Sprite pSprite) => {
            HpLoadingManager.SetProgress(1f, 1f);
            HpLoadingManager.EndLoading();
        });
    }

}
