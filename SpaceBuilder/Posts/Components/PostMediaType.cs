namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子包含的媒体类型
    /// The kinds of media a post carries.
    /// </summary>
    public enum PostMediaType
    {
        Empty = 0
    }
}
