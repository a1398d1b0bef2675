using System;
using System.Collections.Generic;
using TunyNet.Caching;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 地区的业务逻辑
    /// Areas.
    /// </summary>
    public static class Areas
    {
        private static readonly string AllAreasCacheKey = "Areas::All";

        /// <summary>
        /// 全部地区（缓存）
        /// All areas, cached.
        /// </summary>
        public static List<Area> GetAllAreas()
        {
            List<Area> areas = WebCache.Get(AllAreasCacheKey) as List<Area>;
            if (areas == null)
            {
                areas = CommonDataProvider.Instance().GetAreas();
                WebCache.Insert(AllAreasCacheKey, areas, WebCache.MinuteFactor * 60);
            }
            return areas;
        }
    }
}
