using System;
using System.Collections;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 广告位：页面中放广告的位置，由编码标识，规定全站、圈子和用户能否使用
    /// An advertising position: a place in the pages for advertisements, known by its code, which
    /// says whether the site, clubs and users may use it.
    /// </summary>
    [Serializable]
    public class AdvertisingPosition
    {
        private int positionCode = 0;
        public int PositionCode
        {
            get { return positionCode; }
            set { positionCode = value; }
        }

        private string positionName = string.Empty;
        public string PositionName
        {
            get { return positionName; }
            set { positionName = value; }
        }

        private string description = string.Empty;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private bool isAllowSystem = false;
        public bool IsAllowSystem
        {
            get { return isAllowSystem; }
            set { isAllowSystem = value; }
        }

        private bool isAllowClub = false;
        public bool IsAllowClub
        {
            get { return isAllowClub; }
            set { isAllowClub = value; }
        }

        private bool isAllowUser = false;
        public bool IsAllowUser
        {
            get { return isAllowUser; }
            set { isAllowUser = value; }
        }
    }

    /// <summary>
    /// 广告位的业务逻辑
    /// Advertising positions.
    /// </summary>
    public static class AdvertisingPositions
    {
        /// <summary>
        /// 这类所有者可以使用的广告位
        /// The positions that owners of this type may use.
        /// </summary>
        public static ArrayList GetAdvertisingPositionsByOwnerType(AdvertisingOwnerType ownerType)
        {
            ArrayList positions = new ArrayList();
            foreach (AdvertisingPosition position in AdvertisingDataProvider.Instance().GetAdvertisingPositions(0))
            {
                if (ownerType == AdvertisingOwnerType.Club ? position.IsAllowClub : position.IsAllowSystem)
                    positions.Add(position);
            }
            return positions;
        }

        /// <summary>
        /// 广告投放的广告位
        /// The positions that show the advertisement.
        /// </summary>
        public static ArrayList GetAdvertisingPositionsByAdvertisingID(int advertisingID)
        {
            if (advertisingID <= 0)
                return new ArrayList();
            return new ArrayList(AdvertisingDataProvider.Instance().GetAdvertisingPositions(advertisingID));
        }
    }
}
