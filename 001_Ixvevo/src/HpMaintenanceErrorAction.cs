/*
 * Routes an API error to a maintenance screen: an error whose action is IAP_MAINTENANCE opens the
 * purchase-shop maintenance screen, and any other error opens the general maintenance screen.
 */
using UnityEngine;

public class HpMaintenanceErrorAction
{
	private readonly HpAPIError mbrError;

	public HpMaintenanceErrorAction(HpAPIError pError)
	{
		mbrError = pError;
	}

	public void Do()
	{
		if (mbrError.action == "IAP_MAINTENANCE") {
			HpScreenPurchaseShopMaintenance.SetApiError (mbrError);
			HpUIManager.ReqScreen (HpDef.eSCREENPATHTYPE.PURCHASE_SHOP_MAINTENANCE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		} else {
			HpScreenMaintenance.SetParameter (mbrError);
			HpUIManager.ReqScreen (HpDef.eSCREENPATHTYPE.MAINTENANCE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		}
	}
}
