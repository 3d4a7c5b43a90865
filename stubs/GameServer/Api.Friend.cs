// Stand-in for the game's server: the friend endpoints (HpAPIDef.s_REQUEST_METHOD_AND_URL), answered with the
// client's own response classes from the user state. Plain replacement.
namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteFriend()
        {
            Route("GET", "api/user/friendships/requested/count", c => new HpResponseFriendRequestedCount { requestedFriendshipsCount = c.User.FriendRequestsReceived.Count });
        }
    }
}
