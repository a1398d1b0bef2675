/*
 * Carries the paging, sorting and tag filters for listing a user's favorite users, plus a cache
 * key built from them.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Friends.Components
{
    public class FavoriteUserQuery
	{
		#region Fields

        public int UserID = -1;

        public int TagID = -1;

        public SortFavoriteUsersBy SortBy = SortFavoriteUsersBy.CreateDate;

		public SortOrder SortOrder = SortOrder.Descending;

        public bool IncludeTags = false;
		
		public int PageIndex = 0;

		public int PageSize = 20;

		public bool IgnorePaging = false;
		#endregion

		public FavoriteUserQuery() { }

		/// <summary>
		/// Includes all eight fields. The defaults give
		/// "FavoriteUsers::U-1-SB:CreateDate-SO:Descending-PI:0-PS:20-IC:False-Tag:-1-IP:False".
		/// </summary>
		public string CacheKey
		{
			get { return string.Format("FavoriteUsers::U{0}-SB:{1}-SO:{2}-PI:{3}-PS:{4}-IC:{5}-Tag:{6}-IP:{7}", UserID, SortBy, SortOrder, PageIndex, PageSize, IncludeTags, TagID, IgnorePaging); }
		}


	}
}
