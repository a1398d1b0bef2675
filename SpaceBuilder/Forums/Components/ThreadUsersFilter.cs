namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 主题列表按用户的筛选
    /// How a list of forum threads is filtered by a user.
    /// </summary>
    public enum ThreadUsersFilter
    {
        None = 0,
        /// <summary>
        /// 用户发起的主题
        /// The threads the user started.
        /// </summary>
        CreatedBy = 1,
        OriginalPoster = CreatedBy,
        /// <summary>
        /// 用户发起或回复过的主题
        /// The threads the user started or replied to.
        /// </summary>
        Participated = 2
    }
}
