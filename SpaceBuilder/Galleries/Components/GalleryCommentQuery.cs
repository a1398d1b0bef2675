/*
 * Filter for gallery comment queries, with defaults. The cache key is built from every filter
 * field, so two queries share a cache entry only when all fields match.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Galleries.Components
{
    public class GalleryCommentQuery
    {
        public int SectionID = -1;
        public int ThreadID = -1;
        public ApprovalStatus? ApproveStatus = null;
        public int UserID = -1;
        string bodyKeywords = string.Empty;
        public int PageIndex = 0;
        public int PageSize = 20;
        public GalleryCommentsSortBy SortBy = GalleryCommentsSortBy.PostDate;
        public SortOrder SortOrder = SortOrder.Ascending;
        public bool IgnorePaging = true;
        public int MaxRecords = -1;

        public string BodyKeywords
        {
            // Keywords pass through StripSQLInjection on every read, so both the provider and
            // CacheKey see the stripped text.
            get { return TunyNet.Utils.StringUtils.StripSQLInjection(this.bodyKeywords); }
            set { this.bodyKeywords = value; }
        }

        public string CacheKey
        {
            get
            {
                // The key starts with "GalleryComments::SectionID:{id}", the prefix
                // GalleryComments uses to clear entries by section. Enums appear as integers and a
                // null ApproveStatus as -1; e.g. section 7 with no status gives
                // "GalleryComments::SectionID:7-ThreadID:-1-ApproveStatus:-1-...".
                return string.Format("GalleryComments::SectionID:{0}-ThreadID:{1}-ApproveStatus:{2}-UserID:{3}-BodyKeywords:{4}-PI:{5}-PS:{6}-SB:{7}-SO:{8}-IP:{9}-MaxRecords:{10}"
                    , this.SectionID
                    , this.ThreadID
                    , (this.ApproveStatus.HasValue) ? (int)this.ApproveStatus.Value : -1
                    , this.UserID
                    , this.BodyKeywords
                    , this.PageIndex
                    , this.PageSize
                    , (int)this.SortBy
                    , (int)this.SortOrder
                    , this.IgnorePaging
                    , this.MaxRecords);
            }
        }
    }
}
