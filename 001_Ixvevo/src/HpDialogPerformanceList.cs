/*
 * Dialog with three tabs for a deck. SOLO and SPECIAL fill performanceScrollList with each card's
 * matching performance. KIZUNA shows an HpKizunaList instantiated under this transform.
 * SetDeckDara, and optionally SetKizunaSets, store the inputs in static fields before the dialog
 * starts, and OnDestroy clears them so a later opening does not reuse them. Start expects the deck
 * to be set, because it reads its cards unconditionally. Each tab switch rebuilds the scroll list
 * for the non-KIZUNA tabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpDialogPerformanceList : MonoBehaviour
{
    /// <summary>
    /// The values double as indices into buttonTabs, so KIZUNA is index 2.
    /// </summary>
    public enum eTAB_TYPE
    {
        SOLO,
        SPECIAL,
        KIZUNA
    }

    public HpDialog selfDialog;
    public HpButtonEX closeBtn;
    public HpScrollList performanceScrollList;
    private HpKizunaList mbrKizunaList;

    public List<HpButtonEX> buttonTabs = new List<HpButtonEX>();

    /// <summary>
    /// Position and height are forced onto the instantiated kizuna list; its width is kept.
    /// </summary>
    private readonly Vector3 c_KIZUNA_SCROLLLIST_POS = new Vector3(1, -59, 0);
    private const float c_KIZUNA_SCROLLLIST_HEIGHT = 508f;

    /// <summary>
    /// Static so they can be set before the dialog object exists. Cleared in OnDestroy.
    /// </summary>
    private static HpUserDeck s_TargetDeck;
    private static HpKizunaSets s_TargetKizunaSets = null;

    public static HpDialogPerformanceList I = null;
    private void Awake()
    {
        I = this;
    }

    private void OnDestroy()
    {
        s_TargetDeck = null;
        s_TargetKizunaSets = null;
        I = null;
    }

    void Start()
    {
        ErrorCheck();

        closeBtn.OnClickUp(() =>
        {
            selfDialog.CloseDialog();
        });

        // Builds the SOLO list here; CbSwitchTabs(0) below builds it again.
        CreatePerformanceScrollList(s_TargetDeck.GetCards(), eTAB_TYPE.SOLO);
        // Kizuna sets take priority; the deck is used only when no sets were given.
        if (s_TargetKizunaSets != null)
        {
            mbrKizunaList = HpKizunaList.Instantiate(this.transform, s_TargetKizunaSets);
        }
        else if (s_TargetDeck != null)
        {
            mbrKizunaList = HpKizunaList.Instantiate(this.transform, s_TargetDeck);
        }

        mbrKizunaList.transform.localPosition = c_KIZUNA_SCROLLLIST_POS;
        RectTransform rt = mbrKizunaList.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.rect.width, c_KIZUNA_SCROLLLIST_HEIGHT);

        //タブクリックイベント登録
        for (int i = 0; i < buttonTabs.Count; i++)
        {
            // Copies the loop variable so each tab lambda keeps its own index.
            int sIndex = i;

            buttonTabs[i].OnClickUp(() =>
            {
                this.CbSwitchTabs(sIndex);
            });
        }

        // Opens on the first tab, SOLO.
        CbSwitchTabs(0);
    }

    public static void SetDeckDara(HpUserDeck pDeck)
    {
        s_TargetDeck = pDeck;
    }

    public static void SetKizunaSets(HpKizunaSets pKizunaSets)
    {
        s_TargetKizunaSets = pKizunaSets;
    }

    void ErrorCheck()
    {
    }

    private void CbSwitchTabs(int sIndex)
    {
        for (int i = 0; i < buttonTabs.Count; i++)
        {
            bool flag = sIndex == i;
            buttonTabs[i].SwitchToggle(flag);
        }

        // Exactly one of the two lists is active at a time.
        performanceScrollList.gameObject.SetActive(sIndex != (int)eTAB_TYPE.KIZUNA);
        mbrKizunaList.gameObject.SetActive(sIndex == (int)eTAB_TYPE.KIZUNA);
        if (sIndex != (int)eTAB_TYPE.KIZUNA)
        {
            // The index is cast back to eTAB_TYPE, and the list is rebuilt on every switch to a
            // non-KIZUNA tab.
            CreatePerformanceScrollList(s_TargetDeck.GetCards(), (eTAB_TYPE)sIndex);
        }
        else
        {
            // The kizuna list is not rebuilt; only its scroll position is reset.
            mbrKizunaList.InitScrollViewPos();
        }
    }

    /// <summary>
    /// スクロールリスト作成
    /// </summary>
    /// <param name="pCardsInDeck"></param>
    /// <param name="eTabType"></param>
    private void CreatePerformanceScrollList(HpUserCard[] pCardsInDeck, eTAB_TYPE eTabType)
    {
        List<HpPerformanceSet> resultsList = new List<HpPerformanceSet>();
        for (int i = 0; i < pCardsInDeck.Length; i++)
        {
            // Cards with an id of 0 or less are skipped.
            if (0 < pCardsInDeck[i].cardId)
            {
                HpMasterCard card = HpDef.GetMasterCardByCardID(pCardsInDeck[i].cardId);
                // -1 stays for any tab other than SOLO and SPECIAL. Cards whose id finds no
                // performance (null) are skipped.
                var pCardPerformanceId = -1;
                if (eTabType == eTAB_TYPE.SOLO)
                {
                    pCardPerformanceId = card.soloPerformanceId;
                }
                else if (eTabType == eTAB_TYPE.SPECIAL)
                {
                    pCardPerformanceId = card.spPerformanceId;
                }

                var perfor = HpDef.SearchPerformance(pCardPerformanceId);
                if (perfor == null)
                {
                    continue;
                }

                resultsList.Add(new HpPerformanceSet(pCardsInDeck[i], perfor));
            }
        }

        // One item per result. The scroll resets to the top (1.0), and items are filled in the
        // same order as resultsList.
        this.performanceScrollList.itemNumPerGroup = resultsList.Count;
        this.performanceScrollList.Create(0);
        this.performanceScrollList.theScrollRect.verticalNormalizedPosition = 1.0f;

        var itatms = this.performanceScrollList.GetScrollItems();
        for (int i = 0; i < resultsList.Count; i++)
        {
            HpDialogPerformanceListItem item = itatms[i].GetComponent<HpDialogPerformanceListItem>();
            item.SetItemData(resultsList[i]);
        }
    }
}
