/*
 * Builds, once per process in the static constructor, the concrete search provider named in the
 * global configuration, and keeps it as one shared instance. Callers get it from Instance() and
 * call Search with a query to get one page of results.
 */
using System;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Posts.Providers
{
    /// <summary>
    /// 帖子全文搜索的提供者
    /// Abstract full-text search of posts.
    /// </summary>
    public abstract class PostSearchProvider
    {
        public static readonly string PostSearchProviderName = "PostSearchProvider";

        private static PostSearchProvider _defaultInstance = null;

        static PostSearchProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            // The entry is looked up under PostSearchProviderName, and an entry of another type
            // makes this cast throw.
            Provider provider = (Provider)config.Providers[PostSearchProviderName];
            // "as" leaves _defaultInstance null when the created object is not a
            // PostSearchProvider, so Instance() then returns null.
            _defaultInstance = DataProviders.Invoke(provider) as PostSearchProvider;
        }

        public static PostSearchProvider Instance()
        {
            return _defaultInstance;
        }

        /// <summary>
        /// 按条件搜索，返回一页结果
        /// Searches, and returns one page of the results.
        /// </summary>
        public abstract SearchResultDataSet<PostSearchItem> Search(PostFullTextQuery query);
    }
}
