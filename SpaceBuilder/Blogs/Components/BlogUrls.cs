using SpaceBuilder.Components;

namespace SpaceBuilder.Blogs.Components
{
    /// <summary>
    /// 博客的链接地址
    /// The weblogs' URLs.
    /// </summary>
    public sealed class BlogUrls : ApplicationUrls
    {
        #region Singleton Pattern

        private static readonly BlogUrls _defaultInstance = new BlogUrls();

        private BlogUrls()
        {
        }

        public static BlogUrls Instance()
        {
            return _defaultInstance;
        }

        #endregion

        /// <summary>
        /// 博客的 MetaWeblog API 地址
        /// The weblog's MetaWeblog API address.
        /// </summary>
        public string MetaBlog(string applicationKey)
        {
            return FormatUrl("Blog_MetaBlog", applicationKey);
        }

        /// <summary>
        /// 下载文章的附件
        /// Downloads an article's attachment.
        /// </summary>
        public string DownloadPostAttachment(string applicationKey, int attachmentID)
        {
            return FormatUrl("Blog_DownloadPostAttachment", applicationKey, attachmentID);
        }

        /// <summary>
        /// 文章的短地址
        /// An article's short address.
        /// </summary>
        public string ShortLink(int postID)
        {
            return FormatUrl("Blog_ShortLink", postID);
        }

        /// <summary>
        /// 文章的页面
        /// An article's page.
        /// </summary>
        public string ShowPost(BlogThread post, Weblog weblog)
        {
            return FormatUrl("Blog_ShowPost", weblog.ApplicationKey, post.PostID);
        }

        /// <summary>
        /// 文章的页面（博客取自文章）
        /// An article's page; the weblog is the article's own.
        /// </summary>
        public string ShowPost(BlogThread post)
        {
            return ShowPost(post, post.Weblog);
        }

        /// <summary>
        /// 上传博客附件（对话窗口）
        /// Uploads an attachment to the weblog, in a dialog window.
        /// </summary>
        public string UploadBlogAttachment(string applicationKey)
        {
            return FormatUrl("Blog_UploadBlogAttachment", applicationKey);
        }

        /// <summary>
        /// 编辑文章（用户的用户名、文章ID）
        /// Edits an article: its user's name and its ID.
        /// </summary>
        public string PostEditor(string userName, int postID)
        {
            return FormatUrl("Blog_PostEditor", userName, postID);
        }
    }
}
