using System.ComponentModel;

using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 查询条件设置
    /// </summary>
    public class UserBookmarkQuery
    {
        /// <summary>
        /// 发表书评的userid
        /// </summary>
        public int UserID = -1;

        /// <summary>
        /// 评论的目标编号
        /// </summary>
        public int BookmarkID = -1;

        /// <summary>
        /// 标签名
        /// </summary>
        public string TagName = string.Empty;

        /// <summary>
        /// 类别
        /// </summary>
        public BookmarkCategory Category = BookmarkCategory.All;

        /// <summary>
        /// 私有类别
        /// </summary>
        public PrivateType PrivateType = PrivateType.Public;

        /// <summary>
        /// 排序字段
        /// </summary>
        public SortUserBookmarksBy SortBy = SortUserBookmarksBy.CreateDate;

        /// <summary>
        /// 升降排序
        /// </summary>
        public SortOrder SortOrder = SortOrder.Descending;

        /// <summary>
        /// 取书签后是否包括书签的Tags，以提高效率
        /// </summary>
        public bool IncludeTags = true;

        /// <summary>
        /// 页次，此字段仅在IgnorePaging=False有效
        /// </summary>
        public int PageIndex = 0;

        /// <summary>
        /// 页尺寸，此字段仅在IgnorePaging=False有效
        /// </summary>
        public int PageSize = 15;

        /// <summary>
        /// 忽略分页，当设为True时，返回最大记录数。
        /// </summary>
        public bool IgnorePaging = false;

        /// <summary>
        /// 查询的最大记录数，默认为-1，-1代表全部
        /// </summary>
        public int MaxRecords = -1;

        /// <summary>
        /// Every field is in the key because each changes the result. TagName is used as given
        /// here, with no injection filtering, unlike BookmarkQuery.
        /// </summary>
        public string CacheKey
        {
            get
            {
                return string.Format("UserBookmarks::UserID:{0}-BookmarkID:{1}-TagName:{2}-Category:{3}-PrivateType:{4}-SB:{5}-SO:{6}-PI:{7}-PS:{8}-IP:{9}-MR:{10}-IncludeTags:{11}",
                    UserID, BookmarkID, TagName, (int)Category, (int)PrivateType, (int)SortBy, (int)SortOrder, PageIndex, PageSize, IgnorePaging, MaxRecords, IncludeTags);
            }
        }
    }
}
