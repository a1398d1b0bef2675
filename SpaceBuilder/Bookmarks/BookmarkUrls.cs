/*
 * Builds URL strings for the bookmark pages by passing a route key and its arguments to the
 * inherited FormatUrl. There are two ways to get an instance. Instance() lazily builds one default
 * from the "BookmarkUrlsProvider" entry of the global configuration, or from the private
 * constructor when that entry is absent. Instance(Provider) builds one per provider and keeps it
 * in WebCache under the provider's name. Every URL method is a one-line wrapper, so each route key
 * here must match a key the formatter knows.
 */
using System.Web.Caching;
using TunyNet.Caching;
using TunyNet.Configuration;
using TunyNet.Utils;

using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks
{
    /// <summary>
    /// 链接模块URL配置类
    /// </summary>
    public sealed class BookmarkUrls : ApplicationUrls
    {
        /// <summary>
        /// 默认链接模块URL配置类的配置名称
        /// </summary>
        public static readonly string BookmarkUrlsProviderName = "BookmarkUrlsProvider";

        /// <summary>
        /// Set by CreateDefaultCommonProvider on the first call to Instance() and returned as is by
        /// later calls.
        /// </summary>
        private static BookmarkUrls _defaultInstance = null;

        #region 单件实现
        /// <summary>
        /// 私有构造函数
        /// </summary>
        private BookmarkUrls()
        {

        }


        /// <summary>
        /// 返回默认链接模块URL配置类的实例
        /// </summary>
        public static BookmarkUrls Instance()
        {
            // Because of this null check, the configuration is read only on the first call. Later
            // changes to the provider entry do not affect the instance already stored here.
            if (_defaultInstance == null)
                CreateDefaultCommonProvider();

            return _defaultInstance;
        }

        /// <summary>
        /// 传入链接模块URL配置类的节点构造
        /// </summary>
        /// <param name="dataProvider">链接模块URL配置类的节点</param>
        public static BookmarkUrls Instance(Provider dataProvider)
        {
            // The cache key is the provider name alone, so two provider entries with the same name
            // share one cached object.
            BookmarkUrls urls = WebCache.Get(dataProvider.Name) as BookmarkUrls;
            if (urls == null)
            {
                // On a cache miss the object is built from the provider entry, then stored with
                // WebCache.Max so later calls with the same name skip this step.
                urls = DataProviders.Invoke(dataProvider) as BookmarkUrls;
                WebCache.Max(dataProvider.Name, urls);
            }
            return urls;
        }

        /// <summary>
        /// 构造默认链接模块URL配置类
        /// </summary>
        private static void CreateDefaultCommonProvider()
        {
            // 读取系统配置节点获取链接模块URL的配置类
            GlobalConfig sysConfig = GlobalConfig.GetConfig();
            // When the entry is missing, the cast yields null, which sends control to the
            // parameterless-constructor branch below.
            Provider dataProvider = (Provider)sysConfig.Providers[BookmarkUrlsProviderName];

            // 如果存在配置节点，则根据节点构造，否则构造一个使用默认设置的普通模块URL配置
            if (dataProvider != null)
                _defaultInstance = CreateInstance(dataProvider) as BookmarkUrls;
            else
                _defaultInstance = new BookmarkUrls();
        }
        #endregion

        #region 链接模块URL特定URL设置

        /// <summary>
        /// 通过IE书签菜单创建个人收藏的链接的URL
        /// </summary>
        public string CreateUserBookmarkFromIEContextMenu()
        {
            return this.FormatUrl("User_CreateUserBookmarkFromIEContextMenu");
        }

        /// <summary>
        /// 创建个人收藏的链接的URL
        /// </summary>
        public string CreateUserBookmark()
        {
            return this.FormatUrl("User_CreateUserBookmark");
        }

        /// <summary>
        /// 转贴书签的URL
        /// </summary>
        public string CopyBookmark(int bookmarkID)
        {
            // The bookmark ID is the only format argument for this route key.
            return this.FormatUrl("User_CopyBookmark", bookmarkID);
        }

        /// <summary>
        /// 通过URL格式代码获取指定分类的书签列表的URL
        /// </summary>
        public string ListBookmarksByCategory(string userDomainName, int category)
        {
            return this.FormatUrl("PersonUser_ListUserBookmarksByCategory", userDomainName, category);
        }

        /// <summary>
        /// 创建个人收藏的链接的URL
        /// </summary>
        public string CreateUserBookmark(string userDomainName)
        {
            // Differs from the parameterless overload by using the "PersonUser_" key and passing
            // the user's domain name as the format argument.
            return this.FormatUrl("PersonUser_CreateUserBookmark", userDomainName);
        }

        /// <summary>
        /// 修改个人收藏的链接的URL
        /// </summary>
        public string UpdateUserBookmark(string userDomainName, int userBookmarkID)
        {
            return this.FormatUrl("PersonUser_UpdateUserBookmark", userDomainName, userBookmarkID);
        }

        /// <summary>
        /// URL of the page that manages the bookmarks of the user with this domain name.
        /// </summary>
        public string ManageUserBookmarks(string userDomainName)
        {
            return this.FormatUrl("PersonUser_ManageUserBookmarks", userDomainName);
        }
        #endregion
    }
}
