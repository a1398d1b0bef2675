/*
 * Numbers the site's applications and their content kinds, grouped by tens: blogs from 1, forums
 * from 11, galleries from 21, files from 31 and bookmarks at 41, with 0 as the default Unknown.
 */
namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点中的应用
    /// The applications of the site.
    /// </summary>
    public enum ApplicationType
    {
        Unknown = 0,

        #region 博客 Blogs
        Weblog = 1,
        Blog = 2,
        Article = 3,
        #endregion

        #region 论坛 Forums
        Forums = 11,
        Forum = 12,
        ForumApplication = 13,
        #endregion

        #region 相册 Galleries
        Gallery = 21,
        PhotoGallery = 22,
        Picture = 23,
        #endregion

        #region 文件 Files
        FileGallery = 31,
        File = 32,
        FileSection = 33,
        FileManager = 34,
        ClubFile = 35,
        #endregion

        #region 其他 Others
        Bookmark = 41
        #endregion
    }
}
