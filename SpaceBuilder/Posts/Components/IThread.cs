namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 主题：主题帖实现的接口
    /// A thread, as its first post implements it.
    /// </summary>
    public interface IThread
    {
        int ThreadID { get; set; }
    }
}
