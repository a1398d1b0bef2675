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
        /// 用户空间中的某个栏目
        /// A section of the user's space.
        /// </summary>
        public string UserChannelHome(int userID, UserDomainMenuType menuType)
        {
            return FormatUrl("User_ChannelHome", userID, (int)menuType);
        }
    }
}
