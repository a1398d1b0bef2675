namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 主题列表的排序依据
    /// What a list of forum threads is sorted by.
    /// </summary>
    public enum SortThreadsBy
    {
        LastRepliedDate = 0,
        Default = LastRepliedDate,
        LastModifiedDate = 1,
        /// <summary>
        /// 按显示顺序（置顶在前），再按最后回复时间
        /// By display order (sticky threads first), then by the last reply.
        /// </summary>
        Display = 2,
        PostDate = 3,
        ReplyCount = 4,
        HitTimes = 5,
        TotalRatings = 6
    }
}
