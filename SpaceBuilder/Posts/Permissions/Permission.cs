using System;

namespace SpaceBuilder.Posts.Permissions
{
    /// <summary>
    /// 权限项：每一项是权限掩码中的一位
    /// The permission items, one bit each in a permission mask.
    /// </summary>
    [Flags]
    public enum Permission : long
    {
        Undefined = 0,

        #region 浏览 Viewing
        View = 1L << 0,
        Read = 1L << 1,
        ReadForum = 1L << 2,
        ViewPost = 1L << 3,
        ListSection = 1L << 4,
        ListPost = 1L << 5,
        ListPostAttachment = 1L << 6,
        Download = 1L << 7,
        #endregion

        #region 发表 Posting
        Post = 1L << 10,
        Reply = 1L << 11,
        CreatePosts = 1L << 12,
        CreateThreads = 1L << 13,
        Attachment = 1L << 14,
        LocalAttachment = 1L << 15,
        CreatePostAttachment = 1L << 16,
        Vote = 1L << 17,
        VoteInPolls = 1L << 18,
        CreatePoll = 1L << 19,
        #endregion

        #region 编辑和删除 Editing and deleting
        Edit = 1L << 20,
        EditPost = 1L << 21,
        EditPosts = 1L << 22,
        EditOthers = 1L << 23,
        Delete = 1L << 24,
        DeletePost = 1L << 25,
        DeletePosts = 1L << 26,
        DeleteThreads = 1L << 27,
        DeletePostAttachment = 1L << 28,
        #endregion

        #region 管理 Managing
        Sticky = 1L << 30,
        Announcement = 1L << 31,
        Moderate = 1L << 32,
        ManageSection = 1L << 33,
        AdminSectionPermissions = 1L << 34,
        AdminSectionProperties = 1L << 35,
        Administer = 1L << 36,
        SystemAdminister = 1L << 37
        #endregion
    }

    /// <summary>
    /// 权限项的设置：允许、拒绝或未设置
    /// How a permission item is set: allowed, denied or not set.
    /// </summary>
    public enum AccessControlEntry
    {
        NotSet = 0,
        Allow = 1,
        Deny = 2
    }
}
