namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 版块的排序依据
    /// What sections are sorted by.
    /// </summary>
    public enum SortSectionsBy
    {
        /// <summary>
        /// 按树中的位置：深度、排序号、创建时间
        /// Tree order: depth, then sort order, then creation date.
        /// </summary>
        SortOrder = 0,
        Default = SortOrder,
        Name = 1,
        PostDate = 2,
        TotalThreads = 3,
        TotalPosts = 4,
        /// <summary>
        /// 按别名升序
        /// By alias, ascending.
        /// </summary>
        AliasAESC = 5
    }
}
