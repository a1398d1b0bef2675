namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子正文的格式
    /// The format of a post's body.
    /// </summary>
    public enum PostContentType
    {
        Normal = 0,
        Html = 1
    }
}
