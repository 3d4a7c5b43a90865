/*
 * Response with two friend-info lists, friends and supporters, each starting empty.
 */
using System;
using System.Collections.Generic;


// レスポンスクラス
[Serializable]
public class HpResponseSaikoLiveGuests
{
    public List<HpResponseFriendInfo> friends = new List<HpResponseFriendInfo>();
    public List<HpResponseFriendInfo> supporters = new List<HpResponseFriendInfo>();
}
