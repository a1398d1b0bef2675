namespace SpaceBuilder.Components
{
    /// <summary>
    /// 全文搜索的种类：搜索哪一类内容
    /// The kinds of full-text search: what the search looks in.
    /// </summary>
    public enum FullTextSearchType
    {
        Default = 0,
        All = 1,
        PostFullText = 2,
        Blog = 3,
        Gallery = 4,
        File = 5,
        Forum = 6,
        Bookmark = 7,
        News = 8,
        Event = 9,
        Club = 10,
        Person = 11,
        Member = 12
    }
}
