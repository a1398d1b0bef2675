/*
 * Lists a club's events under sort tabs with a postback pager, filling a ClubEventRepeater found
 * in the skin. Child controls are attached first: each tab link gets a club-domain URL for its
 * sort mode, and the SortEventsBy query value marks one tab and sets the repeater's sort. OnLoad
 * then reads category, area, club and status from the query string and data-binds only on the
 * first request. On postback a page change copies the pager's index to the repeater and rebinds
 * it, and at PreRender the pager takes its totals and page size from the repeater's last result.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using TunyNet.Data;
using TunyNet.Data.Utils;
using TunyNet.Utils;

using SpaceBuilder;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Clubs;
using SpaceBuilder.Clubs.Controls;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Events.Configuration;


namespace SpaceBuilder.Events.Controls
{
	/// <summary>
	/// 活动列表分类汇总控件
	/// </summary>
    public class ListEventsForClub : ClubDomainThemedControl
    {
		private SBContext wlContext;

        /// <summary>
        /// Published is the default status; the -1 ids and empty area stand for no filter until
        /// OnLoad reads positive or non-empty values from the query string.
        /// </summary>
        private EventStatus _eventStatus = EventStatus.Published;
        private int _categoryID = -1;
        private string _area = string.Empty;
        private int _clubID = -1;


        private PostBackPager pager;
        private ClubEventRepeater eventsRepeater;
        private HtmlAnchor HyLastest;
        private HtmlAnchor HyMember;
        private HtmlAnchor HyBrowse;
        private HtmlAnchor HyComment;
        private HtmlGenericControl liLastest;
        private HtmlGenericControl liMember;
        private HtmlGenericControl liBrowse;
        private HtmlGenericControl liComment;

        /// <summary>
        /// Class written on the selected tab's list item; it can be changed through
        /// CurrentSelectedTabCss.
        /// </summary>
        private string currentSelectedTabCss = "selected";

        protected override void OnInit(EventArgs e)
        {
            // A skin set by the page is kept; otherwise the default events list skin is loaded.
            if (this.SkinName == null)
                this.SkinName = "Events/Skin-ListEvents.ascx";

            wlContext = SBContext.Current;

            base.OnInit(e);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Forces AttachChildControls to run, so the pager and repeater fields and the tab sort
            // are set before the query values are read and the tree is bound.
            EnsureChildControls();

            if (wlContext.GetIntFromQueryString("CategoryID", 0) > 0)
                CategoryID = wlContext.GetIntFromQueryString("CategoryID", 0);

            // Area is taken as a raw string and kept only if not empty; it is stored but not used
            // by the code shown here.
            if (!ValueHelper.IsNullOrEmpty(wlContext.GetStringFromQueryString("Area", string.Empty)))
                Area = wlContext.GetStringFromQueryString("Area", string.Empty);

            if (wlContext.GetIntFromQueryString("ClubID", 0) > 0)
                ClubID = wlContext.GetIntFromQueryString("ClubID", 0);

            // A positive value is cast to EventStatus without checking that it names a member.
            if (wlContext.GetIntFromQueryString("EventStatus", 0) > 0)
                EventStatus = (EventStatus)wlContext.GetIntFromQueryString("EventStatus", 0);


            // Binding only on the first request; page changes on postback rebind the repeater
            // through Pager_PageIndexChanged.
            if (!this.Page.IsPostBack)
                this.DataBind();
        }
  
        protected override void AttachChildControls()
        {
            HyLastest = this.FindControl("HyLastest") as HtmlAnchor;
            HyMember = this.FindControl("HyMember") as HtmlAnchor;
            HyBrowse = this.FindControl("HyBrowse") as HtmlAnchor;
            HyComment = this.FindControl("HyComment") as HtmlAnchor;

            liLastest = this.FindControl("liLastest") as HtmlGenericControl;
            liMember = this.FindControl("liMember") as HtmlGenericControl;
            liBrowse = this.FindControl("liBrowse") as HtmlGenericControl;
            liComment = this.FindControl("liComment") as HtmlGenericControl;

            if (HyLastest != null)
            {
                // Each tab link passes the integer value of its SortEventsBy member; the switch
                // below reads the chosen sort from the SortEventsBy query value.
                HyLastest.HRef = ClubUrls.Instance().ListEventsBySortMode(wlContext.ClubDomainName, (int)SortEventsBy.PublishDate);

            }

            if (HyMember != null)
            {
				HyMember.HRef = ClubUrls.Instance().ListEventsBySortMode(wlContext.ClubDomainName, (int)SortEventsBy.MemberCount);

            }

            if (HyBrowse != null)
            {
				HyBrowse.HRef = ClubUrls.Instance().ListEventsBySortMode(wlContext.ClubDomainName, (int)SortEventsBy.BrowseCount);

            }

            if (HyComment != null)
            {
                HyComment.HRef = ClubUrls.Instance().ListEventsBySortMode(wlContext.ClubDomainName, (int)SortEventsBy.ReplyCount);
            }


            pager = this.FindControl("Pager") as PostBackPager;

            eventsRepeater = this.FindControl("EventsRepeater") as ClubEventRepeater;
            // Paging is wired only when both the repeater and the pager are in the skin; without
            // them the repeater keeps its own page index and no page change is handled.
            if (eventsRepeater != null && pager != null)
            {
                // The repeater's page is taken from the pager while child controls attach, before
                // the repeater binds.
                eventsRepeater.PageIndex = pager.PageIndex;

                pager.PageIndexChanged += new PagerEventHandler(Pager_PageIndexChanged);
            }


            // Tabs and repeater sort come from the SortEventsBy query parameter, defaulting to
            // PublishDate; an unlisted value selects no tab and leaves the repeater's own sort.
            switch ((SortEventsBy)wlContext.GetIntFromQueryString("SortEventsBy", (int)SortEventsBy.PublishDate))
            {
                // ReplyCount, PublishDate and BrowseCount set only SortBy, leaving the repeater's
                // own SortOrder; MemberCount alone also sets the order.
                case SortEventsBy.ReplyCount:
                    if (liComment != null)
                    {
                        // liLastest is dereferenced after only liComment was checked, so the skin
                        // needs liLastest whenever another tab is chosen.
                        liLastest.Attributes.Remove("class");
                        liComment.Attributes["class"] = currentSelectedTabCss;
                    }

                    if (eventsRepeater != null)
                    {
                        eventsRepeater.SortBy = SortEventsBy.ReplyCount;
                    }

                    break;

                // PublishDate is the default when the query value is missing, so a plain link
                // marks the latest tab.
                case SortEventsBy.PublishDate:
                    if (liLastest != null)
                    {
                        liLastest.Attributes["class"] = currentSelectedTabCss;
                    }

                    if (eventsRepeater != null)
                    {
                        eventsRepeater.SortBy = SortEventsBy.PublishDate;
                    }
                    break;

                case SortEventsBy.MemberCount:
                    if (liMember != null)
                    {
                        liLastest.Attributes.Remove("class");
                        // The other tabs first clear liLastest's class, so the chosen tab is the
                        // only one this code marks as selected.
                        liMember.Attributes["class"] = currentSelectedTabCss;
                    }

                    if (eventsRepeater != null)
                    {
                        // The MemberCount tab sorts the repeater by member count, largest first.
                        eventsRepeater.SortBy = SortEventsBy.MemberCount;
                        eventsRepeater.SortOrder = SortOrder.Descending;
                    }

                    break;


                case SortEventsBy.BrowseCount:
                    if (liBrowse != null)
                    {
                        liLastest.Attributes.Remove("class");
                        liBrowse.Attributes["class"] = currentSelectedTabCss;
                    }

                    if (eventsRepeater != null)
                    {
                        eventsRepeater.SortBy = SortEventsBy.BrowseCount;
                    }
                    break;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Paging totals are set at PreRender, after the repeater has bound, so they reflect
            // its last result including postback rebinds.
            BindPagingInfo();
        }

        private void BindPagingInfo()
        {
            // When the repeater has no result set, the pager keeps whatever totals and page size
            // it already had.
            if (eventsRepeater != null && eventsRepeater.Entities != null && eventsRepeater.Entities.Records != null)
            {
                if (pager != null)
                {
                    pager.TotalRecords = eventsRepeater.Entities.TotalRecords;

                    // Page size follows the repeater's DisplayItemCount so pager and list split
                    // records the same way.
                    pager.PageSize = eventsRepeater.DisplayItemCount;
                }
            }
        }

        /// <summary>
        /// Registered only when both repeater and pager exist, so neither is null here; Bind runs
        /// the query again for the new page, and OnPreRender then refreshes the pager totals.
        /// </summary>
        private void Pager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            eventsRepeater.PageIndex = pager.PageIndex;
            eventsRepeater.Bind();
        }

        /// <summary>
        /// Set from the EventStatus query value in OnLoad when that value is positive; Published
        /// otherwise.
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

        /// <summary>
        /// Set only from a positive CategoryID query value; -1 otherwise.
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
        /// Holds the Area query value as given, without parsing it; empty when the query has none.
        /// </summary>
        public string Area
        {
            set
            {
                _area = value;
            }

            get
            {
                return _area;
            }
        }

        /// <summary>
        /// Set only from a positive ClubID query value; -1 otherwise.
        /// </summary>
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
        /// Read in AttachChildControls, so a new value must be set before child controls are
        /// attached to change how the tabs are marked.
        /// </summary>
        public string CurrentSelectedTabCss
        {
            set
            {
                currentSelectedTabCss = value;
            }
            get
            {
                return currentSelectedTabCss;
            }
        }
    }
}
