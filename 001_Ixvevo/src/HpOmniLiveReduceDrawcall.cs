/*
 * Turns the main camera off and later restores it. Init records the camera and its enabled state,
 * Execute disables every recorded camera, and Reset restores the saved states and clears the list.
 * The calls are expected in that order.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpOmniLiveReduceDrawcall
{
    static private List<HpOmniLiveReduceDrawCallProp> s_pREDUCEPROP = new List<HpOmniLiveReduceDrawCallProp>();
    static public void Init()
    {
        // Clears without restoring anything, so run Reset first if Execute has already disabled
        // the camera.
        s_pREDUCEPROP.Clear();

        // With no HpGameSuperior instance, nothing is recorded and Execute does nothing.
        if(HpGameSuperior.I != null)
        {
            HpOmniLiveReduceDrawCallProp pProp = new HpOmniLiveReduceDrawCallProp();
            pProp.cameraOther = HpGameSuperior.I.mainCamera;
            pProp.cameraEnablePrev = HpGameSuperior.I.mainCamera.enabled;
            s_pREDUCEPROP.Add(pProp);
        }
    }

    static public void Reset()
    {
        for (int i = 0; i < s_pREDUCEPROP.Count; ++i)
        {
            if (s_pREDUCEPROP[i] != null && s_pREDUCEPROP[i].cameraOther != null)
            {
                s_pREDUCEPROP[i].cameraOther.enabled = s_pREDUCEPROP[i].cameraEnablePrev;
            }
        }
        s_pREDUCEPROP.Clear();
    }

    static public void Execute()
    {
        for(int i=0; i<s_pREDUCEPROP.Count; ++i)
        {
            if(s_pREDUCEPROP[i] != null && s_pREDUCEPROP[i].cameraOther != null)
            {
                s_pREDUCEPROP[i].cameraOther.enabled = false;
            }
        }
    }
}
