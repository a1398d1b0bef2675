/*
 * Holds one page of a forum discussion and the thread state behind it. PostSet pairs a starting
 * ForumThread with its reply posts and paging counters, and Posts joins them into one list with
 * the thread first. ForumThread extends ForumPost with club, latest-post, neighbour-thread,
 * rating, counter and flag data. Several flags are derived rather than stored: deletion and
 * stickiness both read the shared displayOrder field, and announcement status combines the lock
 * flag with a far-future sticky date.
 */
using System;
using System.Collections.Generic;

namespace SpaceBuilder.Forums.Components {
	/// <summary>
	/// Paging defaults are 15 posts per page at index 0; TotalRecords is set by the caller and is
	/// not derived from Replies.
	/// </summary>
	public class PostSet {
		#region Private Members
		private int totalRecords = 0;
		private int pageSize = 15;
		private int pageIndex = 0;
		private ForumThread thread = null;
		private List<ForumPost> replies = null;
		#endregion
		#region Public properties
		public int TotalRecords {
			get { return totalRecords; }
			set { totalRecords = value; }
		}
		public int PageSize {
			get { return pageSize; }
			set { pageSize = value; }
		}
		public int PageIndex {
			get { return pageIndex; }
			set { pageIndex = value; }
		}
		public ForumThread Thread {
			get { return thread; }
			set { thread = value; }
		}
		public List<ForumPost> Replies {
			get { return replies; }
			set { replies = value; }
		}
		#endregion
		/// <summary>
		/// Builds a new list on every read, with Thread at position 0 followed by Replies in their
		/// order; Replies must be assigned first because AddRange rejects a null collection, while
		/// a null Thread is simply added as a null entry.
		/// </summary>
		public List<ForumPost> Posts {
			get {
				List<ForumPost> posts = new List<ForumPost>();
				posts.Add(Thread);
				posts.AddRange(Replies);
				return posts;
			}
		}
	}
    /// <summary>
    /// IThread.ThreadID is implemented explicitly and forwards to the inherited ThreadID, so the
    /// interface view and the class view share one value.
    /// </summary>
    public class ForumThread : ForumPost, SpaceBuilder.Posts.Components.IThread {
        #region Private Members
        private int clubID = 0;
        private string mostRecentPostAuthor = string.Empty;
        private int mostRecentPostAuthorID = 0;
        private int mostRecentPostID = 0;
        private int displayOrder = 0;
        private int nextThreadID = 0;
        private int prevThreadID = 0;
        private int ratingSum = 0;
        private int totalRatings = 0;
        /// <summary>
        /// Defaults to the enum member whose value is 0.
        /// </summary>
        private SpaceBuilder.Posts.Components.ThreadStatus status = 0;
        private bool isLocked = false;
        private bool isEssential = false;
        /// <summary>
        /// MinValue by default, which keeps IsAnnouncement false until a sticky date is set.
        /// </summary>
        private System.DateTime stickyDate = System.DateTime.MinValue;
        private System.DateTime lastRepliedDate = System.DateTime.MinValue;
        private int replyCount = 0;
        private int hitTimes = 0;
        private int rssViewTimes = 0;
        int SpaceBuilder.Posts.Components.IThread.ThreadID {
            get {
                return base.ThreadID;
            }
            set {
                base.ThreadID = value;
            }
        }
        #endregion
        #region Public Properties
        public int ClubID {
            get {
                return this.clubID;
            }
            set {
                this.clubID = value;
            }
        }
        public string MostRecentPostAuthor {
            get {
                return this.mostRecentPostAuthor;
            }
            set {
                this.mostRecentPostAuthor = value;
            }
        }
        public int MostRecentPostAuthorID {
            get {
                return this.mostRecentPostAuthorID;
            }
            set {
                this.mostRecentPostAuthorID = value;
            }
        }
        public int MostRecentPostID {
            get {
                return this.mostRecentPostID;
            }
            set {
                this.mostRecentPostID = value;
            }
        }
        public int DisplayOrder {
            get {
                return this.displayOrder;
            }
            set {
                this.displayOrder = value;
            }
        }
        /// <summary>
        /// Deletion is encoded as DisplayOrder -1, the same field that IsSticky reads and writes.
        /// </summary>
        public bool IsDelete {
            get {
                if ((this.displayOrder == -1)) {
                    return true;
                }
                else {
                    return false;
                }
            }
        }
        public bool IsAnnouncement {
            get {
                // True only when the thread is locked and its sticky date lies more than two years
                // after the current local time; a sticky date three years ahead qualifies, one
                // year ahead does not.
                if (((this.StickyDate > System.DateTime.Now.AddYears(2)) 
                            && (this.IsLocked == true))) {
                    return true;
                }
                else {
                    return false;
                }
            }
        }
        public bool IsPopular {
            get {
                // Always false, whatever the hit or reply counts are.
                return false;
            }
        }
        public int NextThreadID {
            get {
                return this.nextThreadID;
            }
            set {
                // Negative IDs are stored as 0, so setting -5 yields 0.
                if ((value < 0)) {
                    this.nextThreadID = 0;
                }
                else {
                    this.nextThreadID = value;
                }
            }
        }
        public int PrevThreadID {
            get {
                return this.prevThreadID;
            }
            set {
                // Same clamping as NextThreadID: any negative value becomes 0.
                if ((value < 0)) {
                    this.prevThreadID = 0;
                }
                else {
                    this.prevThreadID = value;
                }
            }
        }
        public int RatingSum {
            get {
                return this.ratingSum;
            }
            set {
                this.ratingSum = value;
            }
        }
        public int TotalRatings {
            get {
                return this.totalRatings;
            }
            set {
                this.totalRatings = value;
            }
        }
        public double ThreadRating {
            get {
                // With no ratings the average is reported as 0 instead of dividing by zero, which
                // on doubles would give NaN or infinity.
                if ((this.TotalRatings == 0)) {
                    return 0D;
                }
                else {
                    // Both operands are cast to double so the average keeps its fraction: a sum of
                    // 9 over 2 ratings gives 4.5, not 4.
                    return (((double)(this.RatingSum)) 
                                / ((double)(this.TotalRatings)));
                }
            }
        }
        public SpaceBuilder.Posts.Components.ThreadStatus Status {
            get {
                return this.status;
            }
            set {
                this.status = value;
            }
        }
        public bool IsLocked {
            get {
                return this.isLocked;
            }
            set {
                this.isLocked = value;
            }
        }
        public bool IsEssential {
            get {
                return this.isEssential;
            }
            set {
                this.isEssential = value;
            }
        }
        public bool IsSticky {
            get {
                if ((this.displayOrder == 1)) {
                    return true;
                }
                else {
                    return false;
                }
            }
            set {
                // Writing true sets DisplayOrder to 1 and false sets it to 0, so clearing
                // stickiness on a thread marked deleted (-1) also clears that mark.
                if (value) {
                    this.displayOrder = 1;
                }
                else {
                    this.displayOrder = 0;
                }
            }
        }
        public System.DateTime StickyDate {
            get {
                return this.stickyDate;
            }
            set {
                this.stickyDate = value;
            }
        }
        public System.DateTime LastRepliedDate {
            get {
                return this.lastRepliedDate;
            }
            set {
                this.lastRepliedDate = value;
            }
        }
        public int ReplyCount {
            get {
                return this.replyCount;
            }
            set {
                this.replyCount = value;
            }
        }
        public int HitTimes {
            get {
                return this.hitTimes;
            }
            set {
                this.hitTimes = value;
            }
        }
        public int RssViewTimes {
            get {
                return this.rssViewTimes;
            }
            set {
                this.rssViewTimes = value;
            }
        }
        #endregion
    }
}
