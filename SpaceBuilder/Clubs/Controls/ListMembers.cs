/*
 * Lists the approved members of the current club, 24 to a page, with a sort field and sort order
 * the visitor can change. BindData sets the page title and breadcrumb and fills the sort dropdowns
 * from the user's ClubUserCookie. It then queries members with those settings and the pager's page
 * index, and binds the repeater. The row handler fills each member's links, avatar, role and join
 * date and emits table row breaks. The sort button stores the chosen sort in the cookie and
 * rebinds, and a page change also rebinds.
 */
namespace SpaceBuilder.Clubs.Controls
{
    using System;
    using System.Data.Common;
    using System.Drawing.Design;
    using System.Resources;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Xml.XPath;
    using SpaceBuilder.Clubs;
    using SpaceBuilder.Clubs.Components;
    using SpaceBuilder.Clubs.Configuration;
    using SpaceBuilder.Clubs.Controls;
    using SpaceBuilder.Clubs.Providers;
    using SpaceBuilder.Communications.Components;
    using SpaceBuilder.Configuration;
    using SpaceBuilder.Controls;
    using SpaceBuilder.Controls.BaseClasses;
    using SpaceBuilder.Controls.Utils;
    using SpaceBuilder.Files.Components;
    using SpaceBuilder.Forums.Components;
    using SpaceBuilder.Friends.Components;
    using SpaceBuilder.Galleries.Components;
    using SpaceBuilder.Posts.Components;
    using SpaceBuilder.Utils;
    using TunyNet.Data.Utils;
    using TunyNet.Web.UI;

    /// <summary>
    /// 圈子成员列表
    /// </summary>
    public class ListMembers : ClubDomainThemedControl
    {
        /// <summary>
        /// Counts member rows bound on this instance. MembersRepeater_ItemDataBound uses it to
        /// decide where to break table rows.
        /// </summary>
        private int showedMemberCount = 0;

        /// <summary>
        /// 面包屑导航
        /// </summary>
        private System.Web.UI.WebControls.Literal breadCrumb;
        /// <summary>
        /// 排序依据
        /// </summary>
        private System.Web.UI.WebControls.DropDownList sortByDropDownList;
        /// <summary>
        /// 排序方式
        /// </summary>
        private SpaceBuilder.Controls.SortOrderDropDownList sortOrderDropDownList;
        /// <summary>
        /// 排序按钮
        /// </summary>
        private System.Web.UI.WebControls.LinkButton sortButton;
        /// <summary>
        /// 成员列表
        /// </summary>
        private System.Web.UI.WebControls.Repeater membersRepeater;
        /// <summary>
        /// 分页控件
        /// </summary>
        private SpaceBuilder.Controls.Utils.PostBackPager pager;

        private SpaceBuilder.Components.SBContext wlContext = null;

        /// <summary>
        /// 初始化相关变量
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Member/Skin-ListMembers.ascx";
            base.OnInit(e);
            wlContext = SpaceBuilder.Components.SBContext.Current;
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            // On postbacks the list is rebound only by the sort button or pager handlers.
            if (!Page.IsPostBack)
                BindData();
        }

        protected override void AttachChildControls()
        {
            breadCrumb = FindControl("BreadCrumb") as System.Web.UI.WebControls.Literal;
            sortByDropDownList = FindControl("SortByDropDownList") as System.Web.UI.WebControls.DropDownList;
            sortOrderDropDownList = FindControl("SortOrderDropDownList") as SpaceBuilder.Controls.SortOrderDropDownList;
            sortButton = FindControl("SortButton") as System.Web.UI.WebControls.LinkButton;
            // The skin must provide SortButton and Pager, since their events are hooked directly.
            sortButton.Click += new EventHandler(SortButton_Click);


            membersRepeater = FindControl("MembersRepeater") as System.Web.UI.WebControls.Repeater;
            pager = FindControl("Pager") as SpaceBuilder.Controls.Utils.PostBackPager;
            pager.PageIndexChanged += new SpaceBuilder.Controls.Utils.PagerEventHandler(pager_PageIndexChanged);
           
            if (membersRepeater != null)
                membersRepeater.ItemDataBound += new RepeaterItemEventHandler(MembersRepeater_ItemDataBound);
        }

        private void pager_PageIndexChanged(object sender, SpaceBuilder.Controls.Utils.PagerEventArgs e)
        {
            BindData();
        }


        /// <summary>
        /// 数据绑定的实现方法
        /// </summary>
        private void BindData()
        {
            string title = string.Format("{0} >> 成员列表", CurrentClub.ClubName);
            SetPageTitle(title);

            if (breadCrumb != null)
                breadCrumb.Text = title;

            ClubUserCookie cookie;

            cookie = new ClubUserCookie(SpaceBuilder.Components.SBContext.Current.User);
            // The sort items are rebuilt on every bind, and the selections then come from the
            // cookie. The query below therefore sorts by the cookie's values, not directly by what
            // was posted.
            sortByDropDownList.Items.Clear();
            sortByDropDownList.Items.Add(new ListItem("加入时间", ((int)SortClubMembersBy.JoinDate).ToString()));
            sortByDropDownList.Items.Add(new ListItem("用户名", ((int)SortClubMembersBy.Username).ToString()));
            sortByDropDownList.Items.Add(new ListItem("圈内角色", ((int)SortClubMembersBy.ClubRole).ToString()));
            sortByDropDownList.SelectedValue = ((int)cookie.ClubMemberSortBy).ToString();
            sortOrderDropDownList.SelectedValue = cookie.ClubMemberSortOrder;

            ClubMemberQuery query;

            query = new ClubMemberQuery();
            query.ClubID = CurrentClub.ClubID;
            query.Status = ClubMemberStatus.Approved;
            // Each item's value is the enum's int as text, so parsing the Username item's value
            // gives back SortClubMembersBy.Username.
            query.SortBy = (SortClubMembersBy)int.Parse(sortByDropDownList.SelectedValue);
            query.SortOrder = sortOrderDropDownList.SelectedValue;
            query.PageSize = 24;
            // The pager's current index picks which page of 24 members is fetched.
            query.PageIndex = pager.PageIndex;

            TunyNet.Data.Utils.PagingDataSet<SpaceBuilder.Clubs.Components.ClubMember> members;

            members = ClubMembers.GetClubMembers(query);

            // With no approved members, neither the pager nor the repeater is updated.
            if (members.TotalRecords > 0)
            {
                pager.TotalRecords = members.TotalRecords;
                pager.PageSize = query.PageSize;
                membersRepeater.DataSource = members.Records;
                membersRepeater.DataBind();
            }
        }

        private void MembersRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                SpaceBuilder.Clubs.Components.ClubMember member = e.Item.DataItem as SpaceBuilder.Clubs.Components.ClubMember;
                if (member != null)
                {
                    // Counted only for rows with a real ClubMember, which keeps the row-break
                    // positions in step with the members shown.
                    showedMemberCount++;

                    HyperLink userHyperLink = e.Item.FindControl("UserHyperLink") as HyperLink;
                    if (userHyperLink != null)
                    {
                        userHyperLink.NavigateUrl = SpaceBuilder.Components.UserUrls.Instance().UserProfile(member.Username, member.UserType);
                        userHyperLink.Attributes["target"] = "_blank";
                    }

                    SpaceBuilder.Controls.UserAvatar avatar = e.Item.FindControl("Avatar") as SpaceBuilder.Controls.UserAvatar;
                    if (avatar != null)
                        avatar.User = member.User;

                    HyperLink displayName = e.Item.FindControl("DisplayName") as HyperLink;
                    if (displayName != null)
                    {
                        // HyperLink.Text is rendered as markup, so the display name is
                        // HTML-encoded before use.
                        displayName.Text = System.Web.HttpUtility.HtmlEncode(member.User.DisplayName);
                        displayName.NavigateUrl = SpaceBuilder.Components.UserUrls.Instance().UserProfile(member.Username, member.UserType);
                        displayName.Attributes["target"] = "_blank";
                    }

                    Literal clubRole = e.Item.FindControl("ClubRole") as Literal;
                    if (clubRole != null)
                        clubRole.Text = member.ClubRole;

                    Literal joinDate = e.Item.FindControl("JoinDate") as Literal;
                    if (joinDate != null)
                        joinDate.Text = SpaceBuilder.Utils.Formatter.FormatFriendlyDate(member.JoinDate);

                    // Every fourth member closes the current table row and opens a new one, except
                    // when that member is the last in TotalRecords. With 10 members, breaks follow
                    // the 4th and 8th. With 8 members, a break follows only the 4th, because 8 is
                    // not less than 8.
                    if ((showedMemberCount %4 == 0) && (showedMemberCount < pager.TotalRecords))
                    {
                        Literal showTr = e.Item.FindControl("ShowTr") as Literal;
                        if (showTr != null)
                        {
                            showTr.Text = "</tr><tr>";
                            showTr.Visible = true;
                        }
                    }
                }
            }
        }

        protected void SortButton_Click(object sender, EventArgs e)
        {
            // The cookie takes the posted selections. BindData then builds a new ClubUserCookie
            // and reselects the dropdowns from it, so the sort applied is whatever that cookie
            // reports.
            ClubUserCookie cookie = new ClubUserCookie(SpaceBuilder.Components.SBContext.Current.User);
            cookie.ClubMemberSortBy = (SortClubMembersBy)int.Parse(sortByDropDownList.SelectedValue);
            cookie.ClubMemberSortOrder = sortOrderDropDownList.SelectedValue;

            BindData();
        }
    }
}
