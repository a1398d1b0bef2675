/*
 * Renders a capped, sorted list of members of the club named by the current request, and fills
 * each item's links, avatar, role and join date. Bind does all the work and is called from Render,
 * so the list is rebuilt on every render and is not restored from view state. Bind picks the
 * member source by ClubRole, sets ClubMember's static sort settings, sorts, trims to
 * DisplayItemCount and data-binds. The ItemDataBound handler counts items in loadedMemberCount to
 * insert a table row break every LineSize items. If no club is found or no members remain, nothing
 * is rendered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Utils;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 显示部落成员的数据绑定控件
    /// </summary>
    public class ClubMemberRepeater : Repeater
    {
        /// <summary>
        /// 当前部落
        /// </summary>
        private Club currentClub = null;
        /// <summary>
        /// 当前部落
        /// </summary>
        [Browsable(false)]
        public Club CurrentClub
        {
            get { return this.currentClub; }
            set { this.currentClub = value; }
        }
        /// <summary>
        /// 侧显示成员的角色
        /// </summary>
        private ClubRole clubRole = ClubRole.Undefined;
        /// <summary>
        /// 侧显示成员的角色
        /// </summary>
        [Browsable(true)]
        public ClubRole ClubRole
        {
            get { return this.clubRole; }
            set { this.clubRole = value; }
        }
        /// <summary>
        /// 一行可显示的条目数
        /// </summary>
        private int lineSize = 4;
        /// <summary>
        /// 一行可显示的条目数
        /// </summary>
        public int LineSize
        {
            // Items per table row: a row break is written after every LineSize-th item, and a
            // value of 1 or less writes no breaks.
            get { return this.lineSize; }
            set { this.lineSize = value; }
        }
        /// <summary>
        /// 最多显示的条目数
        /// </summary>
        private int displayItemCount = 10;
        /// <summary>
        /// 最多显示的条目数
        /// </summary>
        public int DisplayItemCount
        {
            // Upper bound on the items kept after sorting; it also stops a row break from being
            // written once this many items are bound.
            get { return this.displayItemCount; }
            set { this.displayItemCount = value; }
        }

        /// <summary>
        /// 列表加载的成员
        /// </summary>
        private List<ClubMember> clubMembers = null;

        /// <summary>
        /// 已经加载的成员数
        /// </summary>
        private int loadedMemberCount = 0;

        /// <summary>
        /// Sort key that Bind copies onto the static ClubMember.SortBy just before sorting.
        /// </summary>
        private SortClubMembersBy sortBy = SortClubMembersBy.JoinDate;
        /// <summary>
        /// 排序方式
        /// </summary>
        public SortClubMembersBy SortBy
        {
            get { return this.sortBy; }
            set { this.sortBy = value; }
        }

        private SortOrder sortOrder = SortOrder.Descending;
        /// <summary>
        /// 排序方式
        /// </summary>
        public SortOrder SortOrder
        {
            get { return this.sortOrder; }
            set { this.sortOrder = value; }
        }
        #region 重载
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Bind recreates every item during each Render, so the items are not kept in view
            // state.
            this.EnableViewState = false;
        }
        /// <summary>
        /// 执行显示绑定
        /// </summary>
        public void Bind()
        {
            // Attached before DataBind so that each item's ItemDataBound event reaches the handler
            // that fills its controls.
            this.ItemDataBound += new RepeaterItemEventHandler(ClubMemberRepeater_ItemDataBound);

            // The club comes from the current request's club domain name and replaces any value
            // assigned to CurrentClub beforehand; with no such club Bind returns before loading
            // members, so Render outputs nothing.
            this.CurrentClub = SpaceBuilder.Clubs.Components.Clubs.GetClub(SBContext.Current.ClubDomainName);
            if (this.CurrentClub == null) return;
            // Undefined, Member and any other value all load the approved members; Owner wraps the
            // single owner in a new list; Assistant loads the assistants.
            switch ((int)clubRole)
            {
                case (int)ClubRole.Undefined:
                    clubMembers = ClubMembers.GetApprovedClubMembers(CurrentClub.ClubID);
                    break;
                case (int)ClubRole.Owner:
                    clubMembers = new List<ClubMember>();
                    clubMembers.Add(ClubMembers.GetClubOwner(CurrentClub.ClubID));
                    break;
                case (int)ClubRole.Assistant:
                    clubMembers = ClubMembers.GetClubAssistants(CurrentClub.ClubID);
                    break;
                case (int)ClubRole.Member:
                    clubMembers = ClubMembers.GetApprovedClubMembers(CurrentClub.ClubID);
                    break;
                default:
                    clubMembers = ClubMembers.GetApprovedClubMembers(CurrentClub.ClubID);
                    break;
            }

            // ClubMember's SortBy and SortOrder are static and shared, so they are assigned right
            // before Sort to apply this control's settings.
            ClubMember.SortBy = SortBy;
            ClubMember.SortOrder = SortOrder;
            clubMembers.Sort();

            // Keeps the first DisplayItemCount entries after sorting: with 25 members and the
            // default of 10, entries 0 to 9 stay.
            if (clubMembers.Count > displayItemCount)
                clubMembers = clubMembers.GetRange(0, displayItemCount);

            if (clubMembers.Count > 0)
            {
                this.DataSource = clubMembers;
                this.DataBind();
            }
            else
            {
                // Binding a null source clears the items; Render then skips output because the
                // list is empty.
                this.DataSource = null;
                this.DataBind();
            }
        }

        /// <summary>
        /// 输出
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {

            // Binding happens here at render time; the base Repeater renders only when at least
            // one member was loaded, so the header and footer templates are also left out for an
            // empty list.
            this.Bind();
            if (clubMembers != null && clubMembers.Count > 0)
                base.Render(writer);
        }
        #endregion

        #region 数据绑定
        /// <summary>
        /// 设置成员列表绑定
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        protected void ClubMemberRepeater_ItemDataBound(object Sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item
                || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ClubMember clubMember = e.Item.DataItem as ClubMember;
                if (clubMember != null)
                {
                    // Running count of the member items bound so far, used by the row-break test
                    // below.
                    loadedMemberCount++;

                    // 显示用户资料
                    HyperLink userLink = e.Item.FindControl("UserHyperLink") as HyperLink;
                    if (userLink != null)
                    {
                        // The profile URL is built from the username and user type and opens in a
                        // new window.
                        userLink.NavigateUrl = UserUrls.Instance().UserProfile(clubMember.Username, clubMember.UserType);
                        userLink.Attributes["target"] = "_blank";
                    }

                    SpaceBuilder.Controls.UserAvatar avatar = e.Item.FindControl("Avatar") as SpaceBuilder.Controls.UserAvatar;
                    if (avatar != null)
                        avatar.User = clubMember.User;

                    HyperLink displayName = e.Item.FindControl("DisplayName") as HyperLink;
                    if (displayName != null)
                    {
                        // The display name is HTML-encoded before it is written as link text.
                        displayName.Text = HttpUtility.HtmlEncode(clubMember.User.DisplayName);
                        displayName.NavigateUrl = UserUrls.Instance().UserProfile(clubMember.Username, clubMember.UserType);
                        displayName.Attributes["target"] = "_blank";
                    }

                    Literal clubRole = e.Item.FindControl("ClubRole") as Literal;
                    if (clubRole != null)
                        clubRole.Text = clubMember.ClubRole;

                    Literal joinDate = e.Item.FindControl("JoinDate") as Literal;
                    if (joinDate != null)
                        joinDate.Text = Formatter.FormatFriendlyDate(clubMember.JoinDate);

                    // With LineSize 4 and DisplayItemCount 10, items 4 and 8 write "</tr><tr>" to
                    // start a new table row.
                    if ((this.LineSize > 1) && (this.loadedMemberCount % this.LineSize == 0) && this.loadedMemberCount < this.DisplayItemCount)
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
            else if ((e.Item.ItemType == ListItemType.Footer))
            {
                // The footer gets a localized More link to the full member list of the current
                // club.
                HyperLink hyMore = e.Item.FindControl("More") as HyperLink;
                if (hyMore != null)
                {
                    hyMore.Text = ResourceManager.GetString("More");
                    hyMore.NavigateUrl = ClubUrls.Instance().ListMembers(CurrentClub.DomainName);
                }
            }
        }
        #endregion
    }
}
