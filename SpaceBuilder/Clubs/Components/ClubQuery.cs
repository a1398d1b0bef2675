using System;
using System.Web;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子列表的查询条件（-1 表示不按该项筛选）
    /// The conditions of a list of clubs; -1 leaves a filter out.
    /// </summary>
    public class ClubQuery
    {
        #region 条件 Conditions

        public int CategoryID = -1;
        public int AreaID = -1;
        /// <summary>
        /// 圈主的用户ID
        /// The owner's UserID.
        /// </summary>
        public int SponsorUserID = -1;
        /// <summary>
        /// 成员（已批准）的用户ID
        /// An approved member's UserID.
        /// </summary>
        public int ActorUserID = -1;
        public ClubStatus Status = ClubStatus.Approved;
        public ClubSecrecyType SecrecyType = ClubSecrecyType.ALL;
        /// <summary>
        /// 圈子名称包含的文字
        /// Text that the club's name contains.
        /// </summary>
        public string ClubNameFilter = string.Empty;

        #endregion

        #region 排序和分页 Sorting and paging

        public SortClubsBy SortBy = SortClubsBy.Hot;
        public SortOrder SortOrder = SortOrder.Descending;
        public int PageSize = 20;
        public int PageIndex = 0;
        /// <summary>
        /// 不分页，只取前 PageSize 个
        /// No paging: only the first PageSize clubs.
        /// </summary>
        public bool IgnorePaging = false;
        /// <summary>
        /// 最多取多少个，不大于0时不限
        /// The most clubs taken; no limit when not above 0.
        /// </summary>
        public int MaxRecords = -1;

        #endregion

        #region 查询字符串 Query string

        /// <summary>
        /// 从当前请求的查询字符串读取条件
        /// Reads the conditions from the current request's query string.
        /// </summary>
        public void ConvertFromQueryString()
        {
            SBContext context = SBContext.Current;
            ClubNameFilter = context.GetStringFromQueryString("ClubName", ClubNameFilter);
            CategoryID = context.GetIntFromQueryString("CategoryID", CategoryID);
            AreaID = context.GetIntFromQueryString("AreaID", AreaID);
            Status = (ClubStatus)context.GetIntFromQueryString("Status", (int)Status);
            SecrecyType = (ClubSecrecyType)context.GetIntFromQueryString("SecrecyType", (int)SecrecyType);
            SortBy = (SortClubsBy)context.GetIntFromQueryString("SortBy", (int)SortBy);
            SortOrder = (SortOrder)context.GetIntFromQueryString("SortOrder", (int)SortOrder);
        }

        /// <summary>
        /// 把条件写成查询字符串（不含 "?"）
        /// Writes the conditions as a query string, without the "?".
        /// </summary>
        public string ConvertToQueryString()
        {
            return string.Format("ClubName={0}&CategoryID={1}&AreaID={2}&Status={3}&SecrecyType={4}&SortBy={5}&SortOrder={6}",
                HttpUtility.UrlEncode(ClubNameFilter ?? string.Empty), CategoryID, AreaID, (int)Status, (int)SecrecyType, (int)SortBy, (int)SortOrder);
        }

        #endregion
    }
}
