/*
 * Mirrors the friend ranking into CPlayerPrefs as parallel comma lists of avatar URLs and levels,
 * and sizes the shared avatar sprite array to match.
 */
using System.Collections.Generic;

public static class FaceController
{
    const string AVATARS = "friend_avatars", LEVELS = "friend_levels";

    public static void ChangeFriendLevels()
    {
        FriendRankManager rank = FriendRankManager.instance;
        if (rank != null && rank.isDataLoadSuccess())
        {
            List<string> urls = new List<string>(), levels = new List<string>();
            for (int i = 0; i < rank.getItemCount(); i++)
            {
                FriendRankData.FriendRankItem item = rank.getFriendRankItem(i);
                if (item == null || string.IsNullOrEmpty(item.picture)) continue;
                // Commas inside a URL are encoded so that the joined list splits back into the
                // same entries.
                urls.Add(item.picture.Replace(",", "%2C"));
                levels.Add(item.level.ToString());
            }
            string urlText = string.Join(",", urls);
            // A changed URL list drops every cached sprite, since the indexes may now belong to
            // other friends.
            if (urlText != GetFriendAvatarUrls()) CGameState.friendAvatars = new UnityEngine.Sprite[urls.Count];
            CPlayerPrefs.SetString(AVATARS, urlText);
            CPlayerPrefs.SetString(LEVELS, string.Join(",", levels));
        }
        int count = CUtils.BuildListFromString<string>(GetFriendAvatarUrls()).Count;
        // Grows the array to the stored count, which also covers runs where the ranking did not
        // load; it never shrinks here.
        if (CGameState.friendAvatars.Length < count) System.Array.Resize(ref CGameState.friendAvatars, count);
    }

    public static string GetFriendAvatarUrls() { return CPlayerPrefs.GetString(AVATARS, string.Empty); }
    public static string GetFriendLevels() { return CPlayerPrefs.GetString(LEVELS, string.Empty); }
}
