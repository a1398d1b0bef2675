using System;
using System.Web;
using System.Web.UI.WebControls;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;

namespace SpaceBuilder.Events.Controls
{
    /// <summary>
    /// 当前圈子（查询字符串的 DomainName）的活动，一页 DisplayItemCount 个；
    /// 每项中的 EventName（HyperLink）、Sponsor 和 Status（Literal）由它填写
    /// The events of the current club (the DomainName of the query string), DisplayItemCount a
    /// page; it fills each item's EventName (HyperLink), Sponsor and Status (Literal).
    /// </summary>
    public class ClubEventRepeater : Repeater
    {
        #region 属性 Properties

        private int displayItemCount = 10;
        /// <summary>
        /// 每页的活动数
        /// The events on a page.
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        private int pageIndex = 0;
        /// <summary>
        /// 页码，从0开始
        /// The page, from 0.
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        private SortEventsBy sortBy = SortEventsBy.PublishDate;
        public SortEventsBy SortBy
        {
            get { return sortBy; }
            set { sortBy = value; }
        }

        private SortOrder sortOrder = SortOrder.Descending;
        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        private PagingDataSet<EventThread> entities = null;
        /// <summary>
        /// 最近一次绑定的活动
        /// The events of the last binding.
        /// </summary>
        public PagingDataSet<EventThread> Entities
        {
            get { return entities; }
        }

        #endregion

        #region 绑定 Binding

        /// <summary>
        /// 读取当前页的活动并绑定（圈子由圈子中的控件保证存在）
        /// Reads the current page's events and binds them; the club control around it makes sure
        /// the club exists.
        /// </summary>
        public void Bind()
        {
            SpaceBuilder.Clubs.Components.Club club = SpaceBuilder.Clubs.Components.Clubs.GetClub(SBContext.Current.ClubDomainName);

            EventQuery query = new EventQuery();
            query.ClubID = club.ClubID;
            query.SortBy = this.SortBy;
            query.SortOrder = this.SortOrder;
            query.PageSize = this.DisplayItemCount;
            query.PageIndex = this.PageIndex;
            this.entities = SpaceBuilder.Events.Components.Events.GetEvents(query);

            this.DataSource = this.entities.Records;
            base.DataBind();
        }

        /// <summary>
        /// 数据绑定时读取活动
        /// Data binding reads the events.
        /// </summary>
        public override void DataBind()
        {
            Bind();
        }

        protected override void OnItemDataBound(RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                EventThread eventThread = (EventThread)e.Item.DataItem;

                HyperLink eventName = e.Item.FindControl("EventName") as HyperLink;
                if (eventName != null)
                {
                    eventName.Text = HttpUtility.HtmlEncode(eventThread.EventName);
                    eventName.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID);
                }

                Literal sponsor = e.Item.FindControl("Sponsor") as Literal;
                if (sponsor != null)
                    sponsor.Text = HttpUtility.HtmlEncode(eventThread.Sponsor);

                Literal status = e.Item.FindControl("Status") as Literal;
                if (status != null)
                    status.Text = eventThread.StatusText;
            }
            base.OnItemDataBound(e);
        }

        #endregion
    }
}
