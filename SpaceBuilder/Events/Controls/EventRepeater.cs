/*
 * Loads the events that match the filters set on its properties and binds them to the repeater's
 * templates, filling each row's links and labels as it is bound. Loading happens during Render, so
 * properties set by a parent control at any earlier stage of the page still take effect. Sort
 * field, sort order and item count can be overridden from the query string through their getters,
 * which write the query value back into the backing field. A footer "more" link appears when the
 * total reaches the display count and points at the category or area page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TunyNet.Data;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Events.Configuration;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Utils;
using SpaceBuilder.Controls;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Events.Controls
{
    public class EventRepeater : Repeater
    {        
        /// <summary>
        /// Context taken at construction; it supplies the query-string overrides and the current
        /// user for the private-event check.
        /// </summary>
        private SBContext sbContext = SBContext.Current;

        #region 公共属性

        /// <summary>
        /// 活动类别的ID。
        /// </summary>
        private int categoryID = -1;

        /// <summary>
        /// 活动类别的ID。
        /// </summary>
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        /// <summary>
        /// 活动地区的ID。
        /// </summary>
        private int areaID = -1;

        /// <summary>
        /// 活动地区的ID。
        /// </summary>
        public int AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        /// <summary>
        /// 组织的ID。
        /// </summary>
        private int clubID = -1;

        /// <summary>
        /// 活动的ClubID。
        /// </summary>
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
        }

        /// <summary>
        /// 活动发起人的UserID。
        /// </summary>
        private int _sponsorUserID = -1;

        /// <summary>
        /// 活动发起人的UserID。
        /// </summary>
        public int SponsorUserID
        {
            get { return this._sponsorUserID; }
            set { _sponsorUserID = value; }
        }

        /// <summary>
        /// 活动参与者的UserID。
        /// </summary>
        private int _actorUserID = -1;

        /// <summary>
        /// 活动参与者的UserID。
        /// </summary>
        public int ActorUserID
        {
            get { return this._actorUserID; }
            set { this._actorUserID = value; }
        }

        /// <summary>
        /// Always copied into the query, Unknown included, unlike the ID filters, which are only
        /// copied when positive.
        /// </summary>
        private EventStatus eventStatus = EventStatus.Unknown;

        /// <summary>
        /// 获取或设置活动的状态
        /// </summary>
        public EventStatus EventStatus
        {
            get { return eventStatus; }
            set { eventStatus = value; }
        }

        /// <summary>
        /// 显示最先主题长度。非正整数，不裁剪。
        /// </summary>
        private int displayLength = 10;

        /// <summary>
        /// 显示最先主题长度。非正整数，不裁剪。
        /// </summary>
        public int DisplayLength
        {
            get { return displayLength; }
            set { displayLength = value; }
        }

        /// <summary>
        /// 显示列表中项的数量
        /// </summary>
        private int displayItemCount = 10;

        /// <summary>
        /// 显示列表中项的数量
        /// </summary>
        public int DisplayItemCount
        {
            get 
            {
                // A positive DisplayItemCount in the query string replaces the configured value
                // and is saved into the field; a zero, negative or missing key keeps the current
                // value.
                if (sbContext.GetIntFromQueryString("DisplayItemCount", 0) > 0)
                    displayItemCount = sbContext.GetIntFromQueryString("DisplayItemCount", 0);

                return displayItemCount;
            }
            set { displayItemCount = value; }
        }

        private SortEventsBy sortBy = SortEventsBy.LastUpdatedDate;

        /// <summary>
        /// 活动的排序方式
        /// </summary>
        public SortEventsBy SortBy
        {
            get
            {
                // A positive SortBy query value is cast straight to SortEventsBy and saved in the
                // field. The row handler reads sortBy directly, so it sees this value once Bind
                // has called this getter.
                if (sbContext.GetIntFromQueryString("SortBy", 0) > 0)
                    sortBy = (SortEventsBy)sbContext.GetIntFromQueryString("SortBy", 0);

                return sortBy;
            }
            set { sortBy = value; }
        }

        private SortOrder sortOrder = SortOrder.Descending;
        /// <summary>
        /// 活动的排序顺序，递减或者递增
        /// </summary>
        public SortOrder SortOrder
        {
            get
            {
                // Same override as SortBy: a positive SortOrder query value is cast to SortOrder
                // and stored.
                if (sbContext.GetIntFromQueryString("SortOrder", 0) > 0)
                    sortOrder = (SortOrder)sbContext.GetIntFromQueryString("SortOrder", 0);

                return sortOrder;
            }
            set { sortOrder = value; }
        }

        private bool simpleTab = false;
        /// <summary>
        /// 是否为简单模式，“最随便活动”中使用。
        /// </summary>
        public bool SimpleTab
        {
            get { return simpleTab; }
            set { simpleTab = value; }
        }

        private ThemeMode themeMode = ThemeMode.SearchByEvent;
        /// <summary>
        /// 皮肤模式
        /// </summary>
        public ThemeMode ThemeMode
        {
            get { return themeMode; }
            set { themeMode = value; }
        }

        #endregion

        #region 内部变量        

        /// <summary>
        /// 贴子数据
        /// </summary>
        private PagingDataSet<EventThread> pds;

        #endregion

        #region 方法

        /// <summary>
        /// Builds an EventQuery from the properties and binds the results. It adds an ItemDataBound
        /// handler on every call, and Render calls it each time the control renders.
        /// </summary>
        public void Bind()
        {
            //绑定数据
            //AddEventHandler事件在这里绑定是因为每次需要动态改变主题长度量
            this.ItemDataBound += new RepeaterItemEventHandler(EventsRepeater_ItemDataBound);

            EventQuery query = new EventQuery();

            // The ID properties default to -1, so a filter is only sent when a positive ID has
            // been set.
            if (this.CategoryID > 0)
                query.CategoryID = this.CategoryID;

            if (this.AreaID > 0)
                query.AreaID = this.AreaID;

            if (this.ClubID > 0)
                query.ClubID = this.clubID;

            if (this.SponsorUserID > 0)
                query.SponsorUserID = this.SponsorUserID;

            if (this.ActorUserID > 0)
                query.ActorUserID = this.ActorUserID;

            query.Status = this.EventStatus;
            query.PageSize = this.DisplayItemCount;
            query.IgnorePaging = true;
            query.SortBy = this.SortBy;
            query.SortOrder = this.SortOrder;
            this.pds = Components.Events.GetEvents(query);

            // With no records the data source is set to null but DataBind still runs, so the
            // repeater is left with no data rows.
            if (this.pds.Records.Count > 0)
            {
                this.DataSource = this.pds.Records;
                this.DataBind();
            }
            else
            {
                this.DataSource = null;
                this.DataBind();
            }
        }

        #endregion

        /// <summary>
        /// Render reloads and rebinds the data, so the list reflects the properties as they stand
        /// when the page renders.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            //加载数据并绑定到“我的活动列表”控件；
            Bind();

            // When the query returns nothing, nothing is written at all, header and footer
            // included.
            if (this.pds.Records.Count > 0)
            {
                base.Render(writer);
            }
        }

        #region 事件处理

        protected void EventsRepeater_ItemDataBound(object Sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry an EventThread; the footer is handled further down.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                EventThread info = (EventThread)e.Item.DataItem;

                if (info != null)
                {
                    // The category link is filled before the name check because a private event
                    // overwrites its text and clears its URL below.
                    HyperLink hlCategory = e.Item.FindControl("CategoryName") as HyperLink;
                    if (hlCategory != null)
                    {
                        hlCategory.Text = Wordbook.Instance().EventCategories.SafeWordValue(info.CategoryID, "");
                        hlCategory.ToolTip = "搜索该类别的其他活动";
                        hlCategory.NavigateUrl = ChannelUrls.Instance().EventShowCategory(info.CategoryID, 1);
                    }

                    HyperLink hlEventName = e.Item.FindControl("EventName") as HyperLink;
                    if (hlEventName != null)
                    {
                        // An event marked SecretEvent is masked unless the current user is one of
                        // its members or an event administrator; masked rows show a fixed label
                        // and no link.
                        if (info.SecrecyType == SecrecyType.SecretEvent && !info.IsEventMember(SBContext.Current.User.UserID) && !sbContext.User.IsEventAdministrator)
                        {
                            hlEventName.Text = "私有活动";
                            hlEventName.ToolTip = "私有活动不对外显示";

                            if (hlCategory != null)
                            {
                                hlCategory.Text = "类别隐藏";
                                hlCategory.NavigateUrl = string.Empty;
                            }
                        }
                        else
                        {
                            hlEventName.Text = HttpUtility.HtmlEncode(StringUtils.Trim(info.EventName, DisplayLength));
                            // The tooltip is the event post's body with all tags stripped, passed
                            // through StringUtils.Trim with a length of 30.
                            hlEventName.ToolTip = StringUtils.Trim(HtmlUtils.StripAllTags(info.ThreadPost.Body), 30);
                            hlEventName.NavigateUrl = ChannelUrls.Instance().ShowEvent(info.EventID);
                        }

                        // Finished or closed events get the oldItem class; others updated within
                        // the last three days get newItem. For example, an open event updated two
                        // days ago is marked new, while a closed one updated today is marked old.
                        if (info.Status == EventStatus.Finished || info.Status == EventStatus.Closed)
                            hlEventName.CssClass = "oldItem";
                        else if (info.LastUpdatedDate >= System.DateTime.Now.AddDays(-3))
                            hlEventName.CssClass = "newItem";
                    }

                    HyperLink hlSponsor = e.Item.FindControl("Sponsor") as HyperLink;
                    if (hlSponsor != null)
                    {
                        hlSponsor.Text = HttpUtility.HtmlEncode(info.Sponsor);
                        hlSponsor.NavigateUrl = UserUrls.Instance().UserChannelHome(info.UserID, UserDomainMenuType.Home);
                        hlSponsor.Attributes["target"] = "_blank";
                    }

                    HyperLink hlArea = e.Item.FindControl("Area") as HyperLink;
                    // The area link is only filled when the event has a positive AreaID; otherwise
                    // the template's own content stays.
                    if (hlArea != null && info.AreaID > 0)
                    {
                        hlArea.Text = Formatter.FormatArea(info.AreaID, false);
                        hlArea.ToolTip = "搜索该地区的其他活动";
                        hlArea.NavigateUrl = ChannelUrls.Instance().EventShowArea(info.AreaID, 1);
                    }

                    Literal lblLastUpdatedDate = e.Item.FindControl("LastUpdatedDate") as Literal;
                    if (lblLastUpdatedDate != null)
                        lblLastUpdatedDate.Text = Formatter.FormatFriendlyDate(info.LastUpdatedDate);

                    Literal secrecyType = e.Item.FindControl("SecrecyType") as Literal;
                    if (secrecyType != null)
                    {
                        secrecyType.Text = info.SecrecyTypeText;
                    }

                    Literal lblEventStatus = e.Item.FindControl("EventStatus") as Literal;
                    if (lblEventStatus != null)
                    {
                        lblEventStatus.Text = info.StatusText;
                    }

                    // Reads the sortBy field, not the property; the SortBy getter has already run
                    // during Bind and stored any query-string override there. In simple mode
                    // sorted by update date, the post time is shown and the category link is
                    // hidden.
                    if (this.simpleTab && this.sortBy == SortEventsBy.LastUpdatedDate)
                    {
                        Literal lblPostTime = e.Item.FindControl("PostTime") as Literal;
                        if (lblPostTime != null)
                        {
                            lblPostTime.Visible = true;
                            lblPostTime.Text = Formatter.FormatFriendlyDate(info.LastUpdatedDate);

                            if (hlCategory != null)
                                hlCategory.Visible = false;
                        }
                    }
                }
            }

            if (e.Item.ItemType == ListItemType.Footer)
            {
                //显示“更多”连接
                HyperLink moreLink = e.Item.FindControl("More") as HyperLink;

                if (moreLink != null)
                {
                    // pds is set by Bind before DataBind raises this handler. The link appears
                    // once the total equals or exceeds the item count: with a count of 10, a total
                    // of 10 shows it and a total of 9 does not.
                    if (this.pds != null && pds.TotalRecords >= this.DisplayItemCount) //如果总数量比显示数量要大，则显示“更多”链接
                    {
                        moreLink.Visible = true;
                        moreLink.Text = ResourceManager.GetString("More");

                        // Only SearchByEvent sets a URL, preferring the category page to the area
                        // page; the other modes leave NavigateUrl as the template set it.
                        switch (this.ThemeMode)
                        {
                            case ThemeMode.SearchByEvent:
                                if (this.CategoryID > 0)
                                    moreLink.NavigateUrl = ChannelUrls.Instance().EventShowCategory(this.CategoryID, 1);
                                else if (this.AreaID > 0)
                                    moreLink.NavigateUrl = ChannelUrls.Instance().EventShowArea(this.AreaID, 1);
                                break;
                            case ThemeMode.ShowCategories:
                                break;
                            case ThemeMode.ShowAreas:
                                break;
                            case ThemeMode.PromotionalEvents:
                                break;
                        }
                    }
                }
            }
        }       

        #endregion
    }
}
