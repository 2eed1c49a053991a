/*
 * Serializable data for a friend ranking response: data holds the player's own entry, a list of
 * ranked entries and a total count.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FriendRankData : NetInfo
{
    public FriendRankInfo data;

    [Serializable]
    public class FriendRankInfo
    {
        public FriendRankItem me;
        public List<FriendRankItem> rankList;
        public int total;
    }

    [Serializable]
    public class FriendRankItem
    {
        public string userId;
        public string picture;
        public int level;
        public int num;
    }
}
