/*
 * Builds the links to the administration console's pages. One shared instance is handed out. Each
 * method passes a fixed key of the form "Manage_" plus a page name, with any IDs or text, to the
 * inherited FormatUrl and returns its result unchanged. Methods that take free text URL-encode it
 * first, and IDs and enum values go in as plain ints. The class keeps no state of its own besides
 * that one instance.
 */
namespace SpaceBuilder.Components
{
    /// <summary>
    /// 后台管理的链接地址
    /// The administration console's URLs.
    /// </summary>
    public sealed class ManagerUrls : ApplicationUrls
    {
        #region Singleton Pattern

        /// <summary>
        /// Created once, when the type is initialized; the runtime runs that initializer a single
        /// time, so every caller shares this object with no locking here.
        /// </summary>
        private static readonly ManagerUrls _defaultInstance = new ManagerUrls();

        /// <summary>
        /// Private, so no other code can create a second instance; Instance is the only way to get
        /// one.
        /// </summary>
        private ManagerUrls()
        {
        }

        /// <summary>
        /// Returns the same object on every call.
        /// </summary>
        public static ManagerUrls Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region 首页和登录 Home and sign-in

        /// <summary>
        /// The key strings are passed exactly as written, so renaming one, for example
        /// "Manage_Home", changes which entry FormatUrl is asked for.
        /// </summary>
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

        #region 用户 Users

        /// <summary>
        /// The user ID is the only argument passed with the key; the user links from here down to
        /// DeleteUser all take the ID the same way.
        /// </summary>
        public string AwardOrPunishUserPoint(int userID)
        {
            return FormatUrl("Manage_AwardOrPunishUserPoint", userID);
        }

        public string UserRolesEditor(int userID)
        {
            return FormatUrl("Manage_UserRolesEditor", userID);
        }

        public string EditPersonUser(int userID)
        {
            return FormatUrl("Manage_EditPersonUser", userID);
        }

        public string ResetPassword(int userID)
        {
            return FormatUrl("Manage_ResetPassword", userID);
        }

        /// <summary>
        /// Only builds the link to the delete page; calling it deletes nothing.
        /// </summary>
        public string DeleteUser(int userID)
        {
            return FormatUrl("Manage_DeleteUser", userID);
        }

        public string ManageUserRanks()
        {
            return FormatUrl("Manage_ManageUserRanks");
        }

        /// <summary>
        /// 编辑用户等级；rank 为 -1 时添加
        /// Edits a user rank; -1 adds one.
        /// </summary>
        public string EditUserRank(int rank)
        {
            // The rank is passed through unchanged, so EditUserRank(-1) asks for the add form and
            // EditUserRank(3) for rank 3.
            return FormatUrl("Manage_EditUserRank", rank);
        }

        public string ManageUserRankTypes()
        {
            return FormatUrl("Manage_ManageUserRankTypes");
        }

        /// <summary>
        /// 某一组积分项（CategoryOfPoint）
        /// The point items of a group (CategoryOfPoint).
        /// </summary>
        public string ManagePointItems(int category)
        {
            // Takes the CategoryOfPoint value as an int, so callers cast the enum before calling.
            return FormatUrl("Manage_ManagePointItems", category);
        }

        public string EditPointItem(int itemID)
        {
            return FormatUrl("Manage_EditPointItem", itemID);
        }

        #endregion

        #region 消息 Messages

        /// <summary>
        /// 给用户发消息
        /// Sends a message to the user.
        /// </summary>
        public string CreateMessage(string userName)
        {
            // The name is URL-encoded before formatting, so spaces, '&', '?' or '/' in it cannot
            // split the path or query; for example "a b&c" goes in as "a+b%26c".
            return FormatUrl("Manage_CreateMessage", System.Web.HttpUtility.UrlEncode(userName));
        }

        public string ShowMessage(int threadID)
        {
            return FormatUrl("Manage_ShowMessage", threadID);
        }

        public string MessageOutbox()
        {
            return FormatUrl("Manage_MessageOutbox");
        }

        #endregion

        #region 交易 Trades

        /// <summary>
        /// 交易记录：支付方式（PayType）和交易组（TradeStatusGroup）
        /// The trade records of a payment type (PayType) and status group (TradeStatusGroup).
        /// </summary>
        public string ManageTradeRecords(int payType, int tradeStatusGroup)
        {
            // Both arguments are ints rather than the PayType and TradeStatusGroup enums and go in
            // this order, so swapping them still compiles but builds a link with the other filter.
            return FormatUrl("Manage_ManageTradeRecords", payType, tradeStatusGroup);
        }

        public string ShowTradeRecord(string orderNumber)
        {
            // Order numbers are text, so they are URL-encoded in the same way as the user name in
            // CreateMessage.
            return FormatUrl("Manage_ShowTradeRecord", System.Web.HttpUtility.UrlEncode(orderNumber));
        }

        #endregion

        #region 资讯 News

        public string NewsCategoryEdit(int categoryID)
        {
            return FormatUrl("Manage_NewsCategoryEdit", categoryID);
        }

        public string NewsEdit(int newsID)
        {
            return FormatUrl("Manage_NewsEdit", newsID);
        }

        #endregion

        #region 其他：广告和友情链接 Other: advertisements and site links

        /// <summary>
        /// 编辑广告；0 时添加
        /// Edits an advertisement; 0 adds one.
        /// </summary>
        public string EditAdvertising(int advertisingID)
        {
            // 0 is passed on like any other ID; that value is what tells the page to add rather
            // than edit.
            return FormatUrl("Manage_EditAdvertising", advertisingID);
        }

        public string ManageAdvertisingPositions()
        {
            return FormatUrl("Manage_ManageAdvertisingPositions");
        }

        public string SiteLinkManage()
        {
            return FormatUrl("Manage_SiteLinkManage");
        }

        /// <summary>
        /// 编辑友情链接；0 时添加
        /// Edits a site link; 0 adds one.
        /// </summary>
        public string SiteLinkOperate(int linkID)
        {
            // Uses the same 0-means-add rule as EditAdvertising.
            return FormatUrl("Manage_SiteLinkOperate", linkID);
        }

        public string SiteLinkCategoryManage()
        {
            return FormatUrl("Manage_SiteLinkCategoryManage");
        }

        /// <summary>
        /// 编辑友情链接类别；0 时添加
        /// Edits a link category; 0 adds one.
        /// </summary>
        public string SiteLinkCategoryOperate(int categoryID)
        {
            // Uses the same 0-means-add rule as EditAdvertising.
            return FormatUrl("Manage_SiteLinkCategoryOperate", categoryID);
        }

        #endregion

        #region 设置 Settings

        public string ManageAreas()
        {
            return FormatUrl("Manage_ManageAreas");
        }

        public string EditArea(int areaID)
        {
            return FormatUrl("Manage_EditArea", areaID);
        }

        /// <summary>
        /// 在这个地区下添加地区
        /// Adds an area under this one.
        /// </summary>
        public string AddChildArea(int parentID)
        {
            // parentID is the area that the new one will sit under, not an ID for the new area;
            // EditArea takes the area's own ID instead.
            return FormatUrl("Manage_AddChildArea", parentID);
        }

        public string EmoticonsManage()
        {
            return FormatUrl("Manage_EmoticonsManage");
        }

        public string CreateEmoticon()
        {
            return FormatUrl("Manage_CreateEmoticon");
        }

        public string UpdateEmoticon(int smileyID)
        {
            // The smiley ID picks the emoticon to update; CreateEmoticon takes no ID because the
            // new one has none yet.
            return FormatUrl("Manage_UpdateEmoticon", smileyID);
        }

        public string ManageCensorShips()
        {
            return FormatUrl("Manage_ManageCensorShips");
        }

        public string CreateCensorShip()
        {
            return FormatUrl("Manage_CreateCensorShip");
        }

        public string UpdateCensorShip(string word)
        {
            // The filtered word itself identifies the entry, so it is URL-encoded; a word such as
            // "a&b" goes in as "a%26b".
            return FormatUrl("Manage_UpdateCensorShip", System.Web.HttpUtility.UrlEncode(word));
        }

        public string TasksReport()
        {
            return FormatUrl("Manage_TasksReport");
        }

        public string VersionReport()
        {
            return FormatUrl("Manage_VersionReport");
        }

        /// <summary>
        /// 后台的站点地图：全部管理页面的链接
        /// The console's site map: links to all its pages.
        /// </summary>
        public string SiteMap()
        {
            return FormatUrl("Manage_SiteMap");
        }

        /// <summary>
        /// 积分规则：各项操作的积分（即积分项）
        /// The point rules: the points of each action, which are the point items.
        /// </summary>
        public string ManagePointRules()
        {
            return FormatUrl("Manage_ManagePointRules");
        }

        /// <summary>
        /// 重建全文搜索的索引
        /// Rebuilds the full-text search's indexes.
        /// </summary>
        public string RebuildIndex()
        {
            // Returns the link to the rebuild page; calling this method starts no rebuild.
            return FormatUrl("Manage_RebuildIndex");
        }

        #endregion

        #region 资讯、推荐、圈子、活动、博客、网摘、相册、文件 News, commendations, clubs, events, blogs, bookmarks, galleries, files

        public string NewsCategoryManage()
        {
            return FormatUrl("Manage_NewsCategoryManage");
        }

        public string ManageCommendedUserTypes()
        {
            return FormatUrl("Manage_ManageCommendedUserTypes");
        }

        public string CreateCommendedUserType()
        {
            return FormatUrl("Manage_CreateCommendedUserType");
        }

        public string UpdateCommendedUserType(int typeID)
        {
            // typeID names a commendation type, while UpdateCommendedUser below takes a single
            // commendation's ID, so the two ints must not be mixed up.
            return FormatUrl("Manage_UpdateCommendedUserType", typeID);
        }

        public string UpdateCommendedUser(int commendID)
        {
            return FormatUrl("Manage_UpdateCommendedUser", commendID);
        }

        public string ManageCommendedItems()
        {
            return FormatUrl("Manage_ManageCommendedItems");
        }

        public string UpdateCommendedItem(int commendID)
        {
            return FormatUrl("Manage_UpdateCommendedItem", commendID);
        }

        public string ManageCommendedItemTypes()
        {
            return FormatUrl("Manage_ManageCommendedItemTypes");
        }

        public string CreateCommendedItemType()
        {
            return FormatUrl("Manage_CreateCommendedItemType");
        }

        public string UpdateCommendedItemType(int typeID)
        {
            return FormatUrl("Manage_UpdateCommendedItemType", typeID);
        }

        public string ManageClubCategories()
        {
            return FormatUrl("Manage_ManageClubCategories");
        }

        public string AddRootClubCategory()
        {
            return FormatUrl("Manage_AddRootClubCategory");
        }

        public string AddChildClubCategory(int parentID)
        {
            // Root categories need no argument; a child category takes its parent's ID, and
            // EditClubCategory takes the category's own ID. The event category links follow the
            // same pattern.
            return FormatUrl("Manage_AddChildClubCategory", parentID);
        }

        public string EditClubCategory(int categoryID)
        {
            return FormatUrl("Manage_EditClubCategory", categoryID);
        }

        public string ManageEventCategories()
        {
            return FormatUrl("Manage_ManageEventCategories");
        }

        public string AddRootEventCategory()
        {
            return FormatUrl("Manage_AddRootEventCategory");
        }

        public string AddChildEventCategory(int parentID)
        {
            return FormatUrl("Manage_AddChildEventCategory", parentID);
        }

        public string EditEventCategory(int categoryID)
        {
            return FormatUrl("Manage_EditEventCategory", categoryID);
        }

        public string ManageBlogPosts()
        {
            return FormatUrl("Manage_ManageBlogPosts");
        }

        public string ManageBookmarkComments()
        {
            return FormatUrl("Manage_ManageBookmarkComments");
        }

        public string ManageGalleryPosts()
        {
            return FormatUrl("Manage_ManageGalleryPosts");
        }

        public string ManageFileComments()
        {
            // Like every method here, this returns only the formatted URL and changes nothing.
            return FormatUrl("Manage_ManageFileComments");
        }

        #endregion
    }
}
