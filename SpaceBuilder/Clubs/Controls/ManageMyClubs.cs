/*
 * Lists the clubs of the user whose domain is being viewed, either the clubs that user sponsors or
 * the ones they joined, chosen by the isSponsor query value. OnInit picks the skin file and
 * captures the request context. OnLoad reads the query string and binds only on the first request.
 * Later page changes rebind through the pager's event. BindData sets the titles, tab links and the
 * selected tab, and uses gendered wording for visitors. It then queries one page of clubs. The
 * repeater's ItemDataBound handler fills each row's links and labels from its Club.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TunyNet.Utils;
using TunyNet.Data;
using TunyNet.Data.Utils;

using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Clubs.Controls
{
    public class ManageMyClubs : UserDomainThemedControl
    {
        /// <summary>
        /// Defaults to sponsor mode, but OnLoad replaces this value with the query-string value, or
        /// true when that value is absent.
        /// </summary>
        private bool isSponsor = true;
        private string userDomainName = "";
        /// <summary>
        /// Serves as both the query page size and the pager's page size.
        /// </summary>
        private int displayItemCount = 20;

        SBContext wlContext;

        Literal pageTitle;
        SpaceBuilder.Controls.Utils.PostBackPager pager;
        Repeater clubsRepeater;

        HtmlContainerControl clubsOwnerLi;
        HtmlContainerControl clubsJoinLi;
        HtmlContainerControl eventsOwnerLi;
        HtmlContainerControl eventsJoinLi;
        HtmlContainerControl forumsOwnerLi;
        HtmlContainerControl forumsJoinLi;
        HyperLink clubsOwner;
        HyperLink clubsJoin;
        HyperLink eventsOwner;
        HyperLink eventsJoin;
        HyperLink forumsOwner;
        HyperLink forumsJoin;

        public ManageMyClubs()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // A skin name that has been set is used as the external skin file; otherwise the
            // default file under Spoor is used.
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Spoor/Skin-ManageMyClubs.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            // The context is captured before base.OnInit runs, so the query-string reads in OnLoad
            // can use it.
            wlContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            // This replaces any IsSponsor value that was set on the control, on every load
            // including postbacks.
            this.IsSponsor = wlContext.GetBoolFromQueryString("isSponsor", true);
            if (wlContext.GetStringFromQueryString("userDomainName", "") != "")
                this.UserDomainName = wlContext.GetStringFromQueryString("userDomainName", "");

            // On postbacks, binding happens only through pager_PageIndexChanged, so the list is
            // not rebuilt twice.
            if (!Page.IsPostBack)
                DataBind();
        }

        public override void DataBind()
        {
            // The base binding runs first, then the club list is loaded.
            base.DataBind();
            BindData();
        }

        protected override void AttachChildControls()
        {
            pageTitle = FindControl("PageTitle") as Literal;
            pager = FindControl("Pager") as SpaceBuilder.Controls.Utils.PostBackPager;

            if (pager != null)
            {
                // Subscribing here makes a page change re-run BindData with the pager's new
                // PageIndex.
                pager.PageIndexChanged += new SpaceBuilder.Controls.Utils.PagerEventHandler(pager_PageIndexChanged);
            }

            clubsRepeater = FindControl("ClubsRepeater") as Repeater;
            // The repeater is used without a null check, so the skin must contain a control with
            // the ID ClubsRepeater.
            clubsRepeater.ItemDataBound += new RepeaterItemEventHandler(ClubsRepeater_ItemDataBound);

            clubsOwner = FindControl("ClubsOwner") as HyperLink;
            clubsOwnerLi = FindControl("ClubsOwnerLi") as HtmlContainerControl;
            clubsJoin = FindControl("ClubsJoin") as HyperLink;
            clubsJoinLi = FindControl("ClubsJoinLi") as HtmlContainerControl;

            eventsOwner = FindControl("EventsOwner") as HyperLink;
            eventsOwnerLi = FindControl("EventsOwnerLi") as HtmlContainerControl;
            eventsJoin = FindControl("EventsJoin") as HyperLink;
            eventsJoinLi = FindControl("EventsJoinLi") as HtmlContainerControl;

            forumsOwner = FindControl("ForumsOwner") as HyperLink;
            forumsOwnerLi = FindControl("ForumsOwnerLi") as HtmlContainerControl;
            forumsJoin = FindControl("ForumsJoin") as HyperLink;
            forumsJoinLi = FindControl("ForumsJoinLi") as HtmlContainerControl;
        }

        private void pager_PageIndexChanged(object sender, SpaceBuilder.Controls.Utils.PagerEventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            Header.AddTitle("我的圈子 - " + Globals.SiteName, this.Context);
            if (pageTitle != null)
            {
                pageTitle.Text = "我的足迹 > 圈子";
                SetPageTitle("圈子");
            }

            // Each tab pair passes true for the created or initiated list and false for the joined
            // list. These links and their Li containers are used without null checks, so the skin
            // must provide all of them.
            clubsOwner.NavigateUrl = UserUrls.Instance().ManageMyClubs(this.CurrentDomainUser.UserName, true);
            clubsJoin.NavigateUrl = UserUrls.Instance().ManageMyClubs(this.CurrentDomainUser.UserName, false);

            eventsOwner.NavigateUrl = UserUrls.Instance().ManageMyEvents(this.CurrentDomainUser.UserName, true);
            eventsJoin.NavigateUrl = UserUrls.Instance().ManageMyEvents(this.CurrentDomainUser.UserName, false);

            forumsOwner.NavigateUrl = UserUrls.Instance().ManageMyForums(this.CurrentDomainUser.UserName, true);
            forumsJoin.NavigateUrl = UserUrls.Instance().ManageMyForums(this.CurrentDomainUser.UserName, false);

            // Marks the tab that matches the current mode with the "selected" CSS class.
            if (IsSponsor)
            {
                clubsOwnerLi.Attributes["class"] = "selected";
            }
            else
            {
                clubsJoinLi.Attributes["class"] = "selected";
            }

            // Visitors get third-person labels that replace the owner's wording. FEMALE selects
            // one pronoun, and every other gender value falls to the default. The cast requires
            // the domain user to be a PersonUser.
            if (!IsUserDomainOwner)
            {
                string who;
                switch (((PersonUser)CurrentDomainUser).Gender)
                {
                    case Gender.FEMALE:
                        who = "她";
                        break;
                    default:
                        who = "他";
                        break;
                }

                pageTitle.Text = string.Format("{0}的足迹 > 圈子", who);
                clubsOwner.Text = string.Format("{0}创建的圈子", who);
                clubsJoin.Text = string.Format("{0}参与的圈子", who);
                eventsOwner.Text = string.Format("{0}发起的活动", who);
                eventsJoin.Text = string.Format("{0}参与的活动", who);
                forumsOwner.Text = string.Format("{0}发起的主题", who);
                forumsJoin.Text = string.Format("{0}参与的主题", who);
            }
            

            ClubQuery query = new ClubQuery();

            // Only one of the two user filters gets the domain user's ID; the other is set to -1.
            if (IsSponsor)
            {
                query.SponsorUserID = this.CurrentDomainUser.UserID;
                query.ActorUserID = -1;
            }
            else
            {
                query.ActorUserID = this.CurrentDomainUser.UserID;
                query.SponsorUserID = -1;
            }

            // The domain owner or a domain administrator sees clubs of every secrecy type; anyone
            // else sees only public clubs.
            if (IsUserDomainOwner || (CurrentUser != null && CurrentUser.IsUserDomainAdministrator))
                query.SecrecyType = ClubSecrecyType.ALL;
            else
                query.SecrecyType = ClubSecrecyType.PUBLIC;

            // Clubs of every status are listed, the most recently joined first.
            query.Status = ClubStatus.ALL;
            query.SortBy = SortClubsBy.JoinedDate;
            query.SortOrder = SortOrder.Descending;
            query.PageSize = DisplayItemCount;
            // The page index is read from the pager, so after a page change the requested page is
            // fetched.
            query.PageIndex = pager.PageIndex;

            PagingDataSet<Club> clubs = SpaceBuilder.Clubs.Components.Clubs.GetClubs(query);

            if (clubs != null)
            {
                if (pager != null)
                {
                    // The total lets the pager work out how many pages there are. For example, 45
                    // records at 20 per page span three pages.
                    pager.TotalRecords = clubs.TotalRecords;

                    pager.PageSize = DisplayItemCount;
                }
            }

            clubsRepeater.DataSource = clubs.Records;
            clubsRepeater.DataBind();
        }

        private void ClubsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a Club; header, footer and separator rows are skipped.
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Club club = (Club)e.Item.DataItem;
                if (club != null)
                {
                    HyperLink hlClubLogo = e.Item.FindControl("ClubLogoHyperLink") as HyperLink;
                    if (hlClubLogo != null)
                    {
                        // The logo and the name both link to the club's domain home by DomainName
                        // and open in a new window.
                        hlClubLogo.NavigateUrl = ClubUrls.Instance().ClubDomainHome(club.DomainName);
                        hlClubLogo.Attributes["target"] = "_blank";
                    }

                    ClubLogo clubLogo = e.Item.FindControl("ClubLogo") as ClubLogo;
                    if (clubLogo != null) clubLogo.Club = club;

                    HyperLink hlName = e.Item.FindControl("ClubName") as HyperLink;
                    if (hlName != null)
                    {
                        // The visible name is cut to 18 characters by StringUtils.Trim and then
                        // encoded, while the tooltip keeps the full name.
                        hlName.Text = HttpUtility.HtmlEncode(StringUtils.Trim(club.ClubName, 18));
                        hlName.ToolTip = club.ClubName;
                        hlName.NavigateUrl = ClubUrls.Instance().ClubDomainHome(club.DomainName);
                        hlName.Attributes["target"] = "_blank";
                    }

                    HyperLink hlCategory = e.Item.FindControl("Category") as HyperLink;
                    if (hlCategory != null)
                    {
                        // The category label is looked up in the club-category wordbook, with
                        // string.Empty passed as the fallback.
                        hlCategory.Text = ValueHelper.SafeWordValue(Wordbook.Instance().ClubCategories, club.CategoryID, string.Empty);
                        hlCategory.NavigateUrl = ChannelUrls.Instance().ClubShowCategory(club.CategoryID); ;
                    }

                    HyperLink hlArea = e.Item.FindControl("Area") as HyperLink;
                    // The area is filled only for an AreaID above zero; otherwise the link keeps
                    // whatever the skin gave it.
                    if (hlArea != null && club.AreaID > 0)
                    {
                        hlArea.Text = Formatter.FormatArea(club.AreaID, 0, Formatter.AreaFormatType.Full);
                        hlArea.NavigateUrl = ChannelUrls.Instance().ClubShowArea(club.AreaID);
                    }

                    Literal lStatus = e.Item.FindControl("Status") as Literal;
                    if (lStatus != null)
                    {
                        // Any status not listed below leaves the Literal's text unchanged.
                        switch (club.ClubStatus)
                        {
                            case ClubStatus.CLUB_CLOSED:
                                lStatus.Text = "封禁中";
                                break;
                            case ClubStatus.APPROVED:
                                lStatus.Text = "已批准";
                                break;
                            case ClubStatus.UNAPPROVED:
                                lStatus.Text = "未批准";
                                break;
                            case ClubStatus.UNDEFINED:
                                lStatus.Text = "未处理";
                                break;
                        }
                    }

                    Literal lSecrecyType = e.Item.FindControl("SecrecyType") as Literal;
                    if (lSecrecyType != null) lSecrecyType.Text = club.SecrecyText;

                    Literal lMemberCount = e.Item.FindControl("MemberCount") as Literal;
                    if (lMemberCount != null) lMemberCount.Text = club.MemberCount.ToString();

                    Literal lPoints = e.Item.FindControl("Points") as Literal;
                    if (lPoints != null) lPoints.Text = club.Points.ToString();

                    Literal lCreateDate = e.Item.FindControl("CreateDate") as Literal;
                    if (lCreateDate != null) lCreateDate.Text = Formatter.FormatDate(club.CreatedDate);

                    Label lBrief = e.Item.FindControl("Brief") as Label;
                    if (lBrief != null)
                    {
                        // The text is encoded for the Label's HTML, while the tooltip gets the raw
                        // brief.
                        lBrief.Text = HttpUtility.HtmlEncode(club.Brief);
                        lBrief.ToolTip = club.Brief;
                    }
                }
            }
        }

        public bool IsSponsor
        {
            get { return isSponsor; }
            set { isSponsor = value; }
        }

        public string UserDomainName
        {
            get { return userDomainName; }
            set { userDomainName = value; }
        }

        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }
    }
}
