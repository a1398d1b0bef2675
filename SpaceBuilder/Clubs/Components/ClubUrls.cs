/*
 * Builds the clubs' URLs. One shared instance, reached through Instance(), hands a page key and
 * its arguments to FormatUrl, which comes from ApplicationUrls. Most methods name the club by its
 * domain name and add an ID when the page shows one item.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子的链接地址
    /// The clubs' URLs.
    /// </summary>
    public sealed class ClubUrls : ApplicationUrls
    {
        #region Singleton Pattern

        /// <summary>
        /// Created once, when the class is first used; with the private constructor below, this is
        /// the only instance, so every caller shares it.
        /// </summary>
        private static readonly ClubUrls _defaultInstance = new ClubUrls();

        /// <summary>
        /// Private, so code outside the class can't create a second instance and has to go through
        /// Instance().
        /// </summary>
        private ClubUrls()
        {
        }

        /// <summary>
        /// Returns the same object on every call.
        /// </summary>
        public static ClubUrls Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region 圈子 Club

        /// <summary>
        /// 圈子首页
        /// The club's home page.
        /// </summary>
        public string ClubDomainHome(string domainName)
        {
            return FormatUrl("Club_Home", domainName);
        }

        /// <summary>
        /// Uses its own key, Club_HomeByID, for callers that hold the ClubID but not the domain
        /// name.
        /// </summary>
        public string ClubDomainHome(int clubID)
        {
            return FormatUrl("Club_HomeByID", clubID);
        }

        public string ListMembers(string domainName)
        {
            return FormatUrl("Club_ListMembers", domainName);
        }

        public string EventHome(string domainName)
        {
            return FormatUrl("Club_EventHome", domainName);
        }

        /// <summary>
        /// sortBy goes into the URL as a plain int after the domain name, so the caller passes the
        /// number of the sort it wants, such as 11 for the hot ranking in SortClubsBy.
        /// </summary>
        public string ListEventsBySortMode(string domainName, int sortBy)
        {
            return FormatUrl("Club_ListEventsBySortMode", domainName, sortBy);
        }

        public string PlacardHome(string domainName)
        {
            return FormatUrl("Club_PlacardHome", domainName);
        }

        public string PlacardShow(string domainName, int threadID)
        {
            return FormatUrl("Club_PlacardShow", domainName, threadID);
        }

        #endregion

        #region 标签 Tags

        /// <summary>
        /// Each tag list passes the domain name and then the tagID, in that order, under a key of
        /// its own, so blogs, photos, files and bookmarks get separate pages for the same tag.
        /// </summary>
        public string BlogListByTag(string domainName, int tagID)
        {
            return FormatUrl("Club_BlogListByTag", domainName, tagID);
        }

        public string PhotoListByTag(string domainName, int tagID)
        {
            return FormatUrl("Club_PhotoListByTag", domainName, tagID);
        }

        public string FileListByTag(string domainName, int tagID)
        {
            return FormatUrl("Club_FileListByTag", domainName, tagID);
        }

        public string BookmarkListByTag(string domainName, int tagID)
        {
            return FormatUrl("Club_BookmarkListByTag", domainName, tagID);
        }

        #endregion

        #region 管理 Managing

        public string ManageHome(string domainName)
        {
            return FormatUrl("Club_Manage_Home", domainName);
        }

        public string ManageUpdateClub(string domainName)
        {
            return FormatUrl("Club_Manage_UpdateClub", domainName);
        }

        public string MangeClubTags(string domainName)
        {
            return FormatUrl("Club_Manage_ClubTags", domainName);
        }

        public string CreateClubTag(string domainName)
        {
            return FormatUrl("Club_Manage_CreateClubTag", domainName);
        }

        public string UpdateClubTag(string domainName, int tagID)
        {
            return FormatUrl("Club_Manage_UpdateClubTag", domainName, tagID);
        }

        public string ManageClubLinks(string domainName)
        {
            return FormatUrl("Club_Manage_ClubLinks", domainName);
        }

        public string EditClubLink(string domainName, int linkID)
        {
            return FormatUrl("Club_Manage_EditClubLink", domainName, linkID);
        }

        public string ManageClubLinkCategories(string domainName)
        {
            return FormatUrl("Club_Manage_ClubLinkCategories", domainName);
        }

        /// <summary>
        /// The key names a single category, matching the one categoryID this method takes.
        /// </summary>
        public string EditClubLinkCategories(string domainName, int categoryID)
        {
            return FormatUrl("Club_Manage_EditClubLinkCategory", domainName, categoryID);
        }

        public string ManageAdvertisings(string domainName)
        {
            return FormatUrl("Club_Manage_Advertisings", domainName);
        }

        public string EditAdvertising(string domainName, int advertisingID)
        {
            return FormatUrl("Club_Manage_EditAdvertising", domainName, advertisingID);
        }

        /// <summary>
        /// applicationType goes in as its int value, ahead of tagID, so the URL carries the number
        /// rather than the enum's name.
        /// </summary>
        public string ManageCommendedPosts(string domainName, ApplicationType applicationType, int tagID)
        {
            return FormatUrl("Club_Manage_CommendedPosts", domainName, (int)applicationType, tagID);
        }

        #endregion
    }
}
