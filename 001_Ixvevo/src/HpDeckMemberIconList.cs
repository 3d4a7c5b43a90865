/*
 * Fills a centered list with five deck-member slots and gives each slot its card and motivation.
 * Both public setters fetch the HpCenteredList on this object, set its item count to five and call
 * Create before UpdateDeckMemberCenteredList walks its items, so the list is always created before
 * it is filled. When no motivation list is passed, every slot gets a new HpMotivation built with
 * 100.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpDeckMemberIconList : MonoBehaviour
{
    private const float c_FACEICON_SCALE = 0.7f;
    private const int c_MAX_DECK_MEMBER_NUM = 5;
    private HpCenteredList mbrThisCenterdListComponent = null;

    public void Start()
    {
        ErrorCheckObject();
    }

    public void SetDeckMemberData(HpUserDeck pUserDeck)
    {
        mbrThisCenterdListComponent = this.transform.GetComponent<HpCenteredList>();
        mbrThisCenterdListComponent.itemNum = c_MAX_DECK_MEMBER_NUM;
        mbrThisCenterdListComponent.Create();
        UpdateDeckMemberCenteredList(pUserDeck,null);
    }

    public void SetDeckMemberDataAndMotivations(HpUserDeck pUserDeck, List<HpMotivation> motivations)
    {
        mbrThisCenterdListComponent = this.transform.GetComponent<HpCenteredList>();
        mbrThisCenterdListComponent.itemNum = c_MAX_DECK_MEMBER_NUM;
        mbrThisCenterdListComponent.Create();
        UpdateDeckMemberCenteredList(pUserDeck, motivations);
    }

    //
    //  PRIVATE
    //

    void ErrorCheckObject()
    {
    }

    /*デッキメンバー情報を作成*/
    void UpdateDeckMemberCenteredList(HpUserDeck pUserDeck, List<HpMotivation> motivations)
    {
        List<HpScrollItem> list = mbrThisCenterdListComponent.GetListItems();
        HpUserCard[] cardArray = pUserDeck.GetCards();

        // The loop is bounded by the list's item count, not by the card array, so index i pairs
        // slot i with card i and, when a list is given, with motivations[i].
        for (int i = 0; i < list.Count; i++)
        {
            HpDeckMemberIconListItem item = list[i].GetComponent<HpDeckMemberIconListItem>();
            HpMotivation motivation = null;

            if (motivations == null)
            {
                motivation = new HpMotivation(100);
            }
            else
            {
                motivation = motivations[i];
            }


            item.UpdateItemUi(cardArray[i], motivation);
        }
    }
}
