namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户空间的菜单；同一值有几个名字，是各处调用的叫法
    /// The menus of a user's domain; several names stand for one value, as the callers name it.
    /// </summary>
    public enum UserDomainMenuType
    {
        /// <summary>首页 The home page</summary>
        Home = 0,
        UserChannelHome = Home,

        /// <summary>活动 Events</summary>
        Events = 1,
        Event = Events,
        MyEvents = Events,

        /// <summary>博客 The blog</summary>
        Blog = 2,

        /// <summary>站内短消息 Private messages</summary>
        PrivateMessage = 3,

        /// <summary>用户的空间（首页） The user's space, its home page</summary>
        Space = Home,

        /// <summary>圈子 Clubs</summary>
        Clubs = 4,

        /// <summary>网摘 Bookmarks</summary>
        Bookmarks = 5,
        Bookmark = Bookmarks,

        /// <summary>相册 The photo gallery</summary>
        Gallery = 6,
        GalleryThreads = Gallery,

        /// <summary>论坛帖子 Forum posts</summary>
        Posts = 7
    }
}
