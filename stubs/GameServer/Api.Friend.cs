// Stand-in for the game's server: the friend endpoints (HpAPIDef.s_REQUEST_METHOD_AND_URL), answered with the
// client's own response classes from the user state. Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    sealed partial class Api
    {
        // A request is kept on both users: the sender's FriendRequestsSent and the receiver's FriendRequestsReceived;
        // an accepted one moves both into Friends. The friendship of two users has one id, made of their ids.
        partial void RouteFriend()
        {
            Route("GET", "api/user/friendships/requested/count", c => new HpResponseFriendRequestedCount { requestedFriendshipsCount = c.User.FriendRequestsReceived.Count });
            Route("GET", "api/user/friendships", c => FriendLists(c.User));
            Route("POST", "api/user/friendships", c => RequestFriend(c.User, c.Read<HpRequestFriendRequest>().friendId));
            Route("PUT", @"api/user/friendships/(\d+)", c => AcceptFriend(c.User, ulong.Parse(c.Match.Groups[1].Value)));
            Route("DELETE", @"api/user/friendships/(\d+)", c => DeleteFriend(c.User, ulong.Parse(c.Match.Groups[1].Value)));
            Route("GET", @"api/users/(\d+)", c => store.FindUser(uint.Parse(c.Match.Groups[1].Value)) is User other
                ? FriendDetail(c.User, other) : Answer.Error(404, "CANCEL", "No producer has this ID."));
        }

        static ulong FriendshipId(User a, User b) => (ulong)Math.Min(a.Id, b.Id) * 1000000UL + Math.Max(a.Id, b.Id);

        // The friendship's other user, when the id is one of this user's.
        User FriendshipOther(User u, ulong friendshipId)
        {
            uint low = (uint)(friendshipId / 1000000UL), high = (uint)(friendshipId % 1000000UL);
            return low == u.Id ? store.FindUser(high) : high == u.Id ? store.FindUser(low) : null;
        }

        // The friends a user may have at his level (levels master).
        static int FriendsMax(User u) => MasterRows("levels").Where(r => Int(r, "level") <= u.Level).Select(r => Int(r, "friendsCountMax")).LastOrDefault();

        HpResponseFriend FriendLists(User u)
        {
            HpResponseFriendship Of(uint id)
            {
                var other = store.FindUser(id);
                return new HpResponseFriendship { id = FriendshipId(u, other), createdAt = u.FriendsSince.GetValueOrDefault(id), friend = FriendInfo(u, other) };
            }
            return new HpResponseFriend
            {
                approvedFriendships = u.Friends.Select(Of).ToList(),
                requestedFriendships = u.FriendRequestsReceived.Select(Of).ToList(),
                requestingFriendships = u.FriendRequestsSent.Select(Of).ToList(),
            };
        }

        // The profile of another user as the list shows it: the centre (third) card of his friend deck, its idol and her fans.
        HpResponseFriendInfo FriendInfo(User u, User other)
        {
            var info = new HpResponseFriendInfo();
            Profile(info, u, other);
            var deck = FriendDeck(other);
            info.centerCard = deck.cards.Count > 2 ? deck.cards[2] : new HpResponseCard();
            info.centerCharacter = FanCharacters(other, Characters(other)).FirstOrDefault(ch => ch.characterId == store.CardCharacter.GetValueOrDefault(info.centerCard.cardId)) ?? new HpResponseCharacter();
            return info;
        }

        HpResponseFriendDetail FriendDetail(User u, User other)
        {
            var detail = new HpResponseFriendDetail
            {
                friendship =
                {
                    id = other.Id == u.Id ? 0 : FriendshipId(u, other),
                    isRequesting = u.FriendRequestsSent.Contains(other.Id),
                    isRequested = u.FriendRequestsReceived.Contains(other.Id),
                },
                deckFriend = FriendDeck(other),
                deckMyDesk = DeckOf(other, Decks(other).First(d => d.Kind == "myDesk")),
            };
            Profile(detail, u, other);
            return detail;
        }

        void Profile(HpResponseFriendInfoBase info, User u, User other)
        {
            info.id = other.Id; info.name = other.Name; info.level = other.Level; info.exp = other.Exp; info.comment = other.Comment ?? "";
            info.lastLoginedAt = other.LastLoginAt; info.isFriend = u.Friends.Contains(other.Id);
            info.configuredMedals = ConfiguredMedals(other).Select(m => new HpResponseMedal { id = m, num = Medals(other).GetValueOrDefault(m) }).ToArray();
        }

        // The deck others see: the user's first unit.
        HpResponseDecksSub FriendDeck(User u) => DeckOf(u, Decks(u).First(d => d.Kind == "main"));

        object RequestFriend(User u, uint friendId)
        {
            var other = store.FindUser(friendId);
            if (other == null) return Answer.Error(404, "CANCEL", "No producer has this ID.");
            if (other.Id == u.Id) return Answer.Error(400, "CANCEL", "You cannot send a request to yourself.");
            if (u.Friends.Contains(other.Id)) return Answer.Error(400, "CANCEL", other.Name + " is already your colleague.");
            if (u.FriendRequestsSent.Contains(other.Id)) return Answer.Error(400, "CANCEL", "You have already sent " + other.Name + " a request.");
            if (u.FriendRequestsReceived.Contains(other.Id)) return Answer.Error(400, "CANCEL", other.Name + " has already sent you a request.");
            if (u.Friends.Count >= FriendsMax(u)) return Answer.Error(400, "CANCEL", "Your colleague list is full.");
            u.FriendRequestsSent.Add(other.Id);
            other.FriendRequestsReceived.Add(u.Id);
            u.FriendsSince[other.Id] = other.FriendsSince[u.Id] = Now;
            return FriendDetail(u, other);
        }

        object AcceptFriend(User u, ulong friendshipId)
        {
            var other = FriendshipOther(u, friendshipId);
            if (other == null || !u.FriendRequestsReceived.Contains(other.Id)) return Answer.Error(404, "CANCEL", "The request is no longer there.");
            if (u.Friends.Count >= FriendsMax(u)) return Answer.Error(400, "CANCEL", "Your colleague list is full.");
            if (other.Friends.Count >= FriendsMax(other)) return Answer.Error(400, "CANCEL", other.Name + "'s colleague list is full.");
            u.FriendRequestsReceived.Remove(other.Id);
            other.FriendRequestsSent.Remove(u.Id);
            u.Friends.Add(other.Id);
            other.Friends.Add(u.Id);
            u.FriendsSince[other.Id] = other.FriendsSince[u.Id] = Now;
            return FriendDetail(u, other);
        }

        // A request sent is cancelled, one received refused, a friend removed: on both users.
        object DeleteFriend(User u, ulong friendshipId)
        {
            var other = FriendshipOther(u, friendshipId);
            if (other == null || !(u.Friends.Contains(other.Id) || u.FriendRequestsSent.Contains(other.Id) || u.FriendRequestsReceived.Contains(other.Id)))
                return Answer.Error(404, "CANCEL", "The request is no longer there.");
            foreach (var (a, b) in new[] { (u, other), (other, u) })
            {
                a.Friends.Remove(b.Id);
                a.FriendRequestsSent.Remove(b.Id);
                a.FriendRequestsReceived.Remove(b.Id);
                a.FriendsSince.Remove(b.Id);
            }
            return FriendDetail(u, other);
        }
    }
}
