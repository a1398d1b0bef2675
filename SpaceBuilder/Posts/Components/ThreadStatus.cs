namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 主题的状态
    /// A thread's status.
    /// </summary>
    public enum ThreadStatus
    {
        All = -1,
        Normal = 0,
        Waiting = 1,
        Approval = 2
    }
}
