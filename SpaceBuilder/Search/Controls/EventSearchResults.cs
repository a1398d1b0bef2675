/*
 * Shows a page of events that match the event name in the query string, using controls supplied by
 * a skin. OnInit picks the skin file and captures the request context. OnLoad makes sure the child
 * controls exist, and AttachChildControls looks them up and hooks the repeater's row handler. Bind
 * runs only on the first request: it queries events, binds the repeater and then shows a result
 * count, a no-results block or a prompt to enter criteria. For each row, the handler fills in
 * links, labels and dates, and shows action buttons according to what the current user may do with
 * that event.
 */
using System;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using SpaceBuilder.Components;
using SpaceBuilder.Communications.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Events.Controls;
using SpaceBuilder.Events.Components;
using TunyNet.Data.Utils;
using TunyNet.Utils;

namespace SpaceBuilder.Search.Controls
{
    /// <summary>
    /// Shows event search results from the query string; nothing is searched until an event name
    /// filter is given.
    /// </summary>
    public class EventSearchResults : TemplatedWebControl
    {
        /// <summary>
        /// Set in OnInit, before any binding, and read by the row handler to check the current
        /// user's permissions for each event.
        /// </summary>
        private SBContext wlContext;

        private StatusMessage statusMessage;

        private HtmlControl noResultsDiv;
        private HtmlControl listEventsDiv;
        private Literal searchHint;

        private Repeater eventsRepeater;
        private Pager pager;

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            // When no skin name is given, the default search-results skin is used; otherwise
            // SkinName itself becomes the external skin file name.
            if (this.SkinName == null)
                ExternalSkinFileName = "Searchs/Skin-EventSearchResults.ascx";
            else
                ExternalSkinFileName = this.SkinName;

            wlContext = SBContext.Current;

            base.OnInit(e);
        }
        #endregion

        #region OnLoad

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Child controls must exist before Bind runs, because Bind uses the pager, repeater,
            // hint and panels without null checks.
            this.EnsureChildControls();

            // Results are bound only on the first GET; the pager is expected to navigate by URL.
            if (!this.Page.IsPostBack)
                Bind();
         
        }
        #endregion

        #region  Attach Child Controls
        protected override void AttachChildControls()
        {
            // Each lookup uses "as", so a missing id or a control of another type leaves the field
            // null; Bind then fails on the fields it uses, so the skin must supply them.
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;

            noResultsDiv = this.FindControl("NoResultsDiv") as HtmlControl;
            listEventsDiv = this.FindControl("ListEventsDiv") as HtmlControl;
            searchHint = this.FindControl("SearchHint") as Literal;
            
            eventsRepeater = this.FindControl("EventsRepeater") as Repeater;
            pager = this.FindControl("Pager") as Pager;
            // The row handler is attached here, ahead of Bind, so every row is filled as soon as
            // DataBind runs.
            if (eventsRepeater != null)
                eventsRepeater.ItemDataBound += new RepeaterItemEventHandler(EventsRepeater_ItemDataBound);
        }
        #endregion

        #region Private Method

        private void Bind()
        {
            EventQuery query = new EventQuery();
            // The name filter and any other criteria come from the current URL, so a search is
            // fully described by its query string.
            query.ConvertFromQueryString();

            PagingDataSet<EventThread> eventThreads;

            // A null or empty name filter skips the data call entirely and takes the prompt branch
            // below.
            if (!ValueHelper.IsNullOrEmpty(query.EventNameFilter))
            {
                // Always 10 per page, whatever the query string asks for.
                query.PageSize = 10;
                // The page number comes from the pager, which reads it from the request; together
                // with the fixed size this selects the slice, e.g. page index 2 returns records 21
                // to 30 if the index starts at 0.
                query.PageIndex = pager.PageIndex;
                eventThreads = SpaceBuilder.Events.Components.Events.GetEvents(query);

                // Only the current page's records are bound; when there are none, the repeater
                // renders no rows.
                eventsRepeater.DataSource = eventThreads.Records;
                eventsRepeater.DataBind();

                // With zero hits the pager total is left unset, and the list is hidden in favour
                // of the no-results block.
                if (eventThreads.TotalRecords > 0)
                {
                    // The total is inserted into HTML without encoding; it is an integer.
                    searchHint.Text = "有 <span class='stress'>" + eventThreads.TotalRecords + " </span>个活动满足搜索条件";

                    // For example, 25 hits give the pager a total of 25 and a page size of 10,
                    // from which it lays out its page links.
                    pager.TotalRecords = eventThreads.TotalRecords;
                    pager.PageSize = query.PageSize;
                }
                else
                {
                    // Both panels are set explicitly, so the outcome does not depend on what
                    // visibility the skin gives them by default.
                    noResultsDiv.Visible = true;
                    listEventsDiv.Visible = false;
                }
            }
            else
            {
                // With no criteria, the list panel is hidden and an information message asks the
                // user to fill in search conditions.
                listEventsDiv.Visible = false;
                statusMessage.Visible = true;
                statusMessage.MessageType = StatusMessageType.Information;
                statusMessage.Text = "请填写您的搜索条件，再进行搜索";
            }
        }

        #endregion

        /// <summary>
        /// 列表绑定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator templates have no data item, so they are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // A direct cast, so a data item of any other type throws rather than being
                // skipped.
                EventThread eventThread = (EventThread)e.Item.DataItem;

                // A null data item passes the cast, and this check leaves its row unfilled.
                if (eventThread != null)
                {
                    // The logo link and the name link both point to the same event page.
                    HyperLink eventLogoHyperLink = e.Item.FindControl("EventLogoHyperLink") as HyperLink;
                    if (eventLogoHyperLink != null)
                        eventLogoHyperLink.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID);
                    EventLogo eventLogo = e.Item.FindControl("EventLogo") as EventLogo;
                    if (eventLogo != null)
                        eventLogo.EventThread = eventThread;

                    HyperLink eventName = e.Item.FindControl("EventName") as HyperLink;
                    if (eventName != null)
                    {
                        // The name is HTML-encoded before it becomes link text; the sponsor name
                        // below is treated the same way.
                        eventName.Text = HttpUtility.HtmlEncode(eventThread.EventName);
                        eventName.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID);
                    }

                    HyperLink sponsor = e.Item.FindControl("Sponsor") as HyperLink;
                    if (sponsor != null)
                    {
                        sponsor.Text = HttpUtility.HtmlEncode(eventThread.Sponsor);
                        // The sponsor link opens the organiser's channel home on its events
                        // section in a new window.
                        sponsor.NavigateUrl = UserUrls.Instance().UserChannelHome(eventThread.UserID, UserDomainMenuType.Events);
                        sponsor.Attributes["target"] = "_blank";
                    }


                    HyperLink area = e.Item.FindControl("Area") as HyperLink;
                    if (area != null)
                    {
                        // The area is formatted with arguments 0 and 2, and the area link points
                        // to page 1.
                        area.Text = Utils.Formatter.FormatArea(eventThread.AreaID, 0, 2);
                        area.NavigateUrl = ChannelUrls.Instance().EventShowArea(eventThread.AreaID, 1);
                    }

                    HyperLink category = e.Item.FindControl("Category") as HyperLink;
                    if (category != null)
                    {
                        // Unknown category ids show an empty string instead of failing.
                        category.Text = ValueHelper.SafeWordValue(Wordbook.Instance().EventCategories, eventThread.CategoryID, "");
                        category.NavigateUrl = ChannelUrls.Instance().EventShowCategory(eventThread.CategoryID, 1);
                    }

                    Literal secrecyType = e.Item.FindControl("SecrecyType") as Literal;
                    // Secrecy and status use the event's own text properties, not lookups in this
                    // control.
                    if (secrecyType != null)
                        secrecyType.Text = eventThread.SecrecyTypeText;

                    Literal status = e.Item.FindControl("Status") as Literal;
                    if (status != null)
                        status.Text = eventThread.StatusText;

                    Literal startTime = e.Item.FindControl("StartTime") as Literal;
                    // The start, end and sign-up deadline dates all use the same friendly date
                    // formatter.
                    if (startTime != null)
                        startTime.Text = Utils.Formatter.FormatFriendlyDate(eventThread.StartTime);
                    Literal endTime = e.Item.FindControl("EndTime") as Literal;
                    if (endTime != null)
                        endTime.Text = Utils.Formatter.FormatFriendlyDate(eventThread.EndTime);
                    Literal signEndTime = e.Item.FindControl("SignEndTime") as Literal;
                    if (signEndTime != null)
                        signEndTime.Text = Utils.Formatter.FormatFriendlyDate(eventThread.SignEndTime);
                    
                    Literal allowPartner = e.Item.FindControl("AllowPartner") as Literal;
                    if (allowPartner != null)
                    {
                        // The text shows "allowed" or "not allowed" for bringing partners.
                        if (eventThread.AllowPartner)
                            allowPartner.Text = "允许";
                        else
                            allowPartner.Text = "不允许";
                    }
                     Literal meberCountLimit = e.Item.FindControl("MeberCountLimit") as Literal;
                    if (meberCountLimit != null)
                    {
                        // A limit of 0 means unlimited; otherwise it is shown with a people
                        // suffix, e.g. 30 shows as "30人".
                        if (eventThread.MemberCountLimit == 0)
                            meberCountLimit.Text = "不限";
                        else
                            meberCountLimit.Text = eventThread.MemberCountLimit+"人";
                    }


                    Label body = e.Item.FindControl("Body") as Label;
                    if (body != null)
                    {
                        // The body is stripped of tags and cut to 200 characters for display and
                        // 300 for the tooltip.
                        body.Text = StringUtils.Trim(HtmlUtils.StripAllTags(eventThread.ThreadPost.Body), 200);
                        // The body is stripped and trimmed a second time at the larger limit, so
                        // the tooltip can hold more than the visible text.
                        body.ToolTip = StringUtils.Trim(HtmlUtils.StripAllTags(eventThread.ThreadPost.Body), 300);
                    }

                    // Anonymous users see none of the action buttons, which stay hidden as defined
                    // in the skin.
                    if (!wlContext.User.IsAnonymous)
                    {
                        //更新按钮
                        HyperLink updateButton = e.Item.FindControl("UpdateButton") as HyperLink;
                        // The update link is shown only when the event grants edit rights to the
                        // current user; otherwise it keeps the visibility set in the skin.
                        if (updateButton != null && eventThread.AllowEdit(wlContext.User))
                        {
                            updateButton.NavigateUrl = ChannelUrls.Instance().UpdateEvent(eventThread.EventID);
                            updateButton.Visible = true;
                        }
                        // Only users of Member type reach the invite check; other logged-in types
                        // never see the invite button, even for their own events.
                        if (wlContext.User.UserType == UserType.Member)
                        {
                            //邀请按钮
                            HyperLink inviteButton = e.Item.FindControl("InviteButton") as HyperLink;
                            // Invite is shown to the organiser or to members who may sign up; the
                            // request is built under the current user's name.
                            if (inviteButton != null && (eventThread.UserID == wlContext.User.UserID || eventThread.AllowSignUp(wlContext.User)))
                            {
                                inviteButton.Visible = true;

                                // The request is addressed under the current user's name for this
                                // event, and the link opens in a new window.
                                inviteButton.NavigateUrl = CommunicationUrls.Instance().CreateJoinEventRequest(wlContext.User.UserName, eventThread.EventID);
                                inviteButton.Attributes["target"] = "_blank";
                            }
                        }

                        //签到按钮
                        HyperLink signButton = e.Item.FindControl("SignButton") as HyperLink;
                        // Sign-up rights are checked for every logged-in user, not only members.
                        if (signButton != null && eventThread.AllowSignUp(wlContext.User))
                        {
                            signButton.Visible = true;

                            // The sign-up link goes to the normal event page with the mode value
                            // passed as an integer, so the event page decides what to show for
                            // that mode.
                            signButton.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID, (int)EventShowMode.SignUp);
                        }

                        //意见反馈按钮
                        HyperLink feedbackButton = e.Item.FindControl("FeedbackButton") as HyperLink;
                        // Feedback is offered on every event except private ones, with no further
                        // permission check.
                        if (feedbackButton != null && eventThread.SecrecyType!= SecrecyType.PrivateEvent)
                        {
                            // Feedback reuses the event page with the post-feedback mode instead
                            // of a separate page.
                            feedbackButton.Visible = true;
                            feedbackButton.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID, (int)EventShowMode.PostFeedback);
                        }
                    }
                }
            }
        }
    }
}
