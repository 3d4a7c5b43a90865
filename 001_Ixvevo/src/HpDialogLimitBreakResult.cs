/*
 * Shows the result of a limit break as a scrolling list with one row per card: normally broken
 * cards come first, then cards broken past their maximum. Callers pass both lists and an optional
 * close callback through SetInputParameter before the dialog's Start runs. Start copies the lists
 * into one list, sizes the scroll list to its count and hands each row its card.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpDialogLimitBreakResult : MonoBehaviour
{
    #region Constant
    private const string c_DIALOG_NAME = "LimitBreak";
    private const string c_EVENT_NAME = "LimitBreak";
    #endregion

    #region Static variable
    private static List<HpLimitBreakCardData> s_LIMITBREAK_CARDS = new List<HpLimitBreakCardData>();
    private static List<HpLimitBreakCardData> s_LIMITBREAK_OVER_CARDS = new List<HpLimitBreakCardData>();
    private static System.Action s_CB_CLOSE = null;
    #endregion

    #region Serialize variable
    public HpDialog thisDialog;
    public HpButtonEX closeBtn;
    public HpScrollList scrollList;
    public HpScrollStopperForPopUp scrollStopper;
    #endregion

    #region Variable
    private List<HpLimitBreakCardData> mbrLimitBreakCardList = new List<HpLimitBreakCardData>();
    #endregion


    #region MonoBehaviour
    public static void SetInputParameter(List<HpLimitBreakCardData> pLimitBreakCardDatas,List<HpLimitBreakCardData> pLimitBreakOverCardDatas,System.Action cbClose=null)
    {
        s_LIMITBREAK_CARDS = pLimitBreakCardDatas;
        s_LIMITBREAK_OVER_CARDS = pLimitBreakOverCardDatas;
        s_CB_CLOSE = cbClose;
    }
    /// <summary>
    /// The static lists are cleared on destroy, so SetInputParameter has to be called again before
    /// the next opening; passing a null list to AddRange would throw.
    /// </summary>
    void OnDestroy()
    {
        s_LIMITBREAK_CARDS = null;
        s_LIMITBREAK_OVER_CARDS = null;
    }
    // Use this for initialization
    void Start()
    {
        closeBtn.OnClickUp(cbCloseDialog);
        thisDialog.SetOnPopDownEnd(s_CB_CLOSE);
        thisDialog.OnBackKeyPressed(cbCloseDialog);
        mbrLimitBreakCardList.AddRange(s_LIMITBREAK_CARDS);
        mbrLimitBreakCardList.AddRange(s_LIMITBREAK_OVER_CARDS);

        // A single group holds every card, so scroll item i lines up with card i in the combined
        // list.
        scrollList.itemNumPerGroup = (int)mbrLimitBreakCardList.Count;
        scrollList.Create(0);
        var tItemList = scrollList.GetScrollItems();
        for (var i = 0; i < tItemList.Count; i++)
        {
            var tCell = tItemList[i].GetComponent<HpDialogLimitBreakResultListItem>();
            tCell.UpdateUi(mbrLimitBreakCardList[i]);
        }
        // The rules popup is considered only once the pop-up animation ends, and it is never shown
        // during the tutorial.
        scrollStopper.SetOnPopUpEnd(()=> {
            if (!HpTutorialManager.IsInTutorial())
            {
                HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit(c_DIALOG_NAME, c_EVENT_NAME, null);
            }
        });
    }
    #endregion

    #region CallBackMethod
    #endregion

    #region Private method


    private void cbCloseDialog()
    {
        thisDialog.CloseDialog();
    }
    #endregion

}
