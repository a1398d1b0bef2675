using System;
using System.Web;
using SpaceBuilder.Components;

namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动列表的查询条件（-1 表示不按该项筛选）
    /// The conditions of a list of events; -1 leaves a filter out.
    /// </summary>
    public class EventQuery
    {
        #region 条件 Conditions

        public int CategoryID = -1;
        public int AreaID = -1;
        public int ClubID = -1;
        /// <summary>
        /// 发起人的用户ID
        /// The sponsor's UserID.
        /// </summary>
        public int SponsorUserID = -1;
        /// <summary>
        /// 报名已被批准的用户ID
        /// The UserID of one whose sign-up was approved.
        /// </summary>
        public int ActorUserID = -1;
        public EventStatus Status = EventStatus.Unknown;
        public SecrecyType SecrecyType = SecrecyType.All;
        /// <summary>
        /// 活动名称包含的文字
        /// Text that the event's name contains.
        /// </summary>
        public string EventNameFilter = string.Empty;
        /// <summary>
        /// 管理员的查询：不限状态时也列出待审核的活动
        /// An administrator's query: with any status it lists the events waiting for approval
        /// too.
        /// </summary>
        public bool IsAdministrator = false;

        #endregion

        #region 排序和分页 Sorting and paging

        public SortEventsBy SortBy = SortEventsBy.LastUpdatedDate;
        public SortOrder SortOrder = SortOrder.Descending;
        public int PageSize = 20;
        public int PageIndex = 0;
        /// <summary>
        /// 不分页，只取前 PageSize 个
        /// No paging: only the first PageSize events.
        /// </summary>
        public bool IgnorePaging = false;
        /// <summary>
        /// 最多取多少个，不大于0时不限
        /// The most events taken; no limit when not above 0.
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
            EventNameFilter = context.GetStringFromQueryString("EventName", EventNameFilter);
            CategoryID = context.GetIntFromQueryString("CategoryID", CategoryID);
            AreaID = context.GetIntFromQueryString("AreaID", AreaID);
            Status = (EventStatus)context.GetIntFromQueryString("Status", (int)Status);
            SecrecyType = (SecrecyType)context.GetIntFromQueryString("SecrecyType", (int)SecrecyType);
            SortBy = (SortEventsBy)context.GetIntFromQueryString("SortBy", (int)SortBy);
            SortOrder = (SortOrder)context.GetIntFromQueryString("SortOrder", (int)SortOrder);
        }

        /// <summary>
        /// 把条件写成查询字符串（不含 "?"）
        /// Writes the conditions as a query string, without the "?".
        /// </summary>
        public string ConvertToQueryString()
        {
            return string.Format("EventName={0}&CategoryID={1}&AreaID={2}&Status={3}&SecrecyType={4}&SortBy={5}&SortOrder={6}",
                HttpUtility.UrlEncode(EventNameFilter ?? string.Empty), CategoryID, AreaID, (int)Status, (int)SecrecyType, (int)SortBy, (int)SortOrder);
        }

        #endregion
    }
}
