using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户的积分和等级
    /// A user's points and rank.
    /// </summary>
    [Serializable]
    public class UserStatistics
    {
        private int rank = 0;
        /// <summary>
        /// 等级，按基本积分落在哪个用户等级的范围内
        /// The rank: the user rank whose range holds the basic points.
        /// </summary>
        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        private float basicPoints = 0;
        public float BasicPoints
        {
            get { return basicPoints; }
            set { basicPoints = value; }
        }

        private float reportPoints = 0;
        public float ReportPoints
        {
            get { return reportPoints; }
            set { reportPoints = value; }
        }

        private float creditPoints = 0;
        public float CreditPoints
        {
            get { return creditPoints; }
            set { creditPoints = value; }
        }

        private float tradePoints = 0;
        public float TradePoints
        {
            get { return tradePoints; }
            set { tradePoints = value; }
        }
    }
}
