using System;
using System.Collections.Generic;
using TunyNet.Caching;
using TunyNet.Common;
using SpaceBuilder.Events.Providers;

namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动类别的业务逻辑
    /// The categories of events.
    /// </summary>
    public static class EventCategories
    {
        private static readonly string CacheKey = "EventCategories";

        public static void Create(EventCategory category)
        {
            EventDataProvider.Instance().CreateUpdateDeleteEventCategory(category, DataProviderAction.Create);
            WebCache.Remove(CacheKey);
        }

        public static void Update(EventCategory category)
        {
            EventDataProvider.Instance().CreateUpdateDeleteEventCategory(category, DataProviderAction.Update);
            WebCache.Remove(CacheKey);
        }

        /// <summary>
        /// 删除类别；类别或其子类别下还有活动时不删除
        /// Deletes a category, unless events remain in it or its children.
        /// </summary>
        public static DeleteEventCategoryStatus Delete(int categoryID)
        {
            EventCategory category = new EventCategory();
            category.CategoryID = categoryID;
            DeleteEventCategoryStatus status = EventDataProvider.Instance().CreateUpdateDeleteEventCategory(category, DataProviderAction.Delete);
            WebCache.Remove(CacheKey);
            return status;
        }

        /// <summary>
        /// 全部类别，按树的顺序（父类别后跟它的子类别）
        /// All the categories in tree order, each parent followed by its children.
        /// </summary>
        public static IList<EventCategory> GetAllCategories()
        {
            List<EventCategory> categories = WebCache.Get(CacheKey) as List<EventCategory>;
            if (categories == null)
            {
                categories = EventDataProvider.Instance().GetEventCategories();
                WebCache.Insert(CacheKey, categories, WebCache.MinuteFactor * 5);
            }
            return categories;
        }

        public static EventCategory GetCategory(int categoryID)
        {
            return ((List<EventCategory>)GetAllCategories()).Find(c => c.CategoryID == categoryID);
        }

        public static IList<EventCategory> GetRootCategories()
        {
            return GetChildCategories(0);
        }

        public static IList<EventCategory> GetChildCategories(int parentID)
        {
            return ((List<EventCategory>)GetAllCategories()).FindAll(c => c.ParentID == parentID);
        }
    }
}
