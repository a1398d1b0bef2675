/*
 * Builds page addresses for the friends, favorite users and contacts features by passing a named
 * address key and route values to the inherited FormatUrl. Instances come from two places: a
 * lazily created default, which uses the configured FriendUrlsProvider entry when one exists and
 * the private constructor otherwise, or a per-provider object kept in WebCache. Most methods are
 * one-line mappings from arguments to a key. The friend-management address picks its key from the
 * user's cookie view setting.
 */
using System;
using TunyNet.Configuration;
using TunyNet.Caching;
using TunyNet.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.Friends.Components
{
    /// <summary>
    /// 应用程序frined模块的地址接管类
    /// </summary>
    public sealed class FriendUrls : ApplicationUrls
    {

        /// <summary>
        /// Key looked up in GlobalConfig's Providers collection to find the provider used to build
        /// the default instance.
        /// </summary>
        public static readonly string FriendUrlsProviderName = "FriendUrlsProvider";

        /// <summary>
        /// Shared by every caller of the parameterless Instance; it stays null until the first such
        /// call fills it.
        /// </summary>
        private static FriendUrls _defaultInstance = null;
        /// <summary>
        /// Private, so instances come only through Instance or the provider machinery.
        /// </summary>
        private FriendUrls() { }

        /// <summary>
        /// 创建默认的FriendUrls实例
        /// </summary>
        public static FriendUrls Instance()
        {
            // Creation runs only while the field is still null; later calls return the same
            // object.
            if (_defaultInstance == null)
                CreateDefaultCommonProvider();

            return _defaultInstance;
        }

        public static FriendUrls Instance(Provider dataProvider)
        {
            // The as cast yields null both on a cache miss and when the cached object is not a
            // FriendUrls, and either case leads to a fresh instance.
            FriendUrls instance = WebCache.Get(dataProvider.Name) as FriendUrls;
            if (instance == null)
            {
                instance = DataProviders.Invoke(dataProvider) as FriendUrls;
                // Stored under the same provider name that Get reads above, so a later call with
                // this provider can reuse the instance.
                WebCache.Max(dataProvider.Name, instance);
            }
            return instance;
        }

        private static void CreateDefaultCommonProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            // A missing entry casts to null and falls back to a plain FriendUrls.
            Provider provider = (Provider)config.Providers[FriendUrlsProviderName];
            if (provider != null)
                _defaultInstance = ApplicationUrls.CreateInstance(provider) as FriendUrls;
            else
                _defaultInstance = new FriendUrls();
        }

        public string PersonUserManageFriends(User currentUser, string userDomainName, Friendliness friendliness, int tagID)
        {

            // The cookie is read twice below, once for the empty check and once for the
            // comparison.
            UserCookie cookie = new UserCookie(currentUser);
            // An empty setting, or "Simple" in any letter case, gives the simple page key; any
            // other value, for example "Detail", gives PersonUser_ManageFriends. Friendliness is
            // passed as its integer value.
            if (ValueHelper.IsNullOrEmpty(cookie.GetFriendsViewSetting()))
            {
                return FormatUrl("PersonUser_SimpleManageFriends", userDomainName, (int)friendliness, tagID);
            }
            else if ("Simple".Equals(cookie.GetFriendsViewSetting(), StringComparison.CurrentCultureIgnoreCase))
            {
                return FormatUrl("PersonUser_SimpleManageFriends", userDomainName, (int)friendliness, tagID);
            }
            else
            {
                return FormatUrl("PersonUser_ManageFriends", userDomainName, (int)friendliness, tagID);
            }
        }

        public string PersonUserExportFriendToCSV(string userDomainName)
        {
            return FormatUrl("PersonUser_ExportFriendToCSVByUserID", userDomainName);
        }

        public string PersonUserFriendEditor(string userDomainName,int friendID)
        {
            // friendID is converted to a string before formatting, while some sibling methods pass
            // integers directly.
            return FormatUrl("PersonUser_FriendEditor", userDomainName,friendID.ToString());
        }

        public string PersonUserFriendConnectPaths(string userDomainName)
        {
            return FormatUrl("PersonUser_FriendConnectPaths", userDomainName);
        }

        public string PersonUserFriendConnectPaths(string userDomainName, int userID, int degree, int toUserID)
        {
            // The overload with extra arguments uses a different key and passes the user ID,
            // degree and target user ID in that order.
            return FormatUrl("PersonUser_FriendConnectPathsByAll", userDomainName, userID, degree, toUserID);
        }

        public string PersonUserManageFavoriteUsers(string userDomainName)
        {
            return FormatUrl("PersonUser_ManageFavoriteUsers", userDomainName);
        }

        public string PersonUserUpdateFavoriteUser(string userDomainName, int favoriteID)
        {
            return FormatUrl("PersonUser_UpdateFavoriteUser", userDomainName,favoriteID);
        }

        public string PersonUserImportContactFromVCard(string userDomainName)
        {
            return FormatUrl("PersonUser_ImportContactFromVCard", userDomainName);
        }

        public string PersonUserImportContactFromCSV(string userDomainName)
        {
            return FormatUrl("PersonUser_ImportContactFromCSV", userDomainName);
        }

        public string PersonUserExportContactToCSV(string userDomainName)
        {
            return FormatUrl("PersonUser_ExportContactToCSVByUserID", userDomainName);
        }

        public string PersonUserExportContactToCSV(string userDomainName, string strContactIDs)
        {
            // The contact ID list is passed through unchanged as a single value.
            return FormatUrl("PersonUser_ExportContactToCSVByContactIDs", userDomainName, strContactIDs);
        }

        public string PersonUserManageContacts(string userDomainName)
        {
            return FormatUrl("PersonUser_ManageContacts", userDomainName);
        }

        public string PersonUserManageContacts(string userDomainName, int tagID)
        {
            return FormatUrl("PersonUser_ManageContactsByTag", userDomainName, tagID.ToString());
        }

        public string PersonUserManageContactsSearch(string userDomainName,string queryText)
        {
            return FormatUrl("PersonUser_ManageContactsSearch", userDomainName, queryText);
        }

        public string PersonUserContactEditor(string userDomainName)
        {
            // Without an ID this overload gives the create key; the overload below with contactID
            // gives the update key.
            return FormatUrl("PersonUser_ContactCreate", userDomainName);
        }

        public string PersonUserContactEditor(string userDomainName,int contactID)
        {
            return FormatUrl("PersonUser_ContactUpdate", userDomainName, contactID.ToString());
        }

        public string PersonUserContactsListViewSetting(string userDomainName)
        {
            return FormatUrl("PersonUser_ContactsListViewSetting", userDomainName);
        }

        public string DownVCardByContactID(int contactID)
        {
            // The vCard download addresses take no domain name, only the numeric ID as a string.
            return FormatUrl("DownVCardByContactID", contactID.ToString());
        }

        public string DownVCardByUserID(int userID)
        {
            return FormatUrl("DownVCardByUserID", userID.ToString());
        }
    }
}
