/*
 * Forwards screen, dialog and loading-screen calls unchanged to the static HpUIManager and
 * HpLoadingManager and keeps no state of its own. Screen and dialog requests go to HpUIManager;
 * progress, loading-process and loading-visibility calls go to HpLoadingManager.
 */
using System;
using UnityEngine;

public class HpUIServiceWithManager : HpUIService
{
    public void ReqScreen(HpDef.eSCREENPATHTYPE eScreenPathType, HpLoadingManager.eLOADTYPE eLoadType = HpLoadingManager.eLOADTYPE.SCREEN_SHORT)
    {
        HpUIManager.ReqScreen(eScreenPathType, eLoadType);
    }

    public void ReqDialog(HpDef.eDIALOGPATHTYPE eDialogPathType, Color? pBarrierColor = null, bool bUpdateLoadingScreen = true)
    {
        HpUIManager.ReqDialog(eDialogPathType,pBarrierColor,bUpdateLoadingScreen);
    }

    /// <summary>
    /// The test screens in this code pass true for a process run once, and false for one that keeps
    /// running until it calls EndLoading itself.
    /// </summary>
    public void SetLoadingProcessOnAwake(Action pProcess, bool bCallOnlyOnce)
    {
        HpLoadingManager.SetLoadingProcessOnAwake(pProcess, bCallOnlyOnce);
    }

    public void ShowProgress(bool bDoShow)
    {
        HpLoadingManager.ShowProgress(bDoShow);
    }

    /// <summary>
    /// Progress is given as a current value and a maximum, for example 1.0 of 2.0, not as a ratio.
    /// </summary>
    public void SetProgress(float fProgressNow, float fProgressMax)
    {
        HpLoadingManager.SetProgress(fProgressNow, fProgressMax);
    }

    public void GetProgress(out float fProgressNow, out float fProgressMax)
    {
        // The manager's values are read into locals and then copied out, so both out parameters
        // are assigned before return.
        float currPr, maxPr;
        HpLoadingManager.GetProgress(out currPr, out maxPr);
        fProgressNow = currPr;
        fProgressMax = maxPr;
    }

    public void EndLoading()
    {
        HpLoadingManager.EndLoading();
    }

    public bool IsProcessingLoading(HpLoadingManager.eLOADTYPE eLoadType)
    {
        return HpLoadingManager.IsProcessingLoading(eLoadType);
    }

    public void ShowLoading(HpLoadingManager.eLOADTYPE eLoadType)
    {
        HpLoadingManager.ShowLoading(eLoadType);
    }

    public void HideLoading(HpLoadingManager.eLOADTYPE eLoadType)
    {
        HpLoadingManager.HideLoading(eLoadType);
    }

    public void HideAllLoading()
    {
        HpLoadingManager.HideAllLoading();
    }

    public bool IsAnyLoadingObject()
    {
        return HpLoadingManager.IsAnyLoadingObject();
    }
}
