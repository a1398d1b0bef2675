namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户空间的链接地址
    /// The URLs of users' own spaces.
    /// </summary>
    public sealed class UserUrls : ApplicationUrls
    {
        #region Singleton Pattern

        private static readonly UserUrls _defaultInstance = new UserUrls();

        private UserUrls()
        {
        }

        public static UserUrls Instance()
        {
            return _defaultInstance;
        }

        #endregion

        /// <summary>
        /// 用户博客的首页
        /// The home page of the user's weblog.
        /// </summary>
        public string UserProfile(string userName, UserType userType)
        {
            return FormatUrl("User_Profile", userName, (int)userType);
        }

        public string BlogHome(string applicationKey)
        {
            return FormatUrl("User_BlogHome", applicationKey);
        }

        /// <summary>
        /// 用户相册的首页
        /// The home page of the user's photo gallery.
        /// </summary>
        public string ViewGallery(string applicationKey)
        {
            return FormatUrl("User_ViewGallery", applicationKey);
        }

        /// <summary>
        /// 用户空间的首页，menuType 为打开的菜单
        /// The home page of the user's domain, with the given menu open.
        /// </summary>
        public string UserChannelHome(int userID, UserDomainMenuType menuType)
        {
            return FormatUrl("User_ChannelHome", userID, (int)menuType);
        }

        /// <summary>
        /// 用户的活动：isOwner 为 true 时是发起的活动，否则是参与的活动
        /// The user's events: those started when isOwner, else those joined.
        /// </summary>
        public string ManageMyEvents(string userName, bool isOwner)
        {
            return FormatUrl("User_ManageMyEvents", userName, isOwner);
        }

        /// <summary>
        /// 用户的圈子：isSponsor 为 true 时是创建的圈子，否则是参与的圈子
        /// The user's clubs: those created when isSponsor, else those joined.
        /// </summary>
        public string ManageMyClubs(string userName, bool isSponsor)
        {
            return FormatUrl("User_ManageMyClubs", userName, isSponsor);
        }

        /// <summary>
        /// 用户的论坛主题：isOwner 为 true 时是发起的，否则是参与的
        /// The user's forum threads: those started when isOwner, else those joined.
        /// </summary>
        public string ManageMyForums(string userName, bool isOwner)
        {
            return FormatUrl("User_ManageMyForums", userName, isOwner);
        }

        /// <summary>
        /// 申请加入圈子
        /// Applies to join the club.
        /// </summary>
        public string ApplyClubMember(int clubID)
        {
            return FormatUrl("User_ApplyClubMember", clubID);
        }

        /// <summary>
        /// 用户空间的首页
        /// The home page of the user's domain.
        /// </summary>
        public string UserHome(User user)
        {
            return FormatUrl("User_Profile", user.UserName);
        }
    }
}
