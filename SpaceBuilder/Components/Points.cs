using System;
using System.Collections.Generic;
using TunyNet.Caching;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 积分：积分项的设置和用户的积分记录
    /// Points: the point items' settings and the users' point records.
    /// </summary>
    public static class Points
    {
        private static readonly string CacheKey = "UserPointItems";

        #region 积分项 Point items

        /// <summary>
        /// 全部积分项（缓存5分钟）
        /// All the point items, cached for five minutes.
        /// </summary>
        private static Dictionary<UserPointItemEnum, UserPointItem> GetUserPointItems()
        {
            Dictionary<UserPointItemEnum, UserPointItem> items = WebCache.Get(CacheKey) as Dictionary<UserPointItemEnum, UserPointItem>;
            if (items == null)
            {
                items = new Dictionary<UserPointItemEnum, UserPointItem>();
                foreach (UserPointItem item in CommonDataProvider.Instance().GetUserPointItems())
                    items[item.ItemID] = item;
                WebCache.Insert(CacheKey, items, WebCache.MinuteFactor * 5);
            }
            return items;
        }

        /// <summary>
        /// 积分项的一份副本，没有时返回null
        /// A copy of the point item, or null.
        /// </summary>
        public static UserPointItem GetUserPointItem(UserPointItemEnum itemID)
        {
            UserPointItem item;
            return GetUserPointItems().TryGetValue(itemID, out item) ? item.Clone() : null;
        }

        /// <summary>
        /// 某一组的积分项，按显示顺序
        /// The point items of a group, in display order.
        /// </summary>
        public static Dictionary<UserPointItemEnum, UserPointItem> GetUserPointItemsByCategory(CategoryOfPoint category)
        {
            Dictionary<UserPointItemEnum, UserPointItem> items = new Dictionary<UserPointItemEnum, UserPointItem>();
            foreach (UserPointItem item in GetUserPointItems().Values)
            {
                if (item.Category == category)
                    items[item.ItemID] = item;
            }
            return items;
        }

        /// <summary>
        /// 保存积分项的积分和说明
        /// Stores a point item's points and description.
        /// </summary>
        public static void UpdateUserPointItem(UserPointItem item)
        {
            CommonDataProvider.Instance().UpdateUserPointItem(item);
            WebCache.Remove(CacheKey);
        }

        #endregion

        #region 积分记录 Point records

        /// <summary>
        /// 记入积分记录并相应增减用户的积分，重新计算用户的等级；处罚项的积分总是扣除
        /// Enters point records, adds their points to the users' and works out the users' ranks
        /// anew; the points of the deduction item are always taken off.
        /// </summary>
        public static void CreateUserPointRecords(List<UserPointRecord> records)
        {
            foreach (UserPointRecord record in records)
            {
                if (record.PointItem == UserPointItemEnum.ManualDeduct)
                    record.Points = -Math.Abs(record.Points);
                record.RecordID = CommonDataProvider.Instance().CreateUserPointRecord(record);
                WebCache.Remove("User:" + record.UserID);
            }
        }

        #endregion
    }
}
