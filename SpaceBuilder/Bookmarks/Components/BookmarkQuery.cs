/*
 * Gathers the filters, sort, paging and tag-loading options for a bookmark list search, and
 * derives a cache key from all of them. The fields are public with no range checks. TagName and
 * TitleKeywords are stored raw and passed through StringUtils.StripSQLInjection each time they are
 * read, so the cache key and any query built from this object see the processed text.
 */
using System.ComponentModel;

using SpaceBuilder.Components;
using TunyNet.Utils;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 查询条件设置
    /// </summary>
    public class BookmarkQuery
    {
        /// <summary>
        /// 类别
        /// </summary>
        public BookmarkCategory Category = BookmarkCategory.All;

        /// <summary>
        /// 私有类别
        /// </summary>
        public PrivateType PrivateType = PrivateType.Public;

        /// <summary>
        /// 查找指定用户ID，为-1时不作为查询条件
        /// </summary>
        public int UserID =-1;

        /// <summary>
        /// Keeps the raw value as assigned. The getter returns the processed form.
        /// </summary>
        private string tagName = string.Empty;
        /// <summary>
        /// 标签名
        /// </summary>
        public string TagName
        {
            // The processing runs again on every read rather than once when the value is set.
            get { return StringUtils.StripSQLInjection(tagName); }
            set { tagName = value; }
        }

        private string titleKeywords = string.Empty;
        /// <summary>
        /// 链接标题关键字
        /// </summary>
        public string TitleKeywords
        {
            // Same read-time processing as TagName.
            get { return StringUtils.StripSQLInjection(titleKeywords); }
            set { titleKeywords = value; }
        }

        /// <summary>
        /// 排序字段
        /// </summary>
        public SortBookmarksBy SortBy = SortBookmarksBy.CreateDate;

        /// <summary>
        /// 升降排序
        /// </summary>
        public SortOrder SortOrder = SortOrder.Descending;

        /// <summary>
        /// 取书签后是否包括书感的Tags，以提高效率
        /// </summary>
        public bool IncludeTags = true;

        /// <summary>
        /// 页次，此字段仅在IgnorePaging=False有效
        /// </summary>
        public int PageIndex = 0;

        /// <summary>
        /// 页尺寸，此字段仅在IgnorePaging=False有效
        /// </summary>
        public int PageSize = 10;

        /// <summary>
        /// 忽略分页，当设为True时，返回最大记录数。
        /// </summary>
        public bool IgnorePaging = false;

        /// <summary>
        /// 查询的最大记录数，默认为100000，IgnorePaging=True时候，返回查询字段加上查询的最大记录数记录，
        /// 默认情况下PageSize=10，IgnorePaging=False时候，返回10条记录
        /// </summary>
        public int MaxRecords = 100000;

        /// <summary>
        /// 返回在Cache中的Key名
        /// </summary>
        public string CacheKey
        {
            get
            {
                // All twelve options go into the key, so two queries that differ only in
                // IncludeTags are cached separately. Enums are written as integers. With the
                // defaults, the key ends in "-PS:10-IP:False-MR:100000-IncludeTags:True".
                return string.Format("Bookmarks::Category:{0}-PrivateType:{1}-UserID:{2}-TagName:{3}-TitleKeywords:{4}-SB:{5}-SO:{6}-PI:{7}-PS:{8}-IP:{9}-MR:{10}-IncludeTags:{11}",
                    (int)Category, (int)PrivateType, UserID, TagName, TitleKeywords,(int)SortBy, (int)SortOrder, PageIndex, PageSize, IgnorePaging, MaxRecords, IncludeTags);
            }
        }
    }
}
