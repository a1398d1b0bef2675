namespace SpaceBuilder.Components
{
    /// <summary>
    /// 后台管理的链接地址
    /// The administration console's URLs.
    /// </summary>
    public sealed class ManagerUrls : ApplicationUrls
    {
        #region Singleton Pattern

        private static readonly ManagerUrls _defaultInstance = new ManagerUrls();

        private ManagerUrls()
        {
        }

        public static ManagerUrls Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region 首页和登录 Home and sign-in

        public string ManageHome()
        {
            return FormatUrl("Manage_Home");
        }

        public string ManageLogin()
        {
            return FormatUrl("Manage_Login");
        }

        #endregion

        #region 主菜单 Main menu

        public string MessageInbox()
        {
            return FormatUrl("Manage_MessageInbox");
        }

        public string NewsManage()
        {
            return FormatUrl("Manage_NewsManage");
        }

        public string ManageCommendedUsers()
        {
            return FormatUrl("Manage_ManageCommendedUsers");
        }

        public string PersonUserSearchResult()
        {
            return FormatUrl("Manage_PersonUserSearchResult");
        }

        public string EventSearchResult()
        {
            return FormatUrl("Manage_EventSearchResult");
        }

        public string ClubSearchResult()
        {
            return FormatUrl("Manage_ClubSearchResult");
        }

        public string ManageBlogThreads()
        {
            return FormatUrl("Manage_ManageBlogThreads");
        }

        public string ManageGalleryThreads()
        {
            return FormatUrl("Manage_ManageGalleryThreads");
        }

        public string ManageFiles()
        {
            return FormatUrl("Manage_ManageFiles");
        }

        public string ManageBookmarks()
        {
            return FormatUrl("Manage_ManageBookmarks");
        }

        public string ManageAdvertisings()
        {
            return FormatUrl("Manage_ManageAdvertisings");
        }

        public string SiteSettingAdmin()
        {
            return FormatUrl("Manage_SiteSettingAdmin");
        }

        #endregion
    }
}
