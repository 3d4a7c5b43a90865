/*
 * Tracks which screens have been seen, keyed by screen name in the local data section
 * "HAVE_READ_RULE", and opens the image-description dialog on a screen's first visit. A screen
 * counts as unvisited while its key reads true. Visit writes false, saves the section and unloads
 * it. The event-based overloads show the dialog and mark the screen only when a description exists
 * for the event. The list overload shows the dialog unconditionally.
 */
using System;
using System.Collections.Generic;

public class HpCheckWhetherFirstVisit
{
	public static bool CheckIsFirstVisit(string pScreenName)
	{
		HpLocalDataManager.Load(true, "HAVE_READ_RULE");
		// An absent key returns the default true, so a screen never recorded counts as a first
		// visit.
		return HpLocalDataManager.Get<bool>(pScreenName, true, "HAVE_READ_RULE");
	}

	public static void Visit(string pScreenName)
	{
		HpLocalDataManager.Load(true, "HAVE_READ_RULE");
		HpLocalDataManager.Set(pScreenName, false, "HAVE_READ_RULE");
		HpLocalDataManager.Save("HAVE_READ_RULE");
		HpLocalDataManager.Unload("HAVE_READ_RULE");
	}

	public static void ShowRuleIfFirstVisit(string pScreenName, string pEventName, Action pOnEndRuleDialog = null)
	{
		if (HpCheckWhetherFirstVisit.CheckIsFirstVisit(pScreenName))
		{
			if (HpDialogImageDescription.IsExsitDescription(pEventName, 0))
			{
				HpDialogImageDescription.SetEventType(pEventName, 0, true, pOnEndRuleDialog);
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION, null, true);
				// Marking happens only inside the description check, so a screen with no
				// description stays first-visit and is checked again next time.
				HpCheckWhetherFirstVisit.Visit(pScreenName);
			}
		}
	}

	public static void ShowRuleIfFirstVisit(string pScreenName, string pEventName, int sEventId, Action pOnEndRuleDialog = null)
	{
		if (HpCheckWhetherFirstVisit.CheckIsFirstVisit(pScreenName))
		{
			if (HpDialogImageDescription.IsExsitDescription(pEventName, sEventId))
			{
				HpDialogImageDescription.SetEventType(pEventName, sEventId, true, pOnEndRuleDialog);
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION, null, true);
				HpCheckWhetherFirstVisit.Visit(pScreenName);
			}
		}
	}

	public static void ShowRuleIfFirstVisit(string pScreenName, List<HpDescriptionSet> pDescSetList)
	{
		if (HpCheckWhetherFirstVisit.CheckIsFirstVisit(pScreenName))
		{
			// Here the dialog is requested before its data is set, whereas the event overloads
			// configure the dialog first.
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION, null, true);
			HpDialogImageDescription.I.SetImageDescriptionData(pDescSetList, true);
			HpCheckWhetherFirstVisit.Visit(pScreenName);
		}
	}
}
