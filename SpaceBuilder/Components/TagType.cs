namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户标签的类别：标签所标记的内容
    /// What a user's tags mark.
    /// </summary>
    public enum TagType
    {
        /// <summary>博客文章 Blog articles</summary>
        Weblog_Thread = 11,
        /// <summary>相册 Photo galleries</summary>
        Gallery = 21,
        /// <summary>我的照片 My photos</summary>
        MyPosts = 22,
        /// <summary>文件 Files</summary>
        FileGallery = 31,
        /// <summary>书签（书签提供者的SQL按 13 查找） Bookmarks (13 in the bookmark provider's SQL)</summary>
        Bookmark = 13,
        /// <summary>通讯录 Contacts</summary>
        AddressList = 51
    }
}
