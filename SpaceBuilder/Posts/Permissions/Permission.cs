using System;

namespace SpaceBuilder.Posts.Permissions
{
    /// <summary>
    /// 权限项：每一项是权限掩码中的一位。文件库和相册的所有者权限使用的名称（ReadForum、
    /// CreateThreads、EditPost 等）是通用权限项的别名，与之相同
    /// The permission items, one bit each in a permission mask. The names that the file and photo
    /// galleries' owner permissions use (ReadForum, CreateThreads, EditPost and the like) are
    /// other names of the general items, equal to them.
    /// </summary>
    [Flags]
    public enum Permission : long
    {
        Undefined = 0,

        #region 浏览 Viewing
        View = 1L << 0,
        Read = 1L << 1,
        ReadForum = View,
        ViewPost = View,
        ListSection = View,
        ListPost = View,
        ListPostAttachment = View,
        Download = 1L << 7,
        #endregion

        #region 发表 Posting
        Post = 1L << 10,
        Reply = 1L << 11,
        CreatePosts = Reply,
        CreateThreads = Post,
        Attachment = 1L << 14,
        LocalAttachment = 1L << 15,
        CreatePostAttachment = Post,
        Vote = 1L << 17,
        VoteInPolls = Vote,
        CreatePoll = 1L << 19,
        #endregion

        #region 编辑和删除 Editing and deleting
        Edit = 1L << 20,
        EditPost = Edit,
        EditPosts = Edit,
        EditOthers = 1L << 23,
        Delete = 1L << 24,
        DeletePost = Delete,
        DeletePosts = Delete,
        DeleteThreads = Delete,
        DeletePostAttachment = Delete,
        #endregion

        #region 管理 Managing
        Sticky = 1L << 30,
        Announcement = 1L << 31,
        Moderate = 1L << 32,
        ManageSection = Administer,
        AdminSectionPermissions = Administer,
        AdminSectionProperties = Administer,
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
