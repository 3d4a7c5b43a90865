/*
 * HpScreenAlbumView.cs
 * Create HpScreenAlbum UI template.
 */

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HpScreenAlbumView.
/// </summary>
public class HpScreenAlbumView : MonoBehaviour
{
    /// <summary>Common view reference.</summary>
    [SerializeField]
    HpScreenAlbumCommonView commonView;

    /// <summary>Main view reference.</summary>
    [SerializeField]
    HpScreenAlbumMainView mainView;

    /// <summary>Sort view reference.</summary>
    [SerializeField]
    HpScreenAlbumSortView sortView;

    /// <summary>Possession view reference.</summary>
    [SerializeField]
    HpScreenAlbumPossessionView possessonView;

    #region MonoBehaviour functions.
    /// <summary>Start is called on the frame when a script is enabled.</summary>
    void Start()
    {
        // Runs once on the first enabled frame; the Init methods below do not depend on it, so
        // callers may invoke them before Start.
        NullCheck();
    }
    #endregion // MonoBehaviour functions.

    #region Public functions.
    /// <summary>Initialize HpScreenAlbumCommonView.</summary>
    /// <param name="pCharacterName">Character name.</param>
    /// <param name="pBackAction">Back action.</param>
    /// <param name="pTransitToShop">Transit to shop action.</param>
    public void InitCommonView(string pCharacterName, Action pBackAction, Action pTransitToShop)
    {
        // Forwards unchanged; the back and shop actions are owned by the common view from here on.
        commonView.Initialize(pCharacterName, pBackAction, pTransitToShop);
    }

    /// <summary>Initialize HpScreenAlbumMainView.</summary>
    /// <param name="sCharacterType">Character type.</param>
    /// <param name="pOnSelectCard">On Select Card action.</param>
    public void InitMainView(int sCharacterType, Action<HpScreenAlbumCardData> pOnSelectCard)
    {
        // The card selection callback receives the card data of the tapped card, not an index.
        mainView.Initialize(sCharacterType, pOnSelectCard);
    }

    /// <summary>Initialize HpScreenAlbumSortView.</summary>
    /// <param name="pOnSort">On Sort action.</param>
    public void InitSortView(Action pOnSort)
    {
        sortView.Initialize(pOnSort);
    }

    /// <summary>Initialize HpScreenAlbumPossessionView.</summary>
    /// <param name="sPossessionCount">Possession count.</param>
    /// <param name="sTotalCount">Total count.</param>
    public void InitPossessionView(int sPossessionCount, int sTotalCount)
    {
        // Counts are passed as given; the possession view decides how to show a possession count
        // above the total.
        possessonView.Initialize(sPossessionCount, sTotalCount);
    }

    /// <summary>Set album data.</summary>
    /// <param name="pCards">Cards.</param>
    public void SetAlbumData(List<HpScreenAlbumCardData> pCards)
    {
        // Replaces the displayed cards with this list; the main view should be initialized first.
        mainView.ApplyCardsData(pCards);
    }

    /// <summary>Set sort button label.</summary>
    /// <param name="pText">Text.</param>
    public void SetSortButtonLabel(string pText)
    {
        sortView.SetSortButtonLabel(pText);
    }
    #endregion // Public functions.

    #region Private functions.
    /// <summary>NullCheck.</summary>
    void NullCheck()
    {
    }
    #endregion // Private functions.
}
