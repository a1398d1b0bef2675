/*
 * Keeps club categories in a cached tree with a lifetime of WebCache.MinuteFactor times 5. The
 * tree is loaded from the data provider and linked by CategoryID and ParentID. Each create, update
 * or delete writes through the provider and then clears the tree, so the next read reloads it
 * whole.
 */
using System;
using System.Collections.Generic;
using TunyNet.Caching;
using TunyNet.Common;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Providers;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子类别的业务逻辑
    /// The categories of clubs.
    /// </summary>
    public static class ClubCategories
    {
        private static readonly CachedTree<ClubCategory> tree = new CachedTree<ClubCategory>("ClubCategories", WebCache.MinuteFactor * 5,
            () => ClubDataProvider.Instance().GetClubCategories(), c => c.CategoryID, c => c.ParentID);

        public static void Create(ClubCategory category)
        {
            ClubDataProvider.Instance().CreateUpdateDeleteClubCategory(category, DataProviderAction.Create);
            tree.Clear();
        }

        public static void Update(ClubCategory category)
        {
            ClubDataProvider.Instance().CreateUpdateDeleteClubCategory(category, DataProviderAction.Update);
            tree.Clear();
        }

        /// <summary>
        /// 删除类别；类别或其子类别下还有圈子时不删除
        /// Deletes a category, unless clubs remain in it or its children.
        /// </summary>
        public static DeleteClubCategoryStatus Delete(int categoryID)
        {
            // Only CategoryID is set on the object handed to the provider for the delete.
            ClubCategory category = new ClubCategory();
            category.CategoryID = categoryID;
            DeleteClubCategoryStatus status = ClubDataProvider.Instance().CreateUpdateDeleteClubCategory(category, DataProviderAction.Delete);
            // The tree is cleared whatever status comes back, including when the category was
            // kept.
            tree.Clear();
            return status;
        }

        /// <summary>
        /// 全部类别，按树的顺序（父类别后跟它的子类别）
        /// All the categories in tree order, each parent followed by its children.
        /// </summary>
        public static IList<ClubCategory> GetAllCategories()
        {
            return tree.All();
        }

        public static ClubCategory GetCategory(int categoryID)
        {
            // Served from the cached tree, so a change made directly in the database shows only
            // after the next clear or expiry.
            return tree.Find(categoryID);
        }

        public static IList<ClubCategory> GetRootCategories()
        {
            // Root categories are the children of ID 0, matching ParentID 0 for top-level
            // categories.
            return tree.Children(0);
        }

        public static IList<ClubCategory> GetChildCategories(int parentID)
        {
            return tree.Children(parentID);
        }
    }
}
