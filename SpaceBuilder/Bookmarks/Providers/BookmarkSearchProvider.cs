/*
 * Abstract base for full-text bookmark search back ends, plus the code that chooses which one to
 * use. The static constructor runs CreateDefaultBookmarkSearchProvider once, before the type is
 * first used. That method reads the "BookmarkSearchProvider" configuration entry and builds the
 * default instance, which Instance() then returns. Instance(Provider) builds a provider for a
 * given configuration entry and caches it in WebCache. Subclasses implement Search, which takes a
 * BookmarkFullTextQuery and returns a SearchResultDataSet of Bookmark.
 */
using TunyNet.Caching;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using TunyNet.Utils;

using SpaceBuilder.Bookmarks.Components;

namespace SpaceBuilder.Bookmarks.Providers
{
    /// <summary>
    /// 搜索模块的抽象提供类
    /// </summary>
    public abstract class BookmarkSearchProvider
    {
        #region 静态初始化
        /// <summary>
        /// 搜索模块的配置名称
        /// </summary>
        public static readonly string BookmarkSearchProviderName = "BookmarkSearchProvider";

        private static BookmarkSearchProvider _defaultInstance = null;

        /// <summary>
        /// Runs once per application domain. If it throws, later uses of the type fail with a
        /// TypeInitializationException.
        /// </summary>
        static BookmarkSearchProvider()
        {
            CreateDefaultBookmarkSearchProvider();
        }

        /// <summary>
        /// 获取搜索模块全文检索抽象提供类的实例
        /// </summary>
        public static BookmarkSearchProvider Instance()
        {
            // Returns whatever the last call to CreateDefaultBookmarkSearchProvider stored,
            // without reading the configuration again.
            return _defaultInstance;
        }

        /// <summary>
        /// 获取搜索模块全文检索抽象提供类的实例
        /// </summary>
        /// <param name="dataProvider">搜索模块全文检索抽象提供类的配置节点</param>
        public static BookmarkSearchProvider Instance(Provider dataProvider)
        {
            // The cache key is the provider name alone, so entries with the same name share one
            // cached provider.
            BookmarkSearchProvider provider = WebCache.Get(dataProvider.Name) as BookmarkSearchProvider;
            if (provider == null)
            {
                // On a cache miss the provider is built and then stored with WebCache.Max, so
                // later calls with the same name reuse it.
                provider = DataProviders.Invoke(dataProvider) as BookmarkSearchProvider;
                WebCache.Max(dataProvider.Name, provider);
            }
            return provider;
        }

        /// <summary>
        /// 构造默认搜索模块全文检索抽象提供类
        /// </summary>
        public static void CreateDefaultBookmarkSearchProvider()
        {
            // 读取系统配置节点获取搜索模块全文检索抽象提供类
            GlobalConfig globalConfig = GlobalConfig.GetConfig();
            Provider dataProvider = (Provider)globalConfig.Providers[BookmarkSearchProviderName];

            // This method is public, so calling it again replaces the default that Instance()
            // returns from then on. If the created object is not a BookmarkSearchProvider, the as
            // cast stores null.
            _defaultInstance = DataProviders.CreateInstance(dataProvider) as BookmarkSearchProvider;
        }
        #endregion

        #region 执行搜索
        /// <summary>
        /// 全文检索
        /// </summary>
        /// <param name="query">设置查询条件的对象</param>
        /// <returns>查询返回的结果集，包括搜索结果，搜索结果的页次及数量</returns>
        public abstract SearchResultDataSet<Bookmark> Search(BookmarkFullTextQuery query);
        #endregion
    }
}
