/*
 * Holds the player's card list as the CARD user table. RequestAPI sends the cards request at once,
 * while AddApiCacheToCluster adds the same request to a cluster. Both clear the list and then
 * parse each response card into an HpUserCard. Lookups and limit-break updates match on the master
 * cardId, not the server id.
 */
using System.Collections.Generic;

public class HpUserCards : HpUserTableBase
{
	public List<HpUserCard> cards = new List<HpUserCard>();

    public HpUserCards()
    {
        eUserTable = HpDef.eUSERTABLE.CARD;
    }

	/// <summary>
	/// Appends without clearing. The two request paths clear first, so calling Parse directly on a
	/// filled list duplicates cards.
	/// </summary>
	public void Parse(HpResponseCards pResponseCards){
		for(int i = 0; i < pResponseCards.cards.Count; i++){
			HpResponseCard card = pResponseCards.cards[i];
			
			cards.Add(new HpUserCard(card));
		}
	}

	/// <summary>
	/// Returns the first card with this master cardId, or null if none has it.
	/// </summary>
	public HpUserCard SearchCardFromCardId(int sCardId){
		for(int i = 0; i < cards.Count; i++){
			if(cards[i].cardId == sCardId){
				return cards[i];
			}
		}
		return null;
	}	

	/// <summary>
	/// カードの限界突破カウント更新
	/// </summary>
	public void UpdateLimitBreakCount(int sCardId, HpResponseCard pCard){
		// There is no break, so every card sharing this master cardId gets the new count and a
		// fresh copy of the logs.
		for(int i = 0; i < cards.Count; i++){
			if(cards[i].cardId == sCardId){
				cards[i].limitBreakingsCount = pCard.limitBreakingsCount;
				cards[i].limitBreakingLogs.Clear();
                foreach (HpResponseLimitBreakingLogs log in pCard.limitBreakingLogs)
				{
                    cards[i].limitBreakingLogs.Add(new HpUserLimitBreakingLogs(log));
				}
			}
		}
	}

    /// <summary>
    /// 通信して取得
    /// </summary>
    public override void RequestAPI(System.Action pCbOnEnd)
    {
        HpRequestCards request = new HpRequestCards();
        request.user_id = HpDef.GetUserIDFromPersistent();
        HpAPIManager.ReqAPI<HpResponseCards>(HpAPIDef.eAPITYPE.GET_CARDS,
                                            delegate (HpResponseCards pResponse)
        {
            // The clear must come before Parse, which only appends.
            cards.Clear();
            Parse(pResponse);
            if (pCbOnEnd != null)
            {
                pCbOnEnd();
            }
        }, request);
    }

    /// <summary>
    /// 通信して取得
    /// </summary>
    public override void AddApiCacheToCluster(HpAPICacheCluster pCluster, System.Action pCbOnEnd)
    {
        HpRequestCards request = new HpRequestCards();
        request.user_id = HpDef.GetUserIDFromPersistent();
        // Only registers the request and callback in the cluster. The list changes when the
        // cluster runs it.
        pCluster.AddCache<HpResponseCards>(HpAPIDef.eAPITYPE.GET_CARDS,
                                            delegate (HpResponseCards pResponse)
        {
            cards.Clear();
            Parse(pResponse);
            if (pCbOnEnd != null)
            {
                pCbOnEnd();
            }
        }, request);
    }
}
