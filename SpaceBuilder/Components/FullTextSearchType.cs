namespace SpaceBuilder.Components
{
    /// <summary>
    /// 全文搜索的种类：搜索哪一类内容（值在查询字符串的 SearchType 中，网摘为25）
    /// The kinds of full-text search: what the search looks in. The value goes in the query
    /// string's SearchType; bookmarks are 25, as BookmarkFullTextQuery writes.
    /// </summary>
    public enum FullTextSearchType
    {
        Default = 0,
        All = 1,
        PostFullText = 2,
        Blog = 21,
        Gallery = 22,
        File = 23,
        Forum = 24,
        Bookmark = 25,
        News = 26,
        Event = 31,
        Club = 32,
        Person = 41,
        Member = 42
    }
}
