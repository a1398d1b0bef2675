/*
 * Holds the filter, sort and paging options for a blog comment lookup and turns them into a cache
 * key.
 */
using System;
using System.Xml.Serialization;

using SpaceBuilder.Posts.Components;
using SpaceBuilder.Blogs.Configuration;
using SpaceBuilder.Components;
using TunyNet.Utils;

namespace SpaceBuilder.Blogs.Components {
	public class BlogCommentQuery {
		public int SectionID = -1;
		public int ThreadID = -1;
		public ApprovalStatus? CommentApprovalStatus = null;
		public int UserID = -1;
		private string bodyKeywords = String.Empty;
		public string BodyKeywords {
			// Keywords pass through StringUtils.StripSQLInjection on every read, so the cache key
			// and any consumer get the processed text rather than the raw value.
			get { return StringUtils.StripSQLInjection(bodyKeywords); }
			set { bodyKeywords = value; }
		}

		public int PageIndex = 0;
		public int PageSize = 20;
		public BlogCommentSortBy SortBy = BlogCommentSortBy.PostDate;
		public SortOrder SortOrder = SortOrder.Descending;
		public bool IgnorePaging = false;
		public int MaxRecords = -1;

		public string CacheKey {
			get {
				// Every field goes into the key, so changing any filter, page or sort setting
				// gives a different key; an unset approval status is written as -1.
				return string.Format("BlogComments::SectionID:{0}-ThreadID:{1}-ApprovalStatus:{2}-UserID:{3}-BodyKeywords:{4}-PI:{5}-PS:{6}-SB:{7}-SO:{8}-IP:{9}-MaxRecords:{10}",
					SectionID,
					ThreadID,
					CommentApprovalStatus.HasValue ? (int)CommentApprovalStatus.Value : -1,
					UserID,
					BodyKeywords,
					PageIndex,
					PageSize,
					(int)SortBy,
					(int)SortOrder,
					IgnorePaging,
					MaxRecords);
			}
		}
	}
}
