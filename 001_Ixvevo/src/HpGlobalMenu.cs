/*
 * Instantiates the global-menu button prefab under a given parent and keeps an optional
 * before-screen-change callback. Each time the button is released, that callback is passed to the
 * global menu dialog before the dialog is requested, so the dialog gets the value the callback
 * field holds at click time.
 */
using System;
using UnityEngine;
public class HpGlobalMenu : MonoBehaviour
{
	// Prefabへのパス
	private const string c_PREFAB_PATH = "Prefab/ButtonGlobalMenu";

	[SerializeField]
	private HpButtonEX	btnOpenDialog;

	private Func<HpDef.eSCREENPATHTYPE, Action, bool>	mbrCbOnBeforeChangeScreen;

	public static HpGlobalMenu Load(Transform pParent, Func<HpDef.eSCREENPATHTYPE, Action, bool> pCbOnBeforeChangeScreen = null)
	{
		var aPrefab	= HpResourceManager.LoadResource<GameObject>(c_PREFAB_PATH);
		var aObj	= UnityEngine.Object.Instantiate(aPrefab) as GameObject;
		aObj.transform.SetParent(pParent, false);
		var aObjComp= aObj.GetComponent<HpGlobalMenu>();
		// Set straight after instantiation, before Start runs; null is allowed and is handed on to
		// the dialog unchanged.
		aObjComp.mbrCbOnBeforeChangeScreen = pCbOnBeforeChangeScreen;

		return aObjComp;
	}

	private void Start()
	{
		this.btnOpenDialog.OnClickUp(() => {
			HpDialogGlobalMenu.SetOnBeforeChangeScreen(this.mbrCbOnBeforeChangeScreen);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GLOBAL_MENU);
		});
	}
}
