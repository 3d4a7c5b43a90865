/*
 * Models one five-slot card deck that is stored in one of two ways. For the player's own deck,
 * only card ids are kept, and each read resolves them through HpUserData.FindUserCardByID, so
 * reads follow the current card table. For another user's deck, the card objects are built from
 * the response and kept directly. mbrIsFriend, set in the constructor from the deck's user id,
 * selects the path in every getter and setter.
 */
using System.Linq;
using UnityEngine;

public class HpUserDeck
{
    public ulong id;

    public uint userId;

    public int num;

    public string name = string.Empty;

    /// <summary>
    /// Five slots; slot 2 is read as the center card.
    /// </summary>
    private ulong[] cardIds = new ulong[5];

    private HpUserCard[] cards = new HpUserCard[5];

    // - デッキがフレンドの場合 true
    private bool mbrIsFriend = false;

    public HpUserDeck()
    {
    }

    public HpUserDeck(HpResponseDecksSub pResponseDeck)
    {
        id = pResponseDeck.id;
        userId = pResponseDeck.userId;
        num = pResponseDeck.num;
        name = pResponseDeck.name;

        // Any deck whose owner differs from the current user is treated as a friend deck.
        if (userId != HpDef.GetUserID())
        {
            mbrIsFriend = true;
        }

        // Writes slot i directly, so the response must carry at most five cards.
        for (int i = 0; i < pResponseDeck.cards.Count; i++)
        {
            var pCardTmp = pResponseDeck.cards[i];
            if (!mbrIsFriend)
            {
                cardIds[i] = pCardTmp.id;
            }
            else
            {
                var card = new HpUserCard();
                if (pCardTmp.cardId != 0) // 空データ(カード未設定)の場合の対応
                {
                    var mstCard = HpDef.GetMasterCardByCardID(pCardTmp.cardId);
                    // Pairs the card with the response character whose id matches the master
                    // card's character id.
                    var mstChr =
                        pResponseDeck.characters.FirstOrDefault(pCharacter => pCharacter.characterId == mstCard.characterId);
                    card = new HpUserCard(pCardTmp, mstChr);
                }
                cards[i] = card;
            }
        }
    }

    public void SetCards(HpUserCard[] pCards)
    {
        if (mbrIsFriend)
        {
            cards = pCards;
        }
        // Ids are updated for both kinds of deck; for an own deck they are the only card data
        // kept.
        cardIds = pCards.Select(pCard => pCard.id).ToArray();
    }

    public HpUserCard[] GetCards()
    {
        if (mbrIsFriend)
        {
            return cards;
        }
        else
        {
            return new HpUserCard[]
            {
                HpUserData.FindUserCardByID(cardIds[0]),
                HpUserData.FindUserCardByID(cardIds[1]),
                HpUserData.FindUserCardByID(cardIds[2]),
                HpUserData.FindUserCardByID(cardIds[3]),
                HpUserData.FindUserCardByID(cardIds[4])
            };
        }
    }

    public int GetCardsCount()
    {
        if (mbrIsFriend)
        {
            return cards.Length;
        }
        else
        {
            return cardIds.Length;
        }
    }

    public void SetCard(int sIndex, HpUserCard pCard)
    {
        if (mbrIsFriend)
        {
            cards[sIndex] = pCard;
        }
        cardIds[sIndex] = pCard.id;
    }

    public HpUserCard GetCard(int sIndex)
    {
        if (mbrIsFriend)
        {
            return cards[sIndex];
        }
        return HpUserData.FindUserCardByID(cardIds[sIndex]);
    }

    /// <summary>
    /// 中央カード(=パートナーカード)
    /// </summary>
    public HpUserCard GetCenterCard()
    {
        if (cards.Length < 2)
            return null;

        return GetCard(2);
    }

    public int GetCenterCharaId()
    {
        var card = GetCenterCard();
        if (null == card)
        {
            return 0;
        }
        return card.GetUserCharacter().characterId;
    }

    public HpUserDeck Clone()
    {
        // The clone's mbrIsFriend stays false, so its getters resolve cards by id through
        // HpUserData even when this deck is a friend deck. The copied card objects stored in its
        // cards array are not read by those getters.
        HpUserDeck userDeckClone = new HpUserDeck
        {
            id = id,
            userId = userId,
            num = num,
            name = name
        };

        var userCards = GetCards();
        for (int i = 0; i < userCards.Length; i++)
        {
            var userCard = userCards[i];
            userDeckClone.cards[i] = userCard.Clone();
            userDeckClone.cardIds[i] = userCard.id;
        }
        return userDeckClone;
    }
}
