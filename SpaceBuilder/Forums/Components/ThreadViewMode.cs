namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 主题列表的查看方式
    /// How a list of forum threads is chosen.
    /// </summary>
    public enum ThreadViewMode
    {
        NewPosts = 0
    }
}
