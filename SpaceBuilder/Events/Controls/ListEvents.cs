/*
 * Renders a paged, sortable list of event threads for the events channel, filtered by category,
 * area and status taken from the query string. OnInit picks the skin file, and AttachChildControls
 * finds the skin's controls and wires the sort list, pager and repeater events. OnLoad then reads
 * the query string, fills the sort list and binds on the first request. Bind sets the browser
 * title, marks the selected status tab, builds the status links and the category header, and
 * queries events at the pager's page index. It then binds the repeater, whose ItemDataBound
 * handler fills each row. Sort and page postbacks rebind through the same Bind.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.ComponentModel;

using TunyNet.Data;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using TunyNet.Web.UI;

using SpaceBuilder;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Clubs;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Posts;
using SpaceBuilder.Events.Configuration;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Utils;


namespace SpaceBuilder.Events.Controls
{
	/// <summary>
	/// 活动列表分类汇总控件
	/// </summary>
    public class ListEvents : SpaceBuilder.Controls.BaseClasses.TemplatedWebControl
	{
		/// <summary>
		/// Current request context, set in OnInit. OnLoad reads query string values from it, and
		/// row binding reads the current user from it.
		/// </summary>
		private SBContext wlContext;
        //返回标题
        private Literal title;

        // 左侧活动状态过滤列表
        private HtmlControl publishedEventsLi;
        private HyperLink publishedEventsButton;
        private HtmlControl finishedEventsLi;
        private HyperLink finishedEventsButton;

        // 右侧活动变化
        private HyperLink parentCategory;
        private Literal eventCount;
        /// <summary>
        /// Configured by Bind only when the category is shallower than the configured category
        /// depth; hidden otherwise.
        /// </summary>
        private ThirdLevelEventCategoryList childCategories;
        private DropDownList sortbyDropDownList;

        /// <summary>
        /// Publish date is the default. It is replaced by a positive SortBy query value, or by the
        /// drop-down on a sort or page postback.
        /// </summary>
        private SortEventsBy sortBy = SortEventsBy.PublishDate;

		/// <summary>
		/// -1 means no category filter; OnLoad overwrites it only with a positive query value.
		/// </summary>
		int _categoryID = -1;
        int _clubID = -1;

        /// <summary>
        /// Published is the default; OnLoad replaces it with any positive EventStatus query value.
        /// </summary>
        private EventStatus _eventStatus = EventStatus.Published;
        /// <summary>
        /// Its PageIndex selects the page in Bind, and Bind writes the total record count and page
        /// size back to it.
        /// </summary>
        private PostBackPager pager;
        private Repeater eventsRepeater;


        private HtmlGenericControl eventCategoryDiv;

        private TwoLevelEventArea showEventArea;
        /// <summary>
        /// CSS class that Bind writes onto the list item of the current status tab.
        /// </summary>
        private string selectedItemCss = "selected";


        #region overridden methods

        /// <summary>
        /// ExternalSkinFileName is chosen before base.OnInit runs; without a SkinName the default
        /// events list skin is used.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                ExternalSkinFileName = "Events/Skin-ListEvents.ascx";
            else
                ExternalSkinFileName = this.SkinName;

            wlContext = SBContext.Current;


            base.OnInit(e);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Child controls must exist before title and the other skin fields are used below.
            EnsureChildControls();

            title.Text = "活动列表";

            // Each query value overrides its default only when positive, so a missing, zero or
            // negative CategoryID leaves -1. The title changes to the category form, and a
            // positive AreaID, checked next, changes it again to the area form.
            if (wlContext.GetIntFromQueryString("CategoryID", 0) > 0)
            {
                this.CategoryID = wlContext.GetIntFromQueryString("CategoryID", 0);
                title.Text = string.Format("“{0}”类别下的活动", ValueHelper.SafeWordValue(Wordbook.Instance().EventCategories, CategoryID, ""));
            }

            if (wlContext.GetIntFromQueryString("AreaID", -1) > 0)
            {
                this.AreaID = wlContext.GetIntFromQueryString("AreaID", -1);
                title.Text = string.Format("“{0}”地区的活动", SpaceBuilder.Utils.Formatter.FormatArea(this.AreaID, 0, 2));
            }

            if (wlContext.GetIntFromQueryString("ClubID", 0) > 0)
            {
                this.ClubID = wlContext.GetIntFromQueryString("ClubID", 0);
            }

            // A positive SortBy value such as 3 becomes the sort used by Bind; otherwise the
            // publish-date default stays.
            if (wlContext.GetIntFromQueryString("SortBy", -1) > 0)
                sortBy = (SortEventsBy)wlContext.GetIntFromQueryString("SortBy", -1);

            if (wlContext.GetIntFromQueryString("EventStatus", 0) > 0)
                EventStatus = (EventStatus)wlContext.GetIntFromQueryString("EventStatus", 0);


            // The sort list is filled and the data bound only on the first request. Sort and page
            // postbacks rebind from their handlers instead.
            if (!this.Page.IsPostBack)
            {
                if (sortbyDropDownList != null)
                {
                    // Cleared first so the items are not added twice. A placeholder with value -1
                    // comes first, then the four sort options.
                    sortbyDropDownList.Items.Clear();

                    ListItem systemItem = new ListItem();
                    systemItem.Text = "- 请选择 -";
                    systemItem.Value = Convert.ToString(-1);
                    sortbyDropDownList.Items.Add(systemItem);

                    // Items are added in loop order, so the list reads values 1, 2, 3, 4 whatever
                    // the order of the cases below. Each value is the number later cast to
                    // SortEventsBy.
                    for(int i =1; i<= 4; i++)
                    {
                        ListItem item = new ListItem();

                        switch (i)
                        {
                            case 1:
                                 item.Text = "发起时间";
                                 item.Value = Convert.ToString(1);
                                 break;
                            case 3:
                                 item.Text = "评论数";
                                 item.Value = Convert.ToString(3);
                                 break;
                            case 2:
                                 item.Text = "成员数";
                                 item.Value = Convert.ToString(2);
                                 break;
                            case 4:
                                 item.Text = "浏览次数";
                                 item.Value = Convert.ToString(4);
                                 break;
                         }
                        sortbyDropDownList.Items.Add(item);
                    }
                }

                Bind();

            }
        }

		/// <summary>
		/// Finds the skin's named controls. SortbyDropDownList and EventsRepeater are used without
		/// a null check, so the skin must supply both. The pager handler is hooked only when a
		/// Pager exists.
		/// </summary>
		protected override void AttachChildControls()
		{
            // 返回标题
            title = this.FindControl("Title") as Literal;

            eventCategoryDiv = this.FindControl("EventCategoryDiv") as HtmlGenericControl;
            showEventArea = this.FindControl("ShowEventArea") as TwoLevelEventArea;

            // for 按不同活动状态分类
            publishedEventsLi = this.FindControl("PublishedEventsLi") as HtmlControl;
            publishedEventsButton = this.FindControl("PublishedEventsButton") as HyperLink;
            finishedEventsLi = this.FindControl("FinishedEventsLi") as HtmlControl;
            finishedEventsButton = this.FindControl("FinishedEventsButton") as HyperLink;

            // for 按不同子活动类别分类
            parentCategory = this.FindControl("ParentCategory") as HyperLink;
            eventCount = this.FindControl("EventCount") as Literal;
            childCategories = this.FindControl("ChildCategories") as ThirdLevelEventCategoryList;
            sortbyDropDownList = this.FindControl("SortbyDropDownList") as DropDownList;
            sortbyDropDownList.SelectedIndexChanged += new System.EventHandler(this.sortbyDropDownList_SelectedIndexChanged);

            pager = this.FindControl("Pager") as PostBackPager;
            if (pager != null)
            {
                pager.PageIndexChanged += new PagerEventHandler(pager_PageIndexChanged);
            }

            eventsRepeater = this.FindControl("EventsRepeater") as Repeater;
            eventsRepeater.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.EventsRepeater_ItemDataBound);
		}

        /// <summary>
        /// The selected value, 1 to 4, or -1 for the placeholder, is cast to SortEventsBy. The list
        /// is then rebound at the pager's current page.
        /// </summary>
        private void sortbyDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            sortBy = (SortEventsBy)Convert.ToInt32(sortbyDropDownList.SelectedValue);
            Bind();
        }

		private void pager_PageIndexChanged(object sender, PagerEventArgs e)
		{
			// 翻页保持所选的排序 Paging keeps the order chosen in the list
			sortBy = (SortEventsBy)Convert.ToInt32(sortbyDropDownList.SelectedValue);
			Bind();
		}


        /// <summary>
        /// Builds the whole view from CategoryID, AreaID, EventStatus, sortBy and the pager's page
        /// index. Both status list items and both status buttons are used without null checks.
        /// </summary>
        private void Bind()
        {
            // The format puts the separator, argument {0}, between the list name, the channel name
            // and the site name.
            SpaceBuilder.Controls.Header.AddTitle(string.Format("{1}{0}{2}{0}{3}", Globals.BrowserTitleSeparator, "活动列表", "活动频道", Globals.SiteName), this.Context);

            // Keeps the drop-down showing the sort actually in use, including one that came from
            // the query string.
            sortbyDropDownList.SelectedValue = Convert.ToString((int)sortBy);

            // Only Published and Finished mark a tab; any other status leaves both tabs unmarked.
            switch (EventStatus)
            {
                case EventStatus.Published:       // 进行中
                    publishedEventsLi.Attributes["class"] = this.SelectedItemCss;
                    break;
                case EventStatus.Finished:        // 已结束
                    finishedEventsLi.Attributes["class"] = this.SelectedItemCss;
                    break;
            }


            // A category filter takes precedence for the status links. With CategoryID 5 both tabs
            // link to category 5, with 1 as the second argument for the published tab and 9 for
            // the finished tab. Area links are built only when no category is set.
            if (CategoryID > 0)
            {
                int eventCategoryDepth = EventConfiguration.Instance().CategoryDepth;

                EventCategory category = EventCategories.GetCategory(CategoryID);
                
                if (childCategories != null)
                {
                    // Children are listed only below the configured depth. With CategoryDepth 3, a
                    // depth-2 category shows its child list and a depth-3 category hides it. An
                    // unknown category also hides it.
                    if (category != null && category.Depth < eventCategoryDepth)
                    {
                        childCategories.Status = this.EventStatus;
						childCategories.CategoryID = CategoryID;
                    }
                    else
                    {
                        childCategories.Visible = false;
                    }
                }
     
                publishedEventsButton.NavigateUrl = ChannelUrls.Instance().EventShowCategory(CategoryID, 1);
                finishedEventsButton.NavigateUrl = ChannelUrls.Instance().EventShowCategory(CategoryID, 9);

                // An unknown CategoryID (a deleted category, say) leaves the category's name and
                // count empty, and the list empty.
                if (category != null)
                {
                    parentCategory.Text = category.CategoryName;

                    if (EventStatus == EventStatus.Published)
                    {
                        parentCategory.NavigateUrl = ChannelUrls.Instance().EventShowCategory(CategoryID, 1);
                        // The published tab shows the category's cumulative published count.
                        eventCount.Text = category.CumulatePublishedCount.ToString();
                    }
                    else if (EventStatus == EventStatus.Finished)
                    {
                        parentCategory.NavigateUrl = ChannelUrls.Instance().EventShowCategory(CategoryID, 9);
                        // The finished count is derived. With CumulateCount 12 and
                        // CumulatePublishedCount 5, the tab shows 7.
                        eventCount.Text = Convert.ToString(category.CumulateCount - category.CumulatePublishedCount);
                    }
                }
            }
            else
            {
                if (AreaID > 0)
                {
                    publishedEventsButton.NavigateUrl = ChannelUrls.Instance().EventShowArea(AreaID, 1);
                    finishedEventsButton.NavigateUrl = ChannelUrls.Instance().EventShowArea(AreaID, 9);
                }
                else
                {
                    // With neither a category nor an area, -1 builds the status links across all
                    // categories.
                    publishedEventsButton.NavigateUrl = ChannelUrls.Instance().EventShowCategory(-1, 1);
                    finishedEventsButton.NavigateUrl = ChannelUrls.Instance().EventShowCategory(-1, 9);
                }
            }

            // The category section is shown only for a category filter; otherwise it keeps its
            // visibility from the skin.
            if (CategoryID > 0 && eventCategoryDiv != null)
            {
                eventCategoryDiv.Visible = true;
            }

            if (AreaID > 0 && showEventArea != null)
            {
                AreaStatistics stat = Areas.GetAreaStatistics(AreaID);

                int areaDepth = EventConfiguration.Instance().AreaDepth;

                // The area drill-down appears only when the area's depth plus one is below
                // AreaDepth. With AreaDepth 3, an area of depth 1 shows it and one of depth 2 does
                // not.
                if (stat != null && stat.Depth + 1 < areaDepth)
                {
                    showEventArea.AreaID = AreaID;
                    showEventArea.Visible = true;
                }
            }


            EventQuery query = new EventQuery();

            // CategoryID is passed even when it is -1. AreaID is set only when positive, so
            // otherwise the query keeps its own area value.
            query.CategoryID = CategoryID;

            if (AreaID > 0)
            {
                query.AreaID = AreaID;
            }

            query.Status = EventStatus;

            query.SortBy = sortBy;
            query.SortOrder = SortOrder.Descending;
            // PageSize stays at the query's own value and is copied to the pager below, so the
            // pager's paging matches what the query returned.
            query.PageIndex = pager.PageIndex;

            PagingDataSet<EventThread> pds = SpaceBuilder.Events.Components.Events.GetEvents(query);

            if (pds != null)
            {
                if (pager != null)
                {
                    // The pager's total count comes from the query result, not from the number of
                    // rows on this page.
                    pager.TotalRecords = pds.TotalRecords;
                    pager.PageSize = query.PageSize;
                }
            }

            eventsRepeater.DataSource = pds.Records;
            eventsRepeater.DataBind();

        }

        /// <summary>
        /// Fills one row from an EventThread. Each control is optional and skipped when the row
        /// template lacks it. Action buttons are considered only for signed-in users; otherwise
        /// they keep the visibility the template gives them.
        /// </summary>
        void EventsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                EventThread eventThread = (EventThread)e.Item.DataItem;

                if (eventThread != null)
                {
                    HyperLink eventLogoHyperLink = e.Item.FindControl("EventLogoHyperLink") as HyperLink;

                    if (eventLogoHyperLink != null)
                        eventLogoHyperLink.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID);

                    EventLogo eventLogo = e.Item.FindControl("EventLogo") as EventLogo;

                    if (eventLogo != null)
                        eventLogo.EventThread = eventThread;

                    HyperLink eventNameHyperLink = e.Item.FindControl("EventName") as HyperLink;

                    if (eventNameHyperLink != null)
                    {
                         // The event name is HTML-encoded before display, and it links to the
                         // event's page like the logo.
                         eventNameHyperLink.Text = HttpUtility.HtmlEncode(eventThread.EventName);
                        eventNameHyperLink.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID);
                    }

                    HyperLink sponsorHyperLink = e.Item.FindControl("Sponsor") as HyperLink;

                    if (sponsorHyperLink != null)
                    {
                        // The sponsor name is HTML-encoded. The link opens the sponsoring user's
                        // event channel page in a new window.
                        sponsorHyperLink.Text = HttpUtility.HtmlEncode(eventThread.Sponsor);
						
						sponsorHyperLink.NavigateUrl = UserUrls.Instance().UserChannelHome(eventThread.UserID, UserDomainMenuType.Event);
                        sponsorHyperLink.Attributes["target"] = "_blank";
                    }

                    HyperLink areaHyperLink = e.Item.FindControl("Area") as HyperLink;

                    if (areaHyperLink != null)
                    {
                        // Formatted with the same FormatArea arguments that OnLoad uses for the
                        // area title. The link opens that area's list with 1 as the second
                        // argument.
                        areaHyperLink.Text = SpaceBuilder.Utils.Formatter.FormatArea(eventThread.AreaID, 0, 2);
                        areaHyperLink.NavigateUrl = ChannelUrls.Instance().EventShowArea(eventThread.AreaID, 1);
                    }

                    HyperLink categoryHyperLink = e.Item.FindControl("Category") as HyperLink;

                    if (categoryHyperLink != null)
                    {
                        // Category name looked up in the event category wordbook, with an empty
                        // string as the fallback argument.
                        categoryHyperLink.Text = ValueHelper.SafeWordValue(Wordbook.Instance().EventCategories, eventThread.CategoryID,"");

                        categoryHyperLink.NavigateUrl = ChannelUrls.Instance().EventShowCategory(eventThread.CategoryID, 1);
                    }

                    Literal status = e.Item.FindControl("Status") as Literal;

                    if (status != null)
                        status.Text = eventThread.StatusText;


                    Literal startTime = e.Item.FindControl("StartTime") as Literal;

                    if (startTime != null)
                        startTime.Text = SpaceBuilder.Utils.Formatter.FormatFriendlyDate(eventThread.StartTime);

                    Literal endTime = e.Item.FindControl("EndTime") as Literal;

                    if (endTime != null)
                        endTime.Text = SpaceBuilder.Utils.Formatter.FormatFriendlyDate(eventThread.EndTime);

                    Literal signEndTime = e.Item.FindControl("SignEndTime") as Literal;

                    if (signEndTime != null)
                        signEndTime.Text = SpaceBuilder.Utils.Formatter.FormatFriendlyDate(eventThread.SignEndTime);

                    Literal allowPartner = e.Item.FindControl("AllowPartner") as Literal;
                    if (allowPartner != null)
                    {
                        if (eventThread.AllowPartner)
                            allowPartner.Text = "允许";
                        else
                            allowPartner.Text = "不允许";
                    }

                    Literal meberCountLimit = e.Item.FindControl("MeberCountLimit") as Literal;

                    if (meberCountLimit != null)
                    {
                        // A limit of 0 shows 不限; a limit of 30 shows 30人.
                        if (eventThread.MemberCountLimit == 0)
                            meberCountLimit.Text = "不限";
                        else
                            meberCountLimit.Text = eventThread.MemberCountLimit + "人";
                    }

                    Literal openDegree = e.Item.FindControl("OpenDegree") as Literal;

                    if (openDegree != null)
                    {
						openDegree.Text = string.Format("公开程度：{0}", eventThread.SecrecyTypeText);
                    }

                    Label body = e.Item.FindControl("Body") as Label;

                    if (body != null)
                    {
                        // Tags are stripped from the thread post's body. The text is trimmed with
                        // a length of 50 and the tooltip with a length of 300.
                        body.Text = StringUtils.Trim(HtmlUtils.StripAllTags(eventThread.ThreadPost.Body), 50); ;
                        body.ToolTip = StringUtils.Trim(HtmlUtils.StripAllTags(eventThread.ThreadPost.Body), 300); ;
                    }

                    if (!wlContext.User.IsAnonymous)
                    {
                        HyperLink updateButton = e.Item.FindControl("UpdateButton") as HyperLink;

                        // The edit link is shown only when AllowEdit grants it to the current
                        // user.
                        if (updateButton != null && eventThread.AllowEdit(wlContext.User))
                        {
                            updateButton.NavigateUrl = ChannelUrls.Instance().UpdateEvent(eventThread.EventID);
                            updateButton.Visible = true;
                        }


                        if (wlContext.User.UserType == UserType.Anonymity)
                        {
                            HyperLink inviteButton = e.Item.FindControl("InviteButton") as HyperLink;

                            // The invite link needs SNS enabled and a user who either created the
                            // event or may sign up. It opens in a new window.
                            if (inviteButton != null && (eventThread.UserID == wlContext.User.UserID || eventThread.AllowSignUp(wlContext.User)) && SBConfiguration.Instance().EnableSNS)
                            {
                                inviteButton.Visible = true;
                                inviteButton.NavigateUrl = Communications.Components.CommunicationUrls.Instance().CreateJoinEventRequest(wlContext.User.UserName, eventThread.EventID);
                                inviteButton.Attributes["target"] = "_blank";
                            }
                        }


                        HyperLink signButton = e.Item.FindControl("SignButton") as HyperLink;

                        // The sign-up link is shown only when AllowSignUp allows it, and opens the
                        // event page with 12 as the second argument.
                        if (signButton != null && eventThread.AllowSignUp(wlContext.User))
                        {
                            signButton.Visible = true;
                            signButton.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID, 12);
                        }

                        HyperLink feedbackButton = e.Item.FindControl("FeedbackButton") as HyperLink;

                        // Feedback is offered for every event except private ones, through the
                        // event page with 11 as the second argument.
                        if (feedbackButton != null && eventThread.SecrecyType != SecrecyType.PrivateEvent)
                        {
                            feedbackButton.Visible = true;
                            feedbackButton.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID, 11);
                        }
                    }

                }
            }

        }


		/// <summary>
		/// Held in a plain field rather than view state, so each request depends on OnLoad
		/// re-reading the query string.
		/// </summary>
		public int CategoryID
		{
			set
			{
                _categoryID = value;
			}

			get
			{
                return _categoryID;
			}
		}

        /// <summary>
        /// Stored in view state so it persists across postbacks. Returns -1 when it has never been
        /// set.
        /// </summary>
        public int AreaID
        {
            set
            {
                ViewState["AreaID"] = value;
            }

            get
            {
                object obj = ViewState["AreaID"];
                if (obj != null)
                    return (int)obj;
                else
                    return -1;
            }
        }

        public int ClubID
		{
			set
			{
                _clubID = value;
			}

			get
			{
                return _clubID;
			}
		}


        /// <summary>
        /// Drives the selected tab, the category count shown and the status filter of the query.
        /// </summary>
        public EventStatus EventStatus 
        {
            set
            {
                _eventStatus = value;
            }

            get
            {
                return _eventStatus;
            }
        }


        #endregion


        /// <summary>
        /// Defaults to "selected"; Bind writes it as the class attribute of the current status
        /// tab's list item.
        /// </summary>
        public string SelectedItemCss
        {
            set
            {
                selectedItemCss = value;
            }
            get
            {
                return selectedItemCss;
            }
        }
    }
}
