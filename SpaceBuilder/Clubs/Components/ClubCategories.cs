using System;
using System.Collections.Generic;
using TunyNet.Caching;
using TunyNet.Common;
using SpaceBuilder.Clubs.Providers;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子类别的业务逻辑
    /// The categories of clubs.
    /// </summary>
    public static class ClubCategories
    {
        private static readonly string CacheKey = "ClubCategories";

        public static void Create(ClubCategory category)
        {
            ClubDataProvider.Instance().CreateUpdateDeleteClubCategory(category, DataProviderAction.Create);
            WebCache.Remove(CacheKey);
        }

        public static void Update(ClubCategory category)
        {
            ClubDataProvider.Instance().CreateUpdateDeleteClubCategory(category, DataProviderAction.Update);
            WebCache.Remove(CacheKey);
        }

        /// <summary>
        /// 删除类别；类别或其子类别下还有圈子时不删除
        /// Deletes a category, unless clubs remain in it or its children.
        /// </summary>
        public static DeleteClubCategoryStatus Delete(int categoryID)
        {
            ClubCategory category = new ClubCategory();
            category.CategoryID = categoryID;
            DeleteClubCategoryStatus status = ClubDataProvider.Instance().CreateUpdateDeleteClubCategory(category, DataProviderAction.Delete);
            WebCache.Remove(CacheKey);
            return status;
        }

        /// <summary>
        /// 全部类别，按树的顺序（父类别后跟它的子类别）
        /// All the categories in tree order, each parent followed by its children.
        /// </summary>
        public static IList<ClubCategory> GetAllCategories()
        {
            List<ClubCategory> categories = WebCache.Get(CacheKey) as List<ClubCategory>;
            if (categories == null)
            {
                categories = ClubDataProvider.Instance().GetClubCategories();
                WebCache.Insert(CacheKey, categories, WebCache.MinuteFactor * 5);
            }
            return categories;
        }

        public static ClubCategory GetCategory(int categoryID)
        {
            return ((List<ClubCategory>)GetAllCategories()).Find(c => c.CategoryID == categoryID);
        }

        public static IList<ClubCategory> GetRootCategories()
        {
            return GetChildCategories(0);
        }

        public static IList<ClubCategory> GetChildCategories(int parentID)
        {
            return ((List<ClubCategory>)GetAllCategories()).FindAll(c => c.ParentID == parentID);
        }
    }
}
