/*
 * Lists clubs in a repeater, fetched through Clubs.GetClubs with a ClubQuery built from the
 * control's filter and sort properties. Binding happens inside Render, so property values set any
 * time before rendering take effect, and nothing is written when the query returns no records.
 * Each bound item fills whichever named child controls its template contains. The name and
 * category of secret clubs are hidden from outsiders, and the footer's More link points at the
 * category or area being listed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Clubs.Controls
{
	///<summary>
	/// Represents a Club Repeater control.
	///</summary>
	public class ClubRepeater : Repeater
	{
		/// <summary>
		/// Result of the last Bind; Render reads its record count right after binding.
		/// </summary>
		private PagingDataSet<Club> pds;
		/// <summary>
		/// A value of -1 on the ID fields below means no filter: Bind copies them to the query only
		/// when they are greater than zero.
		/// </summary>
		private int categoryID = -1;
		private int areaID = -1;
		private int _sponsorUserID = -1;
		private int _actorUserID = -1;
		/// <summary>
		/// Unlike the ID filters, the status is always copied to the query, including this -1
		/// default.
		/// </summary>
		private ClubStatus clubStatus = (ClubStatus)(-1);
		private int displayLength = 10;
        private int displayItemCount = 10;
        private SortClubsBy sortBy = SortClubsBy.Hot;
		private SortOrder sortOrder = SortOrder.Descending;

		/// <summary>
		/// 绑定圈子数据
		/// </summary>
		public void Bind()
		{
			// The ItemDataBound handler is attached here rather than in a lifecycle method, so it
			// is in place before the DataBind below raises item events.
			this.ItemDataBound += new RepeaterItemEventHandler(ClubsRepeater_ItemDataBound);
			ClubQuery query = new ClubQuery();

			if (this.CategoryID > 0) query.CategoryID = this.CategoryID;
			if (this.AreaID > 0) query.AreaID = this.AreaID;
			if (this.SponsorUserID > 0) query.SponsorUserID = this.SponsorUserID;
			if (this.ActorUserID > 0) query.ActorUserID = this.ActorUserID;
			query.Status = this.ClubStatus;
            query.PageSize = this.DisplayItemCount;
            query.IgnorePaging = true;
            query.SortBy = this.SortBy;
			query.SortOrder = this.SortOrder;
			pds = Clubs.Components.Clubs.GetClubs(query);
			if (pds.Records.Count > 0)
			{
				this.DataSource = pds.Records;
				this.DataBind();
			}
			else
			{
				// With no records the source is cleared and bound anyway, leaving the repeater
				// with no items.
				this.DataSource = null;
				this.DataBind();
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// Binding runs at render time on every request, postback or not, so the list always
			// reflects the current property values.
			this.Bind();
			if (this.pds.Records.Count > 0)
				base.Render(writer);
		}
		

		protected void ClubsRepeater_ItemDataBound(Object Sender, RepeaterItemEventArgs e)
		{
			// Header, separator and other item types skip this block; only the footer is handled
			// below.
			if (e.Item.ItemType == ListItemType.Item | e.Item.ItemType == ListItemType.AlternatingItem)
			{
				Club club = (Club)e.Item.DataItem;
                if (club != null)
                {
                    ClubLogo clubLogoControl = e.Item.FindControl("ClubLogo") as ClubLogo;
                    if (clubLogoControl != null)
                        clubLogoControl.Club = club;

                    HyperLink categoryName;
                    categoryName = e.Item.FindControl("CategoryName") as HyperLink;
                    if (categoryName != null)
                    {
                        // The category name is looked up in the ClubCategories wordbook with an
                        // empty fallback, then HTML-encoded because it becomes link text.
                        categoryName.Text = HttpUtility.HtmlEncode(ValueHelper.SafeWordValue(Wordbook.Instance().ClubCategories, club.CategoryID, ""));
                        categoryName.ToolTip = string.Format("搜索该类别的其他圈子");
                        categoryName.NavigateUrl = ChannelUrls.Instance().ClubShowCategory(club.CategoryID);
                    }
                    HyperLink clubName;
                    clubName = e.Item.FindControl("ClubName") as HyperLink;
                    if (clubName != null)
                    {
                        // A secret club is masked unless the current user is a member of it or a
                        // club administrator. The category link set above is overwritten here, so
                        // that block must stay before this one.
                        if (club.Secrecy == ClubSecrecyType.Secret && !Clubs.Components.ClubMembers.IsClubMember(SBContext.Current.User, club.ClubID) && !SBContext.Current.User.IsClubAdministrator)
                        {
                            clubName.Text = "私有圈子";
                            clubName.ToolTip = "私有圈子不对外显示";
                            if (categoryName != null)
                            {
                                categoryName.Text = "类别隐藏";
                                categoryName.NavigateUrl = string.Empty;
                            }
                        }
                        else
                        {
                            // The visible name goes through StringUtils.Trim with DisplayLength
                            // (10 by default) and is encoded, while the tooltip keeps the full
                            // name.
                            clubName.Text = HttpUtility.HtmlEncode(StringUtils.Trim(club.ClubName, this.DisplayLength));

                            clubName.ToolTip = club.ClubName;
                            clubName.NavigateUrl = ClubUrls.Instance().ClubDomainHome(club.DomainName);
                            clubName.Attributes["target"] = "_blank";
                        }
                    }
                    HyperLink authorName;
                    authorName = e.Item.FindControl("AuthorName") as HyperLink;
                    if (authorName != null)
                    {
                        // The author shown is the club owner returned by ClubMembers.GetClubOwner;
                        // the profile URL uses the owner's username and the viewing user's user
                        // type.
                        authorName.Text = HttpUtility.HtmlEncode(Clubs.Components.ClubMembers.GetClubOwner(club.ClubID).Nickname);
                        authorName.NavigateUrl = UserUrls.Instance().UserProfile(Clubs.Components.ClubMembers.GetClubOwner(club.ClubID).Username, SBContext.Current.User.UserType);
                    }

                    HyperLink area;
                    area = e.Item.FindControl("Area") as HyperLink;
                    // Clubs with no area (AreaID of zero or less) leave the Area link untouched.
                    if (area != null && club.AreaID > 0)
                    {
                        area.Text = Formatter.FormatArea(club.AreaID, 0, 1);
                        area.ToolTip = string.Format("搜索该地区的其他圈子");
                        area.NavigateUrl = ChannelUrls.Instance().ClubShowArea(club.AreaID);
                    }

                    Literal createDate;
                    createDate = e.Item.FindControl("CreateDate") as Literal;
                    if (createDate != null) createDate.Text = Formatter.FormatFriendlyDate(club.CreatedDate);

                    Literal hitTimes;
                    hitTimes = e.Item.FindControl("HitTimes") as Literal;
                    if (hitTimes != null) hitTimes.Text = club.HitTimes.ToString();

                    Literal memberCount;
                    memberCount = e.Item.FindControl("MemberCount") as Literal;
                    if (memberCount != null) memberCount.Text = club.MemberCount.ToString();

                    Literal points;
                    points = e.Item.FindControl("Points") as Literal;
                    if (points != null) points.Text = club.Points.ToString();

                    Literal brief;
                    brief = e.Item.FindControl("Brief") as Literal;
                    // The brief is HTML-encoded before going into a Literal, which writes its text
                    // into the page as is.
                    if (brief != null) brief.Text = HttpUtility.HtmlEncode(club.Brief.ToString());

                }
			}
			else if (e.Item.ItemType == ListItemType.Footer)
			{
				HyperLink more = e.Item.FindControl("More") as HyperLink;
				if (more != null)
				{
					more.Text = ResourceManager.GetString("More");
					// The More link follows the filter that built the list: category wins when
					// both are set, then area. With neither set, the link gets text but no URL.
					if (categoryID > 0)
						more.NavigateUrl = ChannelUrls.Instance().ClubShowCategory(categoryID);
					else if (areaID > 0)
						more.NavigateUrl = ChannelUrls.Instance().ClubShowArea(areaID);
				}
			}
		}
		#region

		/// <summary>
		/// 圈子类别
		/// </summary>
		public int CategoryID
		{
			set { categoryID = value; }
			get { return categoryID; }
		}


		/// <summary>
		/// 地区
		/// </summary>
		public int AreaID
		{
			get { return areaID; }
			set { areaID = value; }
		}

		///<summary>
		/// 发起人
		///</summary>
		public int SponsorUserID
		{
			get { return _sponsorUserID; }
			set { _sponsorUserID = value; }
		}

		/// <summary>
		/// 操作人
		/// </summary>
		public int ActorUserID
		{
			get { return _actorUserID; }
			set { _actorUserID = value; }
		}

		/// <summary>
		/// 圈子的状态
		/// </summary>
		public ClubStatus ClubStatus
		{
			get { return clubStatus; }
			set { clubStatus = value; }
		}

		/// <summary>
		/// 显示的链接标题的长度
		/// </summary>
		public int DisplayLength
		{
			get { return displayLength; }
			set { displayLength = value; }
		}

		/// <summary>
		/// Display Item Count
		/// </summary>
		public int DisplayItemCount
		{
			get { return displayItemCount; }
			set { displayItemCount = value; }
		}

		/// <summary>
		/// 按圈子的什么排序
		/// </summary>
		public SortClubsBy SortBy
		{
			get { return sortBy; }
			set { sortBy = value; }
		}

		/// <summary>
		/// 排序方式，一般和上面的参数共用
		/// </summary>
		public SortOrder SortOrder
		{
			get { return sortOrder; }
			set { sortOrder = value; }
		}

		#endregion
	}
}
