/*
 * Builds the album's shared chrome: a title made of the character name plus a localized suffix, a
 * shop header that calls pTransitToSop, BGM started after loading, and the global menu.
 */
using System;
using UnityEngine;

public class HpScreenAlbumCommonView : MonoBehaviour
{
    //===============================================
    //
    //		Public Method
    //
    //===============================================
    public void Initialize(string pCharacterName, Action pBackAction, Action pTransitToSop)
    {
        // Title
        string titleName = pCharacterName + HpLocalizeManager.GetMessage("album/album").message;
        // The back action goes to the title component; the header below ignores the value its
        // callback receives.
        HpUIScreenTitle.Load(transform, titleName, pBackAction, HpDef.eSCREEN_TITLE_TYPE.STANDARD);

        // Header
        HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.SHOP, _ => pTransitToSop());

        // BGM
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE, true, 0L, 0.3f);

        // MENU
        HpGlobalMenu.Load(this.transform, null);
    }
}
