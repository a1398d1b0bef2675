using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户的统计：等级；用户还没有积分，等级都是0
    /// A user's statistics: the rank. Users earn no points yet, so every rank is 0.
    /// </summary>
    [Serializable]
    public class UserStatistics
    {
        private int rank = 0;
        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }
    }
}
