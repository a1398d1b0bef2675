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
        private static readonly string CacheKey = "Areas";

        /// <summary>
        /// 全部地区及其统计，按树的顺序（上级地区后跟它的下级地区）
        /// All the areas with their statistics, in tree order: each followed by its lower areas.
        /// </summary>
        public static List<AreaStatistics> GetAllAreas()
        {
            List<AreaStatistics> areas = WebCache.Get(CacheKey) as List<AreaStatistics>;
            if (areas == null)
            {
                areas = CommonDataProvider.Instance().GetAreas();
                WebCache.Insert(CacheKey, areas, WebCache.MinuteFactor);
            }
            return areas;
        }

        /// <summary>
        /// 地区及其统计，没有时返回null
        /// The area with its statistics, or null.
        /// </summary>
        public static AreaStatistics GetAreaStatistics(int areaID)
        {
            return GetAllAreas().Find(a => a.AreaID == areaID);
        }

        public static List<AreaStatistics> GetRootAreas()
        {
            return GetChildAreas(0);
        }

        public static List<AreaStatistics> GetChildAreas(int parentID)
        {
            return GetAllAreas().FindAll(a => a.ParentID == parentID);
        }

        public static void DeleteArea(int areaID)
        {
            CommonDataProvider.Instance().DeleteArea(areaID);
            WebCache.Remove(CacheKey);
        }
    }
}
