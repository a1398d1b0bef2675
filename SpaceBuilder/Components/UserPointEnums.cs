namespace SpaceBuilder.Components
{
    /// <summary>
    /// 积分项：用户因什么得到或失去积分
    /// The point items: what users gain or lose points for.
    /// </summary>
    public enum UserPointItemEnum
    {
        /// <summary>管理员奖励 Awarded by an administrator</summary>
        ManualAward = 1,
        /// <summary>管理员处罚 Deducted by an administrator</summary>
        ManualDeduct = 2
    }

    /// <summary>
    /// 积分的种类
    /// The kinds of points.
    /// </summary>
    public enum UserPointCategory
    {
        /// <summary>基本积分，决定用户等级 Basic points, which decide the rank</summary>
        Basic = 1,
        /// <summary>举报积分 Points for reports</summary>
        Report = 2,
        /// <summary>信用积分 Credit points</summary>
        Credit = 3,
        /// <summary>交易积分 Trade points</summary>
        Trade = 4
    }

    /// <summary>
    /// 积分项的分组：基本积分项和各个应用的积分项
    /// The groups of point items: the basic ones and each application's.
    /// </summary>
    public enum CategoryOfPoint
    {
        BasicPointItems = 1,
        Blogs = 2,
        Galleries = 3,
        Files = 4,
        Bookmarks = 5,
        Forums = 6,
        Events = 7,
        Clubs = 8
    }
}
