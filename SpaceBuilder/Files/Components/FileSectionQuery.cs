using TunyNet.Data;
using TunyNet.Common;
using TunyNet.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Posts.Components;
namespace SpaceBuilder.Files.Components
{
	/// <summary>
	/// FileSectionActiveStatus
	/// </summary>
	public enum FileSectionActiveStatus
	{
		/// <summary>
		/// All = -1 selects folders regardless of active state; the numeric value is written into
		/// the cache key.
		/// </summary>
		All = -1,
		
		NotActive = 0,
		
		IsActive = 1
	}


	/// <summary>
	/// FileSectionsSortBy
	/// </summary>
	public enum FileSectionsSortBy
	{
		/// <summary>
		/// 按建立时间排序
		/// </summary>
		CreateDate = 1,
		
		/// <summary>
		/// 按资源数排序
		/// </summary>
		Points = 2,
		
		/// <summary>
		/// 按文档数排序
		/// </summary>
		PostCount = 3,

		/// <summary>
		/// 按评论排序
		/// </summary>
		CommentCount = 6,
		
		/// <summary>
		/// 按本周最高访问次数排序
		/// </summary>
		WeekHitTimes = 11,
		
		/// <summary>
		/// 按主题点击量排序
		/// </summary>
		HitTimes = 12
	}

    /// <summary>
	/// FileCommentsSortBy
	/// </summary>
	public enum FileCommentsSortBy
	{
		/// <summary>
		/// 按主题时间排序
		/// </summary>
		PostDate = 1


	}

	/// <summary>
	/// FileThreadsSortBy
	/// </summary>
	public enum FileThreadsSortBy
	{
		/// <summary>
		/// 按主题标题排序
		/// </summary>
		Subject = 0,
		
		/// <summary>
		/// 按作者排序
		/// </summary>
		Author = 1,
		
		/// <summary>
		/// 按回复数排序
		/// </summary>
		ReplyCount = 2,
		
		/// <summary>
		/// 按主题点击量排序
		/// </summary>
		HitTimes = 3,
		
		/// <summary>
		/// 按主题评分排序
		/// </summary>
		TotalRatings = 4,
		
		/// <summary>
		/// 按计主题时间排序
		/// </summary>
		PostDate = 5,

		/// <summary>
		/// 按下载数排序
		/// </summary>
		Downloads = 6
	}

	/// <summary>
	/// 文档类型
	/// </summary>
	public enum FilePostType
	{
		/// <summary>
		/// 评论
		/// </summary>
		Comment = 1,

		/// <summary>
		/// 文档
		/// </summary>
		File = 2
	}


    /// <summary>
    /// 文件夹查询信息
    /// </summary>
    public class FileSectionQuery
    {
        #region Query属性

        public string CacheKey
        {
            get
            {
                // The "FileSections::" prefix is what Update and Delete match to clear all cached
                // pages at once. MaxRecords is not in the key, so two queries differing only there
                // share a cache entry.
                return string.Format("FileSections::ClubID:{0}-ActiveStatus:{1}-OnlyShowHasContent:{2}-SB:{3}-SO:{4}-PI:{5}-PS:{6}-IP:{7}", ClubID, (int)ActiveStatus, OnlyShowHasContent, (int)SortBy, (int)SortOrder, PageIndex, PageSize, IgnorePaging);
            }
        }

        /// <summary>
        /// -1 is the default club filter value.
        /// </summary>
        public int ClubID = -1;


        public FileSectionActiveStatus ActiveStatus = FileSectionActiveStatus.IsActive;


        public bool OnlyShowHasContent = true;


        public FileSectionsSortBy SortBy = FileSectionsSortBy.CreateDate;


        public SortOrder SortOrder = SortOrder.Descending;


        /// <summary>
        /// 页索引
        /// </summary>
        public int PageIndex = 0;

        
        /// <summary>
        /// 页大小
        /// </summary>
        public int PageSize = 20;


        /// <summary>
        /// 是否忽略分页
        /// </summary>
        public bool IgnorePaging = false;
        

        /// <summary>
        /// 本次查询记录最大数
        /// </summary>
        public int MaxRecords = 1000;

       
        #endregion
    }
}
