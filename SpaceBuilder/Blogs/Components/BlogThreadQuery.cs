using System;
using TunyNet.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.Blogs.Components
{
    /// <summary>
    /// 文章查询条件
    /// The conditions of a query for articles.
    /// </summary>
    public class BlogThreadQuery
    {
        public int SectionID = -1;
        public int UserID = -1;
        public string TagName = string.Empty;

        private string subjectKeywords = string.Empty;
        public string SubjectKeywords
        {
            get { return StringUtils.StripSQLInjection(subjectKeywords); }
            set { subjectKeywords = value; }
        }

        public BlogPostConfig PostConfig = BlogPostConfig.Empty;
        public bool IsPublicFilter = true;
        public BlogThreadType BlogThreadType = BlogThreadType.Default;
        public DateTime DateFilter = DateTime.Now;
        public BlogThreadSortBy SortBy = BlogThreadSortBy.MostRecent;
        public SortOrder SortOrder = SortOrder.Descending;
        public int PageIndex = 0;
        public int PageSize = 20;
        public bool IgnorePaging = false;
        public int MaxRecords = -1;
        public bool IncludeTags = false;

        /// <summary>
        /// 是否跨博客的聚合列表
        /// Whether the list is taken across weblogs.
        /// </summary>
        public bool IsAggregate
        {
            get { return SectionID <= 0; }
        }

        /// <summary>
        /// 缓存键：包含每一个影响结果的条件，以 "BlogThreads::SectionID:" 开头
        /// The cache key: every condition that changes the result, starting with
        /// "BlogThreads::SectionID:" so that changes in a section clear its lists.
        /// </summary>
        public string CacheKey
        {
            get
            {
                return string.Format("BlogThreads::SectionID:{0}-UserID:{1}-Tag:{2}-Subject:{3}-PC:{4}-IP:{5}-BTT:{6}-DF:{7:yyyyMMdd}-SB:{8}-SO:{9}-PI:{10}-PS:{11}-IgP:{12}-MR:{13}-IT:{14}",
                    SectionID, UserID, TagName, SubjectKeywords, (int)PostConfig, IsPublicFilter, (int)BlogThreadType,
                    DateFilter, (int)SortBy, (int)SortOrder, PageIndex, PageSize, IgnorePaging, MaxRecords, IncludeTags);
            }
        }
    }
}
