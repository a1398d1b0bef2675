namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子正文的格式：普通文本或HTML
    /// The format of a post's body: plain text or HTML.
    /// </summary>
    public enum PostContentType
    {
        Normal = 0,
        Html = 1
    }
}
