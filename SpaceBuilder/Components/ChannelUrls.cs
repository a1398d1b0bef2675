/*
 * Builds the links of the site-wide channel pages, each method naming one entry of SiteUrls.config
 * and passing its arguments to the inherited FormatUrl. FormatUrl finds the pattern by name
 * ignoring case, fills its placeholders in order with string.Format, and turns a leading "~/" into
 * the application's virtual path. A name missing from the file raises an SBException. Every caller
 * goes through the single instance from Instance(), which keeps no state of its own, so each
 * result depends only on the arguments and the cached configuration.
 */
using TunyNet.Utils;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 频道（全站的博客、相册、圈子、活动、资讯、搜索等栏目）的链接地址
    /// The URLs of the channels: the site-wide pages of blogs, photos, clubs, events, news,
    /// search and the rest.
    /// </summary>
    public sealed class ChannelUrls : ApplicationUrls
    {
        #region Singleton Pattern

        /// <summary>
        /// Created when the class is first used; together with the private constructor it is the
        /// only instance.
        /// </summary>
        private static readonly ChannelUrls _defaultInstance = new ChannelUrls();

        private ChannelUrls()
        {
        }

        public static ChannelUrls Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region 频道首页 Channel home pages

        /// <summary>
        /// With no arguments FormatUrl skips string.Format, so any braces in these patterns stay as
        /// written.
        /// </summary>
        public string BlogHome() { return FormatUrl("Channel_BlogHome"); }
        public string PhotoHome() { return FormatUrl("Channel_PhotoHome"); }
        public string BookmarkHome() { return FormatUrl("Channel_BookmarkHome"); }
        public string FriendHome() { return FormatUrl("Channel_FriendHome"); }
        public string NewsHome() { return FormatUrl("Channel_NewsHome"); }
        public string ClubHome() { return FormatUrl("Channel_ClubHome"); }
        public string EventHome() { return FormatUrl("Channel_EventHome"); }

        #endregion

        #region 博客、相册和网摘 Blogs, photos and bookmarks

        /// <summary>
        /// Tag names are URL-encoded before going into the pattern, so a name with spaces or
        /// slashes stays one part of the URL; numeric IDs go in unencoded.
        /// </summary>
        public string ListWebLogPostsByTag(string tagName) { return FormatUrl("Channel_ListWebLogPostsByTag", WebUtils.UrlEncode(tagName)); }
        public string ListPicturesByTag(string tagName) { return FormatUrl("Channel_ListPicturesByTag", WebUtils.UrlEncode(tagName)); }
        public string ShowBookmark(int bookmarkID) { return FormatUrl("Channel_ShowBookmark", bookmarkID); }
        public string UpdateBookmark(int bookmarkID) { return FormatUrl("Channel_UpdateBookmark", bookmarkID); }

        #endregion

        #region 资讯 News

        public string NewsList(int categoryID) { return FormatUrl("Channel_NewsList", categoryID); }
        public string NewsShow(int newsID) { return FormatUrl("Channel_NewsShow", newsID); }

        #endregion

        #region 圈子 Clubs

        public string ClubList() { return FormatUrl("Channel_ClubList"); }
        public string ClubCategories() { return FormatUrl("Channel_ClubCategories"); }
        public string ClubAreas() { return FormatUrl("Channel_ClubAreas"); }
        public string CreateClub() { return FormatUrl("Channel_CreateClub"); }
        /// <summary>
        /// The number is put in as given; nothing here checks it against a range.
        /// </summary>
        public string ClubRanks(int sortBy) { return FormatUrl("Channel_ClubRanks", sortBy); }
        /// <summary>
        /// The shorter overloads pass sortBy 0, so ClubShowCategory(7) gives the same URL as
        /// ClubShowCategory(7, 0).
        /// </summary>
        public string ClubShowCategory(int categoryID) { return ClubShowCategory(categoryID, 0); }
        public string ClubShowCategory(int categoryID, int sortBy) { return FormatUrl("Channel_ClubShowCategory", categoryID, sortBy); }
        public string ClubShowArea(int areaID) { return ClubShowArea(areaID, 0); }
        public string ClubShowArea(int areaID, int sortBy) { return FormatUrl("Channel_ClubShowArea", areaID, sortBy); }

        #endregion

        #region 活动 Events

        public string EventList() { return FormatUrl("Channel_EventList"); }
        public string EventCategories() { return FormatUrl("Channel_EventCategories"); }
        public string EventAreas() { return FormatUrl("Channel_EventAreas"); }
        public string EventPictureList() { return FormatUrl("Channel_EventPictureList"); }
        public string CreateEvent() { return FormatUrl("Channel_CreateEvent"); }
        public string UpdateEvent(int eventID) { return FormatUrl("Channel_UpdateEvent", eventID); }

        /// <summary>
        /// 某分类的活动，status 为活动状态（-1 为全部分类）
        /// The events of a category (-1 for all) in the given status.
        /// </summary>
        public string EventShowCategory(int categoryID, int status) { return FormatUrl("Channel_EventShowCategory", categoryID, status); }
        public string EventShowArea(int areaID, int status) { return FormatUrl("Channel_EventShowArea", areaID, status); }
        /// <summary>
        /// Uses mode 1: with a pattern such as "~/Event/{0}/{1}.aspx" and the site under "/sb",
        /// ShowEvent(5) gives "/sb/Event/5/1.aspx"; at the root "/" is trimmed away, giving
        /// "/Event/5/1.aspx".
        /// </summary>
        public string ShowEvent(int eventID) { return ShowEvent(eventID, 1); }

        /// <summary>
        /// 活动页面，mode 为呈现方式（EventShowMode 的值）
        /// An event's page shown in the given mode, a value of EventShowMode.
        /// </summary>
        public string ShowEvent(int eventID, int mode) { return FormatUrl("Channel_ShowEvent", eventID, mode); }
        /// <summary>
        /// The arguments fill {0}, {1} and {2} in this order; a pattern with more placeholders than
        /// arguments makes string.Format throw a FormatException.
        /// </summary>
        public string ShowEventForInvite(int eventID, int mode, int inviteUserID) { return FormatUrl("Channel_ShowEventForInvite", eventID, mode, inviteUserID); }
        public string ExportEventMembersToCSV(int eventID) { return FormatUrl("Channel_ExportEventMembersToCSV", eventID); }

        #endregion

        #region 搜索 Search

        /// <summary>
        /// The search type is cast to its number, so the URL carries the FullTextSearchType value
        /// rather than its name.
        /// </summary>
        public string SearchHome(FullTextSearchType searchType) { return FormatUrl("Channel_SearchHome", (int)searchType); }
        public string BlogSearchResults() { return FormatUrl("Channel_BlogSearchResults"); }
        public string PhotoSearchResults() { return FormatUrl("Channel_PhotoSearchResults"); }
        public string FileSearchResults() { return FormatUrl("Channel_FileSearchResults"); }
        public string ForumSearchResults() { return FormatUrl("Channel_ForumSearchResults"); }
        public string BookmarkSearchResults() { return FormatUrl("Channel_BookmarkSearchResults"); }
        public string ClubSearchResults() { return FormatUrl("Channel_ClubSearchResults"); }
        public string EventSearchResults() { return FormatUrl("Channel_EventSearchResults"); }
        public string FriendSearchResults() { return FormatUrl("Channel_FriendSearchResults"); }
        public string NewsSearchResults() { return FormatUrl("Channel_NewsSearchResults"); }

        #endregion
    }
}
