using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 带统计的地区：地区及其下级地区中的圈子和活动数
    /// An area with its statistics: the clubs and events in it and its lower areas.
    /// </summary>
    [Serializable]
    public class AreaStatistics : Area
    {
        private int displayOrder = 0;
        public int DisplayOrder
        {
            get { return displayOrder; }
            set { displayOrder = value; }
        }

        private int cumulateClubCount = 0;
        /// <summary>
        /// 已批准的圈子数
        /// The count of approved clubs.
        /// </summary>
        public int CumulateClubCount
        {
            get { return cumulateClubCount; }
            set { cumulateClubCount = value; }
        }

        private int cumulatePublishedEventCount = 0;
        /// <summary>
        /// 已发布（进行中）的活动数
        /// The count of published events, those under way.
        /// </summary>
        public int CumulatePublishedEventCount
        {
            get { return cumulatePublishedEventCount; }
            set { cumulatePublishedEventCount = value; }
        }

        private int cumulateFinishedEventCount = 0;
        public int CumulateFinishedEventCount
        {
            get { return cumulateFinishedEventCount; }
            set { cumulateFinishedEventCount = value; }
        }
    }
}
