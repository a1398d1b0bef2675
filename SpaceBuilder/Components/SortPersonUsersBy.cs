namespace SpaceBuilder.Components
{
    /// <summary>
    /// 个人用户的排序依据
    /// What persons are sorted by.
    /// </summary>
    public enum SortPersonUsersBy
    {
        /// <summary>注册日期 Date of registration</summary>
        RegDate = 0,
        /// <summary>上次登录 Last sign-in</summary>
        RecentlyVisit = 1,
        /// <summary>用户名 User name</summary>
        UserName = 2,
        /// <summary>电子信箱 E-mail address</summary>
        Email = 3,
        /// <summary>浏览次数 Visits</summary>
        Views = 4,
        /// <summary>本周浏览 Visits this week</summary>
        WeekViews = 5,
        /// <summary>用户积分 Points</summary>
        UserPoint = 6,
        /// <summary>用户级别 Rank</summary>
        UserRank = 7,
        /// <summary>朋友数量 Friends</summary>
        FriendCount = 8,
        /// <summary>最近注册的在前（用户只记注册日期） The latest registered first: users keep only that date</summary>
        DateModifiedDesc = RegDate
    }
}
