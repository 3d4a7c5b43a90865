/*
 * Declares calls that request a screen or a dialog and that show, hide or end the loading display;
 * a screen request uses the short screen load by default.
 */
using System;
using UnityEngine;

/// <summary>
/// 画面・ダイアログの遷移とローディング表示.
/// </summary>
public interface HpUIService
{
	void ReqScreen(HpDef.eSCREENPATHTYPE eScreenPathType, HpLoadingManager.eLOADTYPE eLoadType = HpLoadingManager.eLOADTYPE.SCREEN_SHORT);

	void ReqDialog(HpDef.eDIALOGPATHTYPE eDialogPathType, Color? pBarrierColor = null, bool bUpdateLoadingScreen = true);

	void SetLoadingProcessOnAwake(Action pProcess, bool bCallOnlyOnce);

	void EndLoading();

	void ShowLoading(HpLoadingManager.eLOADTYPE eLoadType);

	void HideLoading(HpLoadingManager.eLOADTYPE eLoadType);
}
