using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点的统计：会员和圈子的总数
    /// The site's statistics: how many members and clubs it has.
    /// </summary>
    [Serializable]
    public class SiteStatistics
    {
        private int totalUsers = 0;
        public int TotalUsers
        {
            get { return totalUsers; }
            set { totalUsers = value; }
        }

        private int totalClubs = 0;
        /// <summary>
        /// 已批准的圈子数
        /// The count of approved clubs.
        /// </summary>
        public int TotalClubs
        {
            get { return totalClubs; }
            set { totalClubs = value; }
        }

        /// <summary>
        /// 读取当前的统计
        /// Reads the statistics as they are now.
        /// </summary>
        public static SiteStatistics LoadSiteStatistics()
        {
            return CommonDataProvider.Instance().GetSiteStatistics();
        }
    }
}
