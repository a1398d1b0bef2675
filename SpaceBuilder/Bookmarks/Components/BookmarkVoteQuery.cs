using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 查询条件设置
    /// </summary>
    public class BookmarkVoteQuery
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
        /// 投票类别
        /// </summary>
        public VoteType VoteType = VoteType.Backer;

        /// <summary>
        /// 排序字段
        /// </summary>
        public SortBookmarkVotesBy SortBy = SortBookmarkVotesBy.CreateDate;

        /// <summary>
        /// 升降排序
        /// </summary>
        public SortOrder SortOrder = SortOrder.Descending;

        /// <summary>
        /// 页次，此字段仅在IgnorePaging=False有效
        /// </summary>
        public int PageIndex = 0;

        /// <summary>
        /// 页尺寸，此字段仅在IgnorePaging=False有效
        /// </summary>
        public int PageSize = 50;

        /// <summary>
        /// 忽略分页，当设为True时，返回最大记录数。
        /// </summary>
        public bool IgnorePaging = false;

        /// <summary>
        /// 查询的最大记录数，默认为100000，IgnorePaging=True时候，返回查询字段加上查询的最大记录数记录，
        /// 默认情况下PageSize=50，IgnorePaging=False时候，返回50条记录
        /// </summary>
        public int MaxRecords = 100000;

        /// <summary>
        /// 返回在Cache中的Key名
        /// </summary>
        public string CacheKey
        {
            get
            {
                // Every field that changes the result is in the key, so two queries differing only
                // in paging or sort are cached apart. A new filter field must be added here too,
                // or different queries would share a cached result.
                return string.Format("UserBookmarkVotes::UserID:{0}-BookmarkID:{1}-VoteType:{2}-SB:{3}-SO:{4}-PI:{5}-PS:{6}-IP:{7}-MR:{8}",
                    UserID, BookmarkID, (int)VoteType, (int)SortBy, (int)SortOrder, PageIndex, PageSize, IgnorePaging, MaxRecords);
            }
        }
    }
}
