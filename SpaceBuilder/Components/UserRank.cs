/*
 * Holds one user rank: a number, an inclusive band of basic points from PointLower to PointUpper,
 * and ten titles, one for each UserRankType. UserRanks loads every rank, keys them by Rank in a
 * cached dictionary and drops the cache whenever a rank is added, changed or removed.
 * UserStatistics.Rank names the rank whose band holds a user's basic points.
 */
using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户等级：基本积分的一个范围，和它在十种等级类别中的称号
    /// A user rank: a range of basic points, with its title in each of the ten rank types.
    /// </summary>
    [Serializable]
    public class UserRank
    {
        /// <summary>
        /// UserRanks.GetAllUserRanks stores ranks under this number, so of two ranks with the same
        /// number only the one read last stays.
        /// </summary>
        private int rank;
        /// <summary>
        /// 等级（级数），唯一
        /// The rank's number, unique.
        /// </summary>
        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        /// <summary>
        /// With bands 0 to 99 and 100 to 199, a user with 150 basic points falls in the second
        /// band; since both bounds are inclusive, neighbouring bands meet at consecutive numbers.
        /// </summary>
        private int pointLower;
        /// <summary>
        /// 基本积分的下限（含）
        /// The least basic points of the rank.
        /// </summary>
        public int PointLower
        {
            get { return pointLower; }
            set { pointLower = value; }
        }

        private int pointUpper;
        /// <summary>
        /// 基本积分的上限（含）
        /// The most basic points of the rank.
        /// </summary>
        public int PointUpper
        {
            get { return pointUpper; }
            set { pointUpper = value; }
        }

        #region 各等级类别中的称号 Titles in the rank types

        /// <summary>
        /// Each title pairs with the UserRankType of the same number, so TitleOfUserRankType3 is
        /// the title under UserRankType.Type3; all ten start empty rather than null.
        /// </summary>
        private string titleOfUserRankType1 = string.Empty;
        public string TitleOfUserRankType1
        {
            get { return titleOfUserRankType1; }
            set { titleOfUserRankType1 = value; }
        }

        private string titleOfUserRankType2 = string.Empty;
        public string TitleOfUserRankType2
        {
            get { return titleOfUserRankType2; }
            set { titleOfUserRankType2 = value; }
        }

        private string titleOfUserRankType3 = string.Empty;
        public string TitleOfUserRankType3
        {
            get { return titleOfUserRankType3; }
            set { titleOfUserRankType3 = value; }
        }

        private string titleOfUserRankType4 = string.Empty;
        public string TitleOfUserRankType4
        {
            get { return titleOfUserRankType4; }
            set { titleOfUserRankType4 = value; }
        }

        private string titleOfUserRankType5 = string.Empty;
        public string TitleOfUserRankType5
        {
            get { return titleOfUserRankType5; }
            set { titleOfUserRankType5 = value; }
        }

        private string titleOfUserRankType6 = string.Empty;
        public string TitleOfUserRankType6
        {
            get { return titleOfUserRankType6; }
            set { titleOfUserRankType6 = value; }
        }

        private string titleOfUserRankType7 = string.Empty;
        public string TitleOfUserRankType7
        {
            get { return titleOfUserRankType7; }
            set { titleOfUserRankType7 = value; }
        }

        private string titleOfUserRankType8 = string.Empty;
        public string TitleOfUserRankType8
        {
            get { return titleOfUserRankType8; }
            set { titleOfUserRankType8 = value; }
        }

        private string titleOfUserRankType9 = string.Empty;
        public string TitleOfUserRankType9
        {
            get { return titleOfUserRankType9; }
            set { titleOfUserRankType9 = value; }
        }

        /// <summary>
        /// No member here picks a title by UserRankType, so a caller holding one must map each of
        /// the ten values to its own property.
        /// </summary>
        private string titleOfUserRankType10 = string.Empty;
        public string TitleOfUserRankType10
        {
            get { return titleOfUserRankType10; }
            set { titleOfUserRankType10 = value; }
        }

        #endregion
    }
}
