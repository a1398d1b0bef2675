/*
 * Holds the thread, approval filter, sort and paging settings for a forum post query, and turns
 * all of them into one cache key string so that each combination is cached apart.
 */
using System;
using System.Data.Common;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Configuration;

namespace SpaceBuilder.Forums.Components
{
    public class ForumPostSetQuery
    {
        public int ThreadID = -1;
        public ApprovalStatus? PostApprovalStatus = ApprovalStatus.Approved;
        public SortPostsBy SortBy = SortPostsBy.PostDate;
        public SortOrder SortOrder = SortOrder.Descending;

        /// <summary>
        /// Read from the forum configuration when the object is built; afterwards only SetPageSize
        /// changes it.
        /// </summary>
        private int pageSize = ForumConfiguration.Instance().PostsPerPage;
        public int PageIndex = 0;
        public bool IgnorePaging = false;
        public int MaxRecords = -1;

        public int PageSize { get { return pageSize; } }
        public void SetPageSize(int value)
        {
            pageSize = value;
        }

        public string CacheKey
        {
            // A null approval status goes into the key as -1.
            get { return String.Format("ForumPostSets::ThreadID:{0}-PostApprovalStatus:{1}-PS:{2}-PI:{3}-SB:{4}-SO:{5}-IgnorePaging:{6}-MaxRecords:{7}", ThreadID, PostApprovalStatus.HasValue ? (int)PostApprovalStatus.Value : -1, PageSize, PageIndex, (int)SortBy, (int)SortOrder, IgnorePaging, MaxRecords); }
        }
    }
}
