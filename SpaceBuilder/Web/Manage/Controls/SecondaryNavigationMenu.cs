/*
 * Numbers the management menu: each main item has a two-digit code, and each sub item has a
 * four-digit code whose first two digits are its main item's code. For example, ManageBookmarks
 * 2701 and ManageBookmarkComments 2706 both sit under Bookmark 27, and SiteSettings 5101 sits
 * under Settings 51.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// Every value is explicit and the values are not contiguous, so adding or reordering members
    /// leaves existing codes unchanged.
    /// </summary>
    public enum ManageMainMenuItem
    {
        Message = 11,

        News=12,

        Commend=13,

        User=16,

        Event = 21,

        Club = 22,

        Forum = 23,

        Blog = 24,

        Gallery = 25,

        FileGallery = 26,

        Bookmark = 27,

        Other = 31,

        Settings = 51,
    }

    /// <summary>
    /// A new sub item keeps the prefix rule by taking a free number in its main item's hundred
    /// block, such as 27xx for Bookmark.
    /// </summary>
    public enum ManageSubMenuItem
    {
        MessageInbox = 1101,//收件箱

        MessageOutbox = 1102,//发件箱

        CreateNews = 1201,

        ManageNewss = 1202,

        CreateNewsCategory = 1203,

        ManageNewsCategories = 1204,

        ManageCommendedUsers = 1301,

        ManageCommendedUserTypes = 1302,

        ManageCommendedItems = 1303,

        ManageCommendedItemTypes = 1304,

        ManagePersonUsers = 1601,

        ManageUserRanks=1611,

        UserRankSettings = 1612,

        UserPointSettings = 1616,

        UserPointRules = 1617,

        ManageEvents = 2101,

        ManageEventCategories = 2106,

        ManageClubs = 2201,

        ManageClubCategories = 2206,

        ManageForumSections = 2301,

        ManageBlogThreads = 2401,

        ManageBlogComments = 2406,

        ManageGalleryThreads = 2501,

        ManageGalleryComments = 2506,

        ManageFiles = 2601,

        ManageFileComments = 2606,

        ManageBookmarks = 2701,

        ManageBookmarkComments = 2706,

        ManageAdvertisings = 3101,

        ManageAdvertisingPositions = 3106,

        ManageSiteLinks = 3111,

        ManageSiteLinkCategories = 3116,


        SiteSettings = 5101,

        ManageAreas = 5102,

        ManageEmoticons = 5103,

        ManageSensitiveWords = 5104,

        RebuildIndex = 5105,

        TasksReport = 5111,

        LicenseInformation = 5112
    }
}
