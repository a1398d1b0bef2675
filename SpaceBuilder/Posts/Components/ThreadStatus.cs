namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 主题的状态
    /// A thread's status.
    /// </summary>
    public enum ThreadStatus
    {
        /// <summary>
        /// 全部状态：各状态的组合（论坛的主题查询默认组合三种状态）
        /// Every status: the union of the others, as the forums' thread query combines them.
        /// </summary>
        All = Normal | Waiting | Approval,
        Normal = 0,
        Waiting = 1,
        Approval = 2
    }
}
