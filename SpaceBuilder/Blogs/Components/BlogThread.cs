/*
 * Models a blog article thread: a BlogPost plus thread state such as ratings, counters, sticky and
 * lock flags, and tags. Per-post switches are kept in two ways: aggregation options as bits of a
 * BlogPostConfig value, other options as strings in the extended attributes that are parsed back
 * with defaults on read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using SpaceBuilder.Posts.Components;
using SpaceBuilder.Blogs.Configuration;
using SpaceBuilder.Components;

namespace SpaceBuilder.Blogs.Components {
	[Serializable]
	public class BlogThread : BlogPost, IThread {
		private bool isPublic = true;
		/// <summary>
		/// Backs IsAggregated, IsCommunityAggregated and SyndicateExcerpt, each of which reads or
		/// sets its own bit.
		/// </summary>
		private BlogPostConfig postConfig = BlogPostConfig.Empty;

		public BlogThread() {
		}

		public Weblog Weblog {
			get {
				// Returns null both when no section is found and when the section is not a Weblog,
				// because the "as" cast yields null.
				if (this.Section != null) {
					return this.Section as Weblog;
				}
				return null;
			}
		}

		public bool IsPublic {
			get { return isPublic; }
			set { isPublic = value; }
		}

		/// <summary>
		/// 贴子配置
		/// </summary>
		public BlogPostConfig PostConfig {
			get { return postConfig; }
			set { postConfig = value; }
		}

		/// <summary>
		/// 贴子是否可用于基于标签提取
		/// </summary>
		public bool IsAggregated {
			get { return GetPostConfig(BlogPostConfig.IsAggregated); }
			set { SetPostConfig(BlogPostConfig.IsAggregated, value); }
		}

		/// <summary>
		/// 贴子是否可用于公共博客聚合
		/// </summary>
		public bool IsCommunityAggregated {
			get { return GetPostConfig(BlogPostConfig.IsCommunityAggregated); }
			set { SetPostConfig(BlogPostConfig.IsCommunityAggregated, value); }
		}

		/// <summary>
		/// 是否启用自动聚合标题（RSS中标题自动添加标签链接）
		/// </summary>
		public bool SyndicateExcerpt {
			get { return GetPostConfig(BlogPostConfig.SyndicateExcerpt); }
			set { SetPostConfig(BlogPostConfig.SyndicateExcerpt, value); }
		}

		/// <summary>
		/// 文章的评论方式
		/// </summary>
		public CommentModerationType ModerationType {
			// A missing attribute reads as "None"; Enum.Parse is case-sensitive here and throws if
			// a stored value matches no CommentModerationType name.
			get { return (CommentModerationType)Enum.Parse(typeof(CommentModerationType), GetString("CommentModerationType", "None"), false); }
			set { SetExtendedAttribute("CommentModerationType", value.ToString()); }
		}

		/// <summary>
		/// Backed by the "EverPublished" attribute; an absent value reads as false.
		/// </summary>
		internal bool EverTracked {
			get { return GetBool("EverPublished", false); }
			set { SetExtendedAttribute("EverPublished", value.ToString()); }
		}

		/// <summary>
		/// 文章是否满足可以显示的条件
		/// 1、已经过审核
		/// 2、发表时间不大于当前时间
		/// </summary>
		public bool IsPostEnabled {
			get {
				// DateTime.Now is local time, so a post dated in the future stays hidden until
				// that moment passes.
				return this.IsApproved && this.PostDate <= DateTime.Now;
			}
		}

		/// <summary>
		/// 文章是否启用投票功能
		/// </summary>
		public bool EnableRatings {
			get { return GetBool("EnableRatings", true); }
			set { SetExtendedAttribute("EnableRatings", value.ToString()); }
		}

		/// <summary>
		/// 文章是否接受Trackback
		/// </summary>
		public bool EnableTrackBacks {
			get { return GetBool("EnableTrackBacks", true); }
			set { SetExtendedAttribute("EnableTrackBacks", value.ToString()); }
		}

		/// <summary>
		/// 文章是否接受XmlRpc通知
		/// </summary>
		public bool EnableXmlRpcPings {
			get { return GetBool("EnableXmlRpcPings", true); }
			set { SetExtendedAttribute("EnableXmlRpcPings", value.ToString()); }
		}

		List<UserTag> tags = null;
		public List<UserTag> Tags {
			get {
				// Created lazily on first access, so Tags is never null and callers can add to it
				// directly.
				if (tags == null) tags = new List<UserTag>();
				return tags;
			}
		}

		int[] tagIDs = null;
		public int[] TagIDs {
			get { return tagIDs; }
			set { tagIDs = value; }
		}

		public bool HasExcerpt {
			get { return Excerpt != null && Excerpt.Length > 0; }
		}

		/// <summary>
		/// Sets the bits with OR or clears them with AND NOT, leaving all other bits as they were.
		/// </summary>
		protected void SetPostConfig(BlogPostConfig bpc, bool isSelected) {
			if (isSelected)
				PostConfig |= bpc;
			else
				PostConfig = PostConfig & (~bpc);
		}

		protected bool GetPostConfig(BlogPostConfig bpc) {
			return IsPostConfigSelected(PostConfig, bpc);
		}

		/// <summary>
		/// True only when every bit of item is set in current; for example, current A|B with item
		/// A|C gives false.
		/// </summary>
		public static bool IsPostConfigSelected(BlogPostConfig current, BlogPostConfig item) {
			return (current & item) == item;
		}

		int ratingSum = 0;
		public int RatingSum {
			get { return ratingSum; }
			set { ratingSum = value; }
		}

		int totalRatings = 0;
		public int TotalRatings {
			get { return totalRatings; }
			set { totalRatings = value; }
		}

		public double ThreadRating {
			get {
				// Average rating; zero ratings give 0.0 instead of dividing by zero, and RatingSum
				// 14 over TotalRatings 4 gives 3.5.
				if (TotalRatings == 0)
					return 0.0;
				else
					return (double)RatingSum / (double)TotalRatings;
			}
		}

		ThreadStatus status = ThreadStatus.Normal;
		public ThreadStatus Status {
			get { return status; }
			set { status = value; }
		}

		bool isLocked = false;
		public bool IsLocked {
			get { return isLocked; }
			set { isLocked = value; }
		}

		bool isEssential = false;
		public bool IsEssential {
			get { return isEssential; }
			set { isEssential = value; }
		}

		bool isSticky = false;
		public bool IsSticky {
			get { return isSticky; }
			set { isSticky = value; }
		}

		DateTime stickyDate = DateTime.MinValue;
		public DateTime StickyDate {
			get { return stickyDate; }
			set { stickyDate = value; }
		}

		DateTime lastRepliedDate = DateTime.MinValue;
		public DateTime LastRepliedDate {
			get { return lastRepliedDate; }
			set { lastRepliedDate = value; }
		}

		int replyCount = 0;
		public int ReplyCount {
			get { return replyCount; }
			set { replyCount = value; }
		}

		int hitTimes = 0;
		public int HitTimes {
			get { return hitTimes; }
			set { hitTimes = value; }
		}

		int rssViewTimes = 0;
		public int RssViewTimes {
			get { return rssViewTimes; }
			set { rssViewTimes = value; }
		}

		#region IThread Members

		/// <summary>
		/// Explicit IThread implementation that forwards to the inherited ThreadID.
		/// </summary>
		int IThread.ThreadID {
			get {
				return base.ThreadID;
			}
			set {
				base.ThreadID = value;
			}
		}

		#endregion
	}
}
