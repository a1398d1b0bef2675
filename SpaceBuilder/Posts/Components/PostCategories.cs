using System;
using System.Collections.Generic;
using TunyNet.Caching;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Providers;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子分类的业务逻辑
    /// Categories of posts.
    /// </summary>
    public static class PostCategories
    {
        private static readonly string CacheKey = "PostCategory::ApplicationType:{0}-SectionID:{1}-Name:{2}";

        /// <summary>
        /// 创建分类，返回新的 CategoryID
        /// Creates a category and returns its new CategoryID.
        /// </summary>
        public static int CreateCategory(PostCategory category)
        {
            category.CategoryID = PostDataProvider.Instance().CreatePostCategory(category);
            WebCache.Remove(string.Format(CacheKey, (int)category.ApplicationType, category.SectionID, category.CategoryName.ToLower()));
            return category.CategoryID;
        }

        /// <summary>
        /// 按名称（不分大小写）获取版块中的分类，没有时返回null
        /// The section's category of that name, whatever its case, or null.
        /// </summary>
        public static PostCategory GetCategory(ApplicationType applicationType, string categoryName, int sectionID, bool useCache)
        {
            string key = string.Format(CacheKey, (int)applicationType, sectionID, categoryName.ToLower());
            PostCategory category = useCache ? WebCache.Get(key) as PostCategory : null;
            if (category == null)
            {
                category = PostDataProvider.Instance().GetPostCategory(applicationType, categoryName, sectionID);
                if (useCache)
                    WebCache.Insert(key, category, WebCache.MinuteFactor * 5);
            }
            return category;
        }

        /// <summary>
        /// 栏目的全部分类
        /// All the categories of a section.
        /// </summary>
        public static List<PostCategory> GetCategories(ApplicationType applicationType, int sectionID)
        {
            return PostDataProvider.Instance().GetPostCategories(applicationType, sectionID);
        }
    }
}
