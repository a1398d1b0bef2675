using System;
using System.Collections.Generic;
using TunyNet.Caching;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 地区的业务逻辑
    /// The areas.
    /// </summary>
    public static class Areas
    {
        private static readonly CachedTree<AreaStatistics> tree = new CachedTree<AreaStatistics>("Areas", WebCache.MinuteFactor,
            () => CommonDataProvider.Instance().GetAreas(), a => a.AreaID, a => a.ParentID);

        /// <summary>
        /// 全部地区及其统计，按树的顺序（上级地区后跟它的下级地区）
        /// All the areas with their statistics, in tree order: each followed by its lower areas.
        /// </summary>
        public static List<AreaStatistics> GetAllAreas()
        {
            return tree.All();
        }

        /// <summary>
        /// 地区及其统计，没有时返回null
        /// The area with its statistics, or null.
        /// </summary>
        public static AreaStatistics GetAreaStatistics(int areaID)
        {
            return tree.Find(areaID);
        }

        public static List<AreaStatistics> GetRootAreas()
        {
            return tree.Children(0);
        }

        public static List<AreaStatistics> GetChildAreas(int parentID)
        {
            return tree.Children(parentID);
        }

        public static void DeleteArea(int areaID)
        {
            CommonDataProvider.Instance().DeleteArea(areaID);
            tree.Clear();
        }

        /// <summary>
        /// 添加地区（AreaID 为它的编号）；这个编号已经有地区或上级地区不存在时返回 false
        /// Adds an area, AreaID being its number; false when the number is taken or the upper
        /// area does not exist.
        /// </summary>
        public static bool CreateArea(AreaStatistics area)
        {
            if (area.ParentID != 0 && GetAreaStatistics(area.ParentID) == null)
                return false;
            bool created = CommonDataProvider.Instance().CreateArea(area);
            tree.Clear();
            return created;
        }

        /// <summary>
        /// 修改地区的名称和排序
        /// Changes the area's name and display order.
        /// </summary>
        public static void UpdateArea(AreaStatistics area)
        {
            CommonDataProvider.Instance().UpdateArea(area);
            tree.Clear();
        }
    }
}
