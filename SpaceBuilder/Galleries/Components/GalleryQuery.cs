/*
 * Holds the filter, sort and paging options for a gallery listing. Its defaults are active
 * galleries that have content, sorted by create date descending, page 0 of 20. CacheKey folds
 * every option into one string, so each distinct query gets its own cache entry.
 */
using SpaceBuilder.Components;
using TunyNet.Caching;

namespace SpaceBuilder.Galleries.Components
{
    public class GalleryQuery
    {
        public string CacheKey
        {
            get
            {
                // Enums are written as their integer values. A new option must be added to this
                // key, or queries that differ only in it would share one cached result.
                return string.Format("Galleries::ActiveStatus:{0}-OnlyShowHasContent:{1}-SB:{2}-SO:{3}-PI:{4}-PS:{5}-IP:{6}-MaxRecords:{7}",
                    (int)ActiveStatus, OnlyShowHasContent, (int)SortBy, (int)SortOrder, PageIndex, PageSize, IgnorePaging, MaxRecords);
            }
        }


        public GalleryActiveStatus ActiveStatus = GalleryActiveStatus.IsActive;

        public bool OnlyShowHasContent = true;

        public SortGalleriesBy SortBy = SortGalleriesBy.CreateDate;

        public SortOrder SortOrder = SortOrder.Descending;

        public int PageIndex = 0;

        public int PageSize = 20;

        public bool IgnorePaging = false;

        public int MaxRecords = -1;
    }
}
