using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动回复列表的查询条件；只列出已批准的回复
    /// The conditions of a list of replies to events; only approved replies are listed.
    /// </summary>
    public class EventPostQuery
    {
        /// <summary>
        /// 活动的ID，-1 为全部活动
        /// The event's ID; -1 for every event.
        /// </summary>
        public int EventID = -1;
        public EventReplyType ReplyType = EventReplyType.Feedback;
        public SortEventPostsBy SortBy = SortEventPostsBy.UpdateDate;
        public SortOrder SortOrder = SortOrder.Descending;
        public int PageSize = 20;
        public int PageIndex = 0;
        /// <summary>
        /// 最多取多少个，不大于0时不限
        /// The most replies taken; no limit when not above 0.
        /// </summary>
        public int MaxRecords = -1;
    }
}
