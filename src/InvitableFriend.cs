using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 可邀请的好友
/// </summary>
public class InvitableFriend
{
    /// <summary>
    /// 名字
    /// </summary>
    public string name;
    /// <summary>
    /// 用户id
    /// </summary>
    public string id;
    /// <summary>
    /// 头像地址
    /// </summary>
    public string avatarUrl;
    /// <summary>
    /// 是否发送邀请给此好友
    /// </summary>
    public bool shouldInvite = true;

    /// <summary>
    /// Every new friend starts with shouldInvite set to true. All friends are selected for inviting
    /// until it is cleared.
    /// </summary>
    public InvitableFriend(string id, string name, string avatarUrl)
    {
        this.id = id;
        this.name = name;
        this.avatarUrl = avatarUrl;
    }
}
