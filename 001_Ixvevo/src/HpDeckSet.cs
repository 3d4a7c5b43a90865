/*
 * Keeps the decks it is given and a working list made by cloning each one, so edits can be
 * compared with the originals or thrown away. GetChanges returns the edited decks whose card ids
 * differ, position by position, from the deck at the same index in the originals. ResetAllChanges
 * rebuilds the working list from fresh clones.
 */
using System.Collections.Generic;

public class HpDeckSet
{
    public int SelectedIndex;
    public List<HpUserDeck> DeckList_Edited = new List<HpUserDeck>();
    public List<HpUserDeck> DeckList_Original = new List<HpUserDeck>();

    public HpDeckSet(List<HpUserDeck> pList, int sSelectedIndex)
    {
        DeckList_Edited.Clear();
        DeckList_Original.Clear();

        for (int i = 0; i < pList.Count; ++i)
        {
            DeckList_Edited.Add(pList[i].Clone());
        }

        // The original list holds the caller's deck objects themselves, not copies.
        DeckList_Original.AddRange(pList);

        SelectedIndex = sSelectedIndex;
    }

    public List<HpUserDeck> GetChanges()
    {
        List<HpUserDeck> _pChanges = new List<HpUserDeck>();

        for (int i = 0; i < DeckList_Edited.Count; ++i)
        {
            HpUserDeck _pUserDeck = DeckList_Edited[i];
            HpUserCard[] _pCards = _pUserDeck.GetCards();

            for (int j = 0; j < _pCards.Length; ++j)
            {
                // Decks are paired by index and cards by position, so the same cards in a new
                // order also count as a change.
                if (_pCards[j].id != DeckList_Original[i].GetCard(j).id)
                {
                    _pChanges.Add(_pUserDeck);
                    // Stops at the first differing card, so each deck is added at most once.
                    break;
                }
            }
        }

        return _pChanges;
    }

    public void ResetAllChanges()
    {
        DeckList_Edited.Clear();

        for (int i = 0; i < DeckList_Original.Count; ++i)
        {
            DeckList_Edited.Add(DeckList_Original[i].Clone());
        }
    }
}
