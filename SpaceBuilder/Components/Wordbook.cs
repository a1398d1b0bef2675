using System;
using System.Collections;
using TunyNet.Caching;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点的词表：按编号查找名称
    /// The site's word lists: names looked up by their IDs.
    /// </summary>
    public sealed class Wordbook
    {
        #region Singleton Pattern

        private static readonly Wordbook _defaultInstance = new Wordbook();

        private Wordbook()
        {
        }

        public static Wordbook Instance()
        {
            return _defaultInstance;
        }

        #endregion

        private static readonly string AreasCacheKey = "Wordbook::Areas";

        /// <summary>
        /// 地区名称，键为 AreaID；没有的编号得到 null
        /// The areas' names by AreaID; an unknown ID gives null.
        /// </summary>
        public Hashtable Areas
        {
            get
            {
                Hashtable areas = WebCache.Get(AreasCacheKey) as Hashtable;
                if (areas == null)
                {
                    areas = new Hashtable();
                    foreach (Area area in SpaceBuilder.Components.Areas.GetAllAreas())
                        areas[area.AreaID] = area.Name;
                    WebCache.Insert(AreasCacheKey, areas, WebCache.MinuteFactor * 60);
                }
                return areas;
            }
        }
    }
}
