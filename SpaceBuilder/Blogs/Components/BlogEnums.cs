using System;

namespace SpaceBuilder.Blogs.Components
{
    /// <summary>
    /// 博客帖子的类型
    /// The kinds of weblog posts.
    /// </summary>
    public enum BlogPostType
    {
        /// <summary>原创文章 An original article</summary>
        Post = 0,
        /// <summary>转贴文章 A reposted article</summary>
        Article = 1,
        /// <summary>评论 A comment</summary>
        Comment = 2,
        Trackback = 3,
        Pingback = 4
    }

    /// <summary>
    /// 文章的配置项（按位组合）
    /// An article's options, combined as bits.
    /// </summary>
    [Flags]
    public enum BlogPostConfig
    {
        Empty = 0,
        IsAggregated = 1,
        IsCommunityAggregated = 2,
        SyndicateExcerpt = 4
    }

    /// <summary>
    /// 文章的评论方式
    /// How an article's comments are moderated.
    /// </summary>
    public enum CommentModerationType
    {
        None = 0,
        Anonymous = 1,
        All = 2,
        Disabled = 3
    }

    /// <summary>
    /// 按博客的活动状态查询
    /// The weblogs a query takes by their state; IsActive is the value of the IsActive column.
    /// </summary>
    public enum BlogActiveStatus
    {
        NotActive = 0,
        IsActive = 1,
        All = 2
    }

    /// <summary>
    /// 博客的排序
    /// Orders of weblogs.
    /// </summary>
    public enum SortBlogsBy
    {
        CreateDate,
        Points,
        PostCount,
        CommentCount,
        WeekHitTimes,
        HitTimes
    }

    /// <summary>
    /// 评论的排序
    /// Orders of comments.
    /// </summary>
    public enum BlogCommentSortBy
    {
        PostDate,
        PostID
    }

    /// <summary>
    /// 文章的排序
    /// Orders of articles.
    /// </summary>
    public enum BlogThreadSortBy
    {
        MostRecent,
        TotalReplies,
        TotalViews,
        TotalRatings,
        PostID,
        LastRepliedDateDesc
    }

    /// <summary>
    /// 文章列表的种类：全部、按标签，或按日、月、年归档
    /// What a list of articles takes: all, by tag, or the archive of a day, month or year.
    /// </summary>
    public enum BlogThreadType
    {
        Default,
        Tag,
        Day,
        Month,
        Year
    }
}
