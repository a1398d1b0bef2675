/*
 * Renders one page of a club ranking from a skin template, with one tab per sort criterion. OnInit
 * picks the skin and caches the current context. OnLoad makes sure the skin's controls have been
 * found by ID in AttachChildControls, then takes the sort from the RankBy query value, and calls
 * Bind only on a first request. Bind highlights the active tab and gives every tab its ranking
 * link. It then fetches one page of clubs in descending order and hands the totals to the pagers
 * and the records to the repeater. The repeater's ItemDataBound handler fills each row's controls
 * from its Club.
 */
using System;
using System.Web;


using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using TunyNet.Utils;
using TunyNet.Web.UI;

using SpaceBuilder.Controls.Utils;



using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;

using SpaceBuilder.Utils;

namespace SpaceBuilder.Clubs.Controls
{
	public class ClubRanks : SpaceBuilder.Controls.BaseClasses.TemplatedWebControl
	{
        /// <summary>
        /// Set in OnInit and read in OnLoad, so OnInit must have run before the RankBy query value
        /// can be read.
        /// </summary>
        private SBContext wlContext;

        /// <summary>
        /// Stays at Points unless the query string carries a positive RankBy value.
        /// </summary>
        private SortClubsBy sortBy = SortClubsBy.Points;

        public SortClubsBy SortBy
        {
            get { return sortBy; }
            set { sortBy = value; }
        }

        /// <summary>
        /// Each sort criterion has a list-item/link pair: Bind sets class "selected" on the list
        /// item and a ranking URL on the link. Bind uses all eight pairs without null checks, so
        /// the skin must contain every one of these IDs.
        /// </summary>
        private HtmlControl rankByPointsLi;
        private HyperLink rankByPoints;
        private HtmlControl rankByMemberCountLi;
        private HyperLink rankByMemberCount;

        private HtmlControl rankByEventCountLi;
        private HyperLink rankByEventCount;
        private HtmlControl rankByPhotoCountLi;
        private HyperLink rankByPhotoCount;
        private HtmlControl rankByPostCountLi;
        private HyperLink rankByPostCount;
        private HtmlControl rankByBlogCountLi;
        private HyperLink rankByBlogCount;

        private HtmlControl rankByHitTimesLi;
        private HyperLink rankByHitTimes;

        private HtmlControl rankByWeekHitTimesLi;
        private HyperLink rankByWeekHitTimes;

        /// <summary>
        /// Both pagers are optional. The page index is read from pager when it exists and from
        /// pager2 otherwise, and both receive the same totals.
        /// </summary>
        private Pager pager;
        private Pager pager2;
        private Repeater clubsRepeater;

        protected override void OnInit(EventArgs e)
        {
            // A null SkinName falls back to the default club-ranks skin path. Any other value,
            // even an empty string, is used as given.
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Clubs/Skin-ClubRanks.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Forces AttachChildControls to have populated the fields before Bind dereferences
            // them.
            EnsureChildControls();

            // Only values above zero override SortBy, so a missing, zero or negative RankBy keeps
            // the current value. The integer is cast to the enum without a range check. A value
            // with no case in Bind's switch highlights no tab but is still passed to the query.
            if (wlContext.GetIntFromQueryString("RankBy", 0) > 0)
                this.SortBy = (SortClubsBy)(wlContext.GetIntFromQueryString("RankBy", 0));

            // Postbacks skip Bind, so the club query and the tab setup run only on the first
            // request.
            if(!Page.IsPostBack)
                this.Bind();
        }


        /// <summary>
        /// Looks up the skin's controls by ID. The lookups themselves tolerate misses because `as`
        /// yields null. ClubsRepeater is the exception: its event handler is attached here without
        /// a null check, so that control must exist.
        /// </summary>
        protected override void AttachChildControls()
        {
            this.rankByPointsLi = this.FindControl("RankByPointsLi") as HtmlControl;
            this.rankByPoints = this.FindControl("RankByPoints") as HyperLink;

            this.rankByMemberCountLi = this.FindControl("RankByMemberCountLi") as HtmlControl;
            this.rankByMemberCount = this.FindControl("RankByMemberCount") as HyperLink;

            this.rankByEventCountLi = this.FindControl("RankByEventCountLi") as HtmlControl;
            this.rankByEventCount = this.FindControl("RankByEventCount") as HyperLink;

            this.rankByPhotoCountLi = this.FindControl("RankByPhotoCountLi") as HtmlControl;
            this.rankByPhotoCount = this.FindControl("RankByPhotoCount") as HyperLink;

            this.rankByPostCountLi = this.FindControl("RankByPostCountLi") as HtmlControl;
            this.rankByPostCount = this.FindControl("RankByPostCount") as HyperLink;

            this.rankByBlogCountLi = this.FindControl("RankByBlogCountLi") as HtmlControl;
            this.rankByBlogCount = this.FindControl("RankByBlogCount") as HyperLink;

            this.rankByHitTimesLi = this.FindControl("RankByHitTimesLi") as HtmlControl;
            this.rankByHitTimes = this.FindControl("RankByHitTimes") as HyperLink;

            this.rankByWeekHitTimesLi = this.FindControl("RankByWeekHitTimesLi") as HtmlControl;
            this.rankByWeekHitTimes = this.FindControl("RankByWeekHitTimes") as HyperLink;

            this.pager = this.FindControl("Pager") as Pager;
            this.pager2 = this.FindControl("Pager2") as Pager;

            this.clubsRepeater = this.FindControl("ClubsRepeater") as Repeater;
            // Hooked up before Bind calls DataBind, so the handler runs once for each row that
            // Bind binds.
            this.clubsRepeater.ItemDataBound += new RepeaterItemEventHandler(ClubsRepeater_ItemDataBound);
        }

        private void Bind()
        {
            // The page title is the fixed club-ranking caption followed by the site name.
            SpaceBuilder.Controls.Header.AddTitle("圈子排名 - " + Globals.SiteName, this.Context);

            // At most one tab is marked selected. A SortBy value outside the listed cases leaves
            // every tab unmarked.
            switch (this.SortBy)
            { 
                case SortClubsBy.Points:
                    rankByPointsLi.Attributes["class"] = "selected";
                    break;
                case SortClubsBy.MemberCount:
                    rankByMemberCountLi.Attributes["class"] = "selected";
                    break;

                case SortClubsBy.EventCount:
                    rankByEventCountLi.Attributes["class"] = "selected";
                    break;
                case SortClubsBy.PhotoCount:
                    rankByPhotoCountLi.Attributes["class"] = "selected";
                    break;
                case SortClubsBy.PostCount:
                    rankByPostCountLi.Attributes["class"] = "selected";
                    break;
                case SortClubsBy.BlogCount:
                    rankByBlogCountLi.Attributes["class"] = "selected";
                    break;
                case SortClubsBy.HitTimes:
                    rankByHitTimesLi.Attributes["class"] = "selected";
                    break;
                case SortClubsBy.WeekHitTimes:
                    rankByWeekHitTimesLi.Attributes["class"] = "selected";
                    break;
            }
            // Every tab gets a link, whatever the current sort is. Each link passes its sort value
            // as an integer, the same form OnLoad casts back from RankBy.
            rankByPoints.NavigateUrl = ChannelUrls.Instance().ClubRanks((int)SortClubsBy.Points);
            rankByMemberCount.NavigateUrl = ChannelUrls.Instance().ClubRanks((int)SortClubsBy.MemberCount);

            rankByEventCount.NavigateUrl = ChannelUrls.Instance().ClubRanks((int)SortClubsBy.EventCount);
            rankByPhotoCount.NavigateUrl = ChannelUrls.Instance().ClubRanks((int)SortClubsBy.PhotoCount);
            rankByPostCount.NavigateUrl = ChannelUrls.Instance().ClubRanks((int)SortClubsBy.PostCount);
            rankByBlogCount.NavigateUrl = ChannelUrls.Instance().ClubRanks((int)SortClubsBy.BlogCount);

            rankByHitTimes.NavigateUrl = ChannelUrls.Instance().ClubRanks((int)SortClubsBy.HitTimes);
            rankByWeekHitTimes.NavigateUrl = ChannelUrls.Instance().ClubRanks((int)SortClubsBy.WeekHitTimes);

            // PageSize is not set here. Whatever ClubQuery holds by default is used for the fetch
            // and then copied to the pagers, so both pagers page in step with the query.
            ClubQuery query = new ClubQuery();
            query.SortBy = SortBy;
            query.SortOrder = SortOrder.Descending;
            // If neither pager exists, PageIndex keeps ClubQuery's default.
            if (pager != null)
                query.PageIndex = pager.PageIndex;
            else if (pager2 != null)
                query.PageIndex = pager2.PageIndex;
            
            TunyNet.Data.Utils.PagingDataSet<Club> pds = SpaceBuilder.Clubs.Components.Clubs.GetClubs(query);

            // The pagers are updated only when the query returned a data set.
            if(pds!=null)
            {
                if (pager != null)
                {
                    pager.TotalRecords = pds.TotalRecords;
                    pager.PageSize = query.PageSize;
                }
                if(pager2!=null)
                {
                    pager2.TotalRecords = pds.TotalRecords;
                    pager2.PageSize = query.PageSize;
                }
            }

            // Binding fires ClubsRepeater_ItemDataBound for every record on this page.
            this.clubsRepeater.DataSource = pds.Records;
            this.clubsRepeater.DataBind();
        }

        /// <summary>
        /// Fills one repeater row. Every control lookup is optional, so a skin can leave out any
        /// column and that column is simply skipped.
        /// </summary>
        void ClubsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no club and are ignored.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Club club = (Club)e.Item.DataItem;

                // A row whose data item is not a Club is cast here, so only a null item reaches
                // this check and is skipped.
                if (club != null)
                {
                    HyperLink link;
                    ClubLogo clubLogo;
                    HyperLink clubName;
                    HyperLink category;
                    HyperLink area;

                    Literal secrecyType;
                    Literal points;
                    Literal memberCount;
                    Literal eventCount;
                    Literal photoCount;
                    Literal postCount;
                    Literal blogCount;
                    Literal hitTimes;
                    Literal weekHitTimes;
                    Literal createDate;
                    Literal brief;
                    
                    // The logo link and the name link both open the club's home, addressed by its
                    // domain name, in a new window.
                    link = e.Item.FindControl("ClubLogoHyperLink") as HyperLink;
                    if (link != null)
                    {
                        link.NavigateUrl = ClubUrls.Instance().ClubDomainHome(club.DomainName);
                        link.Attributes["target"] = "_blank";

                    }
                    
                    clubLogo = e.Item.FindControl("ClubLogo") as ClubLogo;
                    if (clubLogo != null)
                        clubLogo.Club = club;

                    clubName = e.Item.FindControl("ClubName") as HyperLink;
                    if (clubName != null)
                    {
                        // The club name and brief are HTML-encoded because HyperLink.Text and
                        // Literal.Text are written to the page without encoding. The numeric
                        // fields are rendered with ToString and are not encoded.
                        clubName.Text = HttpUtility.HtmlEncode(club.ClubName);
                        clubName.NavigateUrl = ClubUrls.Instance().ClubDomainHome(club.DomainName);
                        clubName.Attributes["target"] = "_blank";
                    }
                    category = e.Item.FindControl("Category") as HyperLink;
                    if (category != null)
                    {
                        // The category name is looked up in the club category wordbook by
                        // CategoryID, with an empty string passed as the fallback. The link always
                        // points to that category's listing, even when the name comes back empty.
                        category.Text = ValueHelper.SafeWordValue(Wordbook.Instance().ClubCategories, club.CategoryID, string.Empty);
                        category.NavigateUrl = ChannelUrls.Instance().ClubShowCategory(club.CategoryID);
                    }
                    area = e.Item.FindControl("Area") as HyperLink;
                    // The area link is filled only for a positive AreaID. Otherwise the Area
                    // control keeps whatever text and URL the skin gave it.
                    if (area != null && club.AreaID > 0)
                    { 
                        area.Text = Formatter.FormatArea(club.AreaID, 0, 1);
                        area.NavigateUrl = ChannelUrls.Instance().ClubShowArea(club.AreaID);
                    }
                    // SecrecyText comes from the Club object as a ready-made string and is
                    // assigned unencoded.
                    secrecyType = e.Item.FindControl("SecrecyType") as Literal;
                    if (secrecyType != null)
                        secrecyType.Text = club.SecrecyText;
                    // Each of the following counters (points, members, events, photos, posts,
                    // blogs, total hits and weekly hits) is shown as a plain number, one per
                    // Literal. Each Literal is set only if the skin defines it.
                    points = e.Item.FindControl("Points") as Literal;
                    if (points != null)
                        points.Text = club.Points.ToString();
                    memberCount = e.Item.FindControl("MemberCount") as Literal;
                    if (memberCount != null)
                        memberCount.Text = club.MemberCount.ToString();

                    eventCount = e.Item.FindControl("EventCount") as Literal;
                    if (eventCount != null)
                        eventCount.Text = club.EventCount.ToString();
                    photoCount = e.Item.FindControl("PhotoCount") as Literal;
                    if (photoCount != null)
                        photoCount.Text = club.PhotoCount.ToString();
                    postCount = e.Item.FindControl("PostCount") as Literal;
                    if (postCount != null)
                        postCount.Text = club.PostCount.ToString();
                    blogCount = e.Item.FindControl("BlogCount") as Literal;
                    if (blogCount != null)
                        blogCount.Text = club.BlogCount.ToString();

                    hitTimes = e.Item.FindControl("HitTimes") as Literal;
                    if (hitTimes != null)
                        hitTimes.Text = club.HitTimes.ToString();
                    weekHitTimes = e.Item.FindControl("WeekHitTimes") as Literal;
                    if (weekHitTimes != null)
                        weekHitTimes.Text = club.WeekHitTimes.ToString();
                    // The creation date goes through the shared Formatter, so its display format
                    // follows that helper rather than the server culture.
                    createDate = e.Item.FindControl("CreateDate") as Literal;
                    if (createDate != null)
                        createDate.Text = Formatter.FormatDate(club.CreatedDate);
                    // The brief is encoded like the name, since it is free text that is written
                    // straight into the row.
                    brief = e.Item.FindControl("Brief") as Literal;
                    if (brief != null)
                        brief.Text = HttpUtility.HtmlEncode(club.Brief);
                }
            }
        }
	}
}
