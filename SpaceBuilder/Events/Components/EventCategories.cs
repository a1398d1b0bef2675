/*
 * Serves every event category from one cached tree. The tree is loaded by a single provider call
 * that returns all categories, keyed by CategoryID and linked to parents by ParentID. Reads go
 * only through the tree. Each write calls the provider first and then clears the tree, so the next
 * read loads the categories again.
 */
using System;
using System.Collections.Generic;
using TunyNet.Caching;
using TunyNet.Common;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Providers;

namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动类别的业务逻辑
    /// The categories of events.
    /// </summary>
    public static class EventCategories
    {
        private static readonly CachedTree<EventCategory> tree = new CachedTree<EventCategory>("EventCategories", WebCache.MinuteFactor * 5,
            () => EventDataProvider.Instance().GetEventCategories(), c => c.CategoryID, c => c.ParentID);

        public static void Create(EventCategory category)
        {
            EventDataProvider.Instance().CreateUpdateDeleteEventCategory(category, DataProviderAction.Create);
            // If the provider throws, the clear is skipped and the cached tree stays as it was.
            tree.Clear();
        }

        public static void Update(EventCategory category)
        {
            EventDataProvider.Instance().CreateUpdateDeleteEventCategory(category, DataProviderAction.Update);
            tree.Clear();
        }

        /// <summary>
        /// 删除类别；类别或其子类别下还有活动时不删除
        /// Deletes a category, unless events remain in it or its children.
        /// </summary>
        public static DeleteEventCategoryStatus Delete(int categoryID)
        {
            // A delete needs only the ID, so the other fields keep their defaults.
            EventCategory category = new EventCategory();
            category.CategoryID = categoryID;
            // The provider decides the outcome: it returns MustTakeAwayAllEvents when events
            // remain. The tree is cleared whatever status comes back.
            DeleteEventCategoryStatus status = EventDataProvider.Instance().CreateUpdateDeleteEventCategory(category, DataProviderAction.Delete);
            tree.Clear();
            return status;
        }

        /// <summary>
        /// 全部类别，按树的顺序（父类别后跟它的子类别）
        /// All the categories in tree order, each parent followed by its children.
        /// </summary>
        public static IList<EventCategory> GetAllCategories()
        {
            return tree.All();
        }

        public static EventCategory GetCategory(int categoryID)
        {
            return tree.Find(categoryID);
        }

        public static IList<EventCategory> GetRootCategories()
        {
            // Top-level categories have ParentID 0, so they are the children of 0.
            return tree.Children(0);
        }

        public static IList<EventCategory> GetChildCategories(int parentID)
        {
            return tree.Children(parentID);
        }
    }
}
