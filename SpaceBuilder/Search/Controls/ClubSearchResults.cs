/*
 * Shows club search results. OnInit picks the skin and OnLoad makes sure the child controls exist.
 * On the first request only, Bind reads the search query from the query string and fetches one
 * page of matching clubs into the repeater. The repeater's ItemDataBound handler then fills each
 * row. The fields below are found by AttachChildControls and shared by Bind and the row handler,
 * so they must be attached before either one runs.
 */
using System;
using System.ComponentModel;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;

using TunyNet;
using TunyNet.Utils;
using TunyNet.Data;
using TunyNet.Data.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Utils;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Controls;

namespace SpaceBuilder.Search.Controls
{
    /// <summary>
    /// 圈子列表控件
    /// </summary>
    public class ClubSearchResults : TemplatedWebControl
    {
        private SBContext wlContext;

        /// <summary>
        /// Controls are looked up by ID in the skin; a field stays null when the skin has no
        /// control with that ID.
        /// </summary>
        private StatusMessage statusMessage;
        private HtmlControl noResultsDiv;
        private HtmlControl listClubsDiv;
        private Literal searchHint;
        private Repeater clubsRepeater;
        private Pager pager;
 
        protected override void OnInit(EventArgs e)
        {
            // With no SkinName set, the default search skin path is used; either way the path is
            // assigned before base.OnInit runs.
            if (SkinName == null)
                this.ExternalSkinFileName = "Searchs/Skin-ClubSearchResults.ascx";
            else
                this.ExternalSkinFileName = SkinName;

            this.wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Forces AttachChildControls to run first, so Bind finds the fields already set.
            this.EnsureChildControls();
            // Postbacks do not query or rebind.
            if (!Page.IsPostBack)
                Bind();
        }

        protected override void AttachChildControls()
        {
            // The as casts give null instead of throwing when a control is missing or has another
            // type.
            statusMessage = FindControl("StatusMessage") as StatusMessage;
            noResultsDiv = FindControl("NoResultsDiv") as HtmlControl;
            listClubsDiv = FindControl("ListClubsDiv") as HtmlControl;
            searchHint = FindControl("SearchHint") as Literal;
            clubsRepeater = FindControl("ClubsRepeater") as Repeater;
            pager = FindControl("Pager") as Pager;

            // Every row is filled by the handler, so it is hooked up only when a repeater was
            // found.
            if (clubsRepeater != null)
                clubsRepeater.ItemDataBound += new RepeaterItemEventHandler(ClubsRepeater_ItemDataBound);
        }

        private void Bind()
        {
            ClubQuery q = new ClubQuery();
            // Fills the query's filters from the current request's query string.
            q.ConvertFromQueryString();

            // Without a club name filter there is no search at all: the list is hidden and a hint
            // asks the user to enter search terms.
            if (!ValueHelper.IsNullOrEmpty(q.ClubNameFilter))
            {
                // Fixed page size of 10; the page to fetch comes from the pager's current index.
                q.PageSize = 10;
                q.PageIndex = this.pager.PageIndex;
                PagingDataSet<Club> clubs = SpaceBuilder.Clubs.Components.Clubs.GetClubs(q);
                clubsRepeater.DataSource = clubs.Records;
                clubsRepeater.DataBind();

                // For 25 matches, the hint reads "有 <span class='stress'>25 </span>个圈子满足搜索条件" and
                // the pager gets total 25 and page size 10.
                if (clubs.TotalRecords > 0)
                {
                    searchHint.Text = "有 <span class='stress'>" + clubs.TotalRecords + " </span>个圈子满足搜索条件";
                    this.pager.TotalRecords = clubs.TotalRecords;
                    this.pager.PageSize = q.PageSize;
                }
                else
                {
                    // With no matches the no-results block replaces the list, and the pager totals
                    // are left unset.
                    noResultsDiv.Visible = true;
                    listClubsDiv.Visible = false;
                }
            }
            else
            {
                listClubsDiv.Visible = false;
                this.statusMessage.Visible = true;
                this.statusMessage.MessageType = StatusMessageType.Hint;
                this.statusMessage.Text = "请填写您的搜索条件，再进行搜索";
            }


        }

        private void ClubsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a Club; header, footer and separator rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Club club = (Club)e.Item.DataItem;

                if (club != null)
                {
                    HyperLink clubLogoHyperLink = e.Item.FindControl("ClubLogoHyperLink") as HyperLink;
                    if (clubLogoHyperLink != null)
                    {
                        // The logo and the name both link to the club's domain home in a new
                        // window.
                        clubLogoHyperLink.NavigateUrl = ClubUrls.Instance().ClubDomainHome(club.DomainName);
                        clubLogoHyperLink.Attributes["target"] = "_blank";
                    }

                    ClubLogo clubLogo = e.Item.FindControl("ClubLogo") as ClubLogo;
                    if (clubLogo != null)
                        clubLogo.Club = club;

                    HyperLink clubName = e.Item.FindControl("ClubName") as HyperLink;
                    if (clubName != null)
                    {
                        // Encoded so markup in a club name shows as text.
                        clubName.Text = HttpUtility.HtmlEncode(club.ClubName);
                        clubName.NavigateUrl = ClubUrls.Instance().ClubDomainHome(club.DomainName);
                        clubName.Attributes["target"] = "_blank";
                    }

                    HyperLink category = e.Item.FindControl("Category") as HyperLink;
                    if (category != null)
                    {
                        // Category name comes from the wordbook by ID, with string.Empty passed as
                        // the fallback value.
                        category.Text = ValueHelper.SafeWordValue(Wordbook.Instance().ClubCategories, club.CategoryID, string.Empty);
                        category.NavigateUrl = ChannelUrls.Instance().ClubShowCategory(club.CategoryID);
                    }

                    HyperLink area = e.Item.FindControl("Area") as HyperLink;
                    // The area is filled only for a positive AreaID; otherwise the skin's own link
                    // settings remain.
                    if (area != null && club.AreaID > 0)
                    {
                        area.Text = Formatter.FormatArea(club.AreaID, 0, 2);
                        area.NavigateUrl = ChannelUrls.Instance().ClubShowArea(club.AreaID);
                    }

                    Literal secrecyType = e.Item.FindControl("SecrecyType") as Literal;
                    if (secrecyType != null)
                        secrecyType.Text = club.SecrecyText;

                    Literal memberCount = e.Item.FindControl("MemberCount") as Literal;
                    if (memberCount != null)
                        memberCount.Text = club.MemberCount.ToString();

                    Literal points = e.Item.FindControl("Points") as Literal;
                    if (points != null)
                        points.Text = club.Points.ToString();

                    Literal createDate = e.Item.FindControl("CreateDate") as Literal;
                    // Shown as a friendly date rather than a raw timestamp.
                    if (createDate != null)
                        createDate.Text = Formatter.FormatFriendlyDate(club.CreatedDate);

                    Literal breif = e.Item.FindControl("Brief") as Literal;
                    // The brief is HTML-encoded like the name.
                    if (breif != null)
                        breif.Text = HttpUtility.HtmlEncode(club.Brief);
                }
            }
        }
    }
}
