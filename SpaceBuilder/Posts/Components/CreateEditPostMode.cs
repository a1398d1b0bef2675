namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 发帖编辑器的模式
    /// The post editor's mode.
    /// </summary>
    public enum CreateEditPostMode
    {
        NewPost = 0,
        ReplyPost = 1,
        EditPost = 2
    }
}
