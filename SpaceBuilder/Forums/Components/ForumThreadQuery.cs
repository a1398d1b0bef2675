/*
 * Carries the filter, sort and paging settings for a forum thread listing and turns them into one
 * cache key string. Callers set the public fields, then read CacheKey; that read can change
 * DisplayLocation, so set ClubID and ForumID first.
 */
using System.Web;
using TunyNet.Configuration;
using TunyNet.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// Wrapper for passing thread query values(for paging and custom display)
    /// </summary>
    public class ForumThreadQuery
    {
        public int            ClubID = -1;
        public int            ForumID = -1;
        public int            UserID = -1;
        public ForumType      ForumType = ForumType.Normal;
        /// <summary>
        /// The default ORs three status flags together, and the key records the result as one
        /// integer.
        /// </summary>
        public ThreadStatus   Status = ThreadStatus.Normal | ThreadStatus.Approval | ThreadStatus.Waiting;
        public ThreadUsersFilter UserFilter = ThreadUsersFilter.OriginalPoster;
        /// <summary>
        /// Nullable: when no approval status is set, the key writes -1 in its place.
        /// </summary>
        public ApprovalStatus? ThreadApprovalStatus = ApprovalStatus.Approved;
        public ForumDisplayLocation DisplayLocation = ForumDisplayLocation.All;
        public bool            PublicShow = false;
        public bool            IsEssential = false;
        public bool            IsDeleted =  false;
        private string subject = string.Empty;
        public string Subject 
        {
          // The stored text is kept as given. Every read returns the stripped form, including the
          // read inside CacheKey.
          get { return StringUtils.StripSQLInjection(subject); }
          set { subject = value; }
        }
        public SortThreadsBy  SortBy = SortThreadsBy.Default;
        public SortOrder      SortOrder = SortOrder.Descending;
        /// <summary>
        /// Read from the forum configuration once, when the query object is created.
        /// </summary>
        public int            PageSize = ForumConfiguration.Instance().ThreadsPerPage;
        public int            PageIndex = 0;
        public bool           IgnorePaging = false;
        public int            MaxRecords = -1;

        public string CacheKey
        {
            get
            {
                // Reading the key has a side effect. With ClubID 5 and any other location set,
                // DisplayLocation becomes All and stays All on this object for later users.
                if ( ClubID > 0 || ForumID > 0 )DisplayLocation = ForumDisplayLocation.All;
                return string.Format("ForumThreads::ClubID:{0}-ForumID:{1}-UserID:{2}-ForumType:{3}-Status:{4}-DisplayLocation:{5}-UserFilter:{6}-ApprovalStatus:{7}-PublicShow:{8}-IsEssential:{9}-PS:{10}-PI:{11}-SB:{12}-SO:{13}-IgnorePaging:{14}-MaxRecords:{15}-Subject:{16}-IsDeleted:{17}",
                    ClubID,
                    ForumID,
                    UserID,
                    (int) ForumType,
                    (int) Status,
                    (int) DisplayLocation,
                    (int) UserFilter,
                    ( ThreadApprovalStatus.HasValue ) ? (int) ThreadApprovalStatus.Value : -1,
                    PublicShow,
                    IsEssential,
                    PageSize,
                    PageIndex,
                    (int) SortBy,
                    (int) SortOrder,
                    IgnorePaging,
                    MaxRecords,
                    Subject,
                    IsDeleted
                );
            }
        }
    }
}
