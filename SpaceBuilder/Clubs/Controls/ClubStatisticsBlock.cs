/*
 * Shows a club's profile and counters (category, access level, creation date, points, members,
 * posts, blogs, photos, events and hits). It also shows whichever join, invite, recommend and quit
 * actions fit the current user. AttachChildControls pulls the named controls from the skin and
 * wires a Click handler only to the quit button; OnLoad binds on the first request, and Bind fills
 * everything from CurrentClub. Quitting deletes the membership and redirects to the same URL, so
 * the page reloads as a fresh request and Bind shows the non-member state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using TunyNet.Web.UI;
using TunyNet.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Utils;

using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Communications.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 显示部落基本统计信息的面板
    /// </summary>
    public class ClubStatisticsBlock : ClubDomainThemedControl
    {
        protected override void OnInit(EventArgs e)
        {
            // The default skin is used only when no SkinName was set, and it is assigned before
            // base initialization runs.
            if (this.SkinName == null)
                this.SkinName = "Skin-ClubStatisticsBlock.ascx";

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            this.clubName = this.FindControl("ClubName") as Literal;
            this.categoryName = this.FindControl("CategoryName") as HyperLink;
            this.secrecy = this.FindControl("Secrecy") as Literal;
            this.createDate = this.FindControl("CreateDate") as Literal;
            this.points = this.FindControl("Points") as Literal;
            this.memberCount = this.FindControl("MemberCount") as Literal;
            this.postCount = this.FindControl("PostCount") as Literal;
            this.blogCount = this.FindControl("BlogCount") as Literal;
            this.photoCount = this.FindControl("PhotoCount") as Literal;
            this.eventCount = this.FindControl("EventCount") as Literal;
            this.hitTimes = this.FindControl("HitTimes") as Literal;
            this.weekHitTimes = this.FindControl("WeekHitTimes") as Literal;
            this.expanderPanel = this.FindControl("expanderPanel") as ExpanderPanel;
            this.clubLogo = this.FindControl("ClubLogo") as ClubLogo;
            this.commendItemButton = this.FindControl("CommendItemButton") as SpaceBuilder.Controls.Utils.ModalLink;
            this.applyClubMemberButton = this.FindControl("ApplyClubMemberButton") as HyperLink;

            //退出圈子按扭
            this.deleteClubMemberButton = this.FindControl("DeleteClubMemberButton") as LinkButton;
            // Only the quit button needs a server-side handler; Bind simply fills the other
            // controls.
            if (deleteClubMemberButton != null)
            {
                deleteClubMemberButton.Click += new EventHandler(QuitClub);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.EnsureChildControls();

            // Bind runs only on the first request; after the quit postback, the handler's redirect
            // produces a fresh request that binds again.
            if (!Page.IsPostBack)
                this.Bind();
        }

        /// <summary>
        /// 绑定统计信息
        /// </summary>
        public void Bind()
        {
            // Repeated here so Bind can also be called from outside before OnLoad has found the
            // controls.
            this.EnsureChildControls();

            // Without a current club nothing is filled, and the skin's own content is shown.
            if (this.CurrentClub == null)
                return;

            // 显示基本统计信息
            if (this.clubName != null)
            {
                this.clubName.Text = HttpUtility.HtmlEncode(this.CurrentClub.ClubName);
            }
            if (this.expanderPanel != null)
            {
                this.expanderPanel.Text = this.CurrentClub.ClubName;
            }

            // 显示部落图标
            if (this.clubLogo != null)
            {
                // The logo shows the club's small image.
                this.clubLogo.Club = this.CurrentClub;
                this.clubLogo.ShowSmallLogo = true;
            }
            // 显示推荐操作
            if (this.commendItemButton != null)
            {
                // The recommend link is shown only for clubs open to the internet and only to club
                // administrators; otherwise it keeps the visibility set in the skin.
                if (this.CurrentClub.Secrecy == ClubSecrecyType.InternetOpen
                    && SBContext.Current.User.IsClubAdministrator)
                {
                    this.commendItemButton.Visible = true;
                    this.commendItemButton.Url = GlobalUrls.Instance().CreateCommendedItem(CommendType.Club, this.CurrentClub.ClubID);
                }
            }

            // 所属类别
            this.categoryName.Text = ValueHelper.SafeWordValue(Wordbook.Instance().ClubCategories, this.CurrentClub.CategoryID, string.Empty);
            // This link goes to the channel page for the club's category ID. This control and the
            // literals below are used without null checks, so the skin must contain each of them.
            this.categoryName.NavigateUrl = ChannelUrls.Instance().ClubShowCategory(this.CurrentClub.CategoryID);
            // 访问权限
            this.secrecy.Text = this.CurrentClub.SecrecyText;
            // 创建日期
            this.createDate.Text = Formatter.FormatDate(this.CurrentClub.CreatedDate);
            // 积分
            this.points.Text = this.CurrentClub.Points.ToString();
            // 成员数
            this.memberCount.Text = this.CurrentClub.MemberCount.ToString();
            // 帖子数
            this.postCount.Text = this.CurrentClub.PostCount.ToString();
            // 日志数
            this.blogCount.Text = this.CurrentClub.BlogCount.ToString();
            // 照片数
            this.photoCount.Text = this.CurrentClub.PhotoCount.ToString();
            // 活动数
            this.eventCount.Text = this.CurrentClub.EventCount.ToString();
            // 总访问量
            this.hitTimes.Text = this.CurrentClub.HitTimes.ToString();
            // 一周访问量
            this.weekHitTimes.Text = this.CurrentClub.WeekHitTimes.ToString();

            //判断是否是部落成员
            if (ClubMembers.IsClubMember(SBContext.Current.User, this.CurrentClub.ClubID))
            {
                //是部落成员
                if (SBContext.Current.User.UserType == UserType.Person && applyClubMemberButton != null)
                {
                    //修改申请加入部落按钮为邀请朋友加入按钮
                    applyClubMemberButton.NavigateUrl = CommunicationUrls.Instance().CreateJoinClubRequest(SBContext.Current.User.UserName, this.CurrentClub.ClubID);
                    // A person who is already a member has the apply button turned into a link for
                    // inviting friends to this club; other user types keep the skin's button.
                    applyClubMemberButton.Text = "邀请朋友加入圈子";
                    applyClubMemberButton.ToolTip = "邀请朋友加入圈子";
                    applyClubMemberButton.Attributes["target"] = "_blank";
                }

                //如果为圈主，不允许退出圈子。
                if (ClubMembers.IsClubOwner(SBContext.Current.User, this.CurrentClub.ClubID))
                    return;

                //显示退出圈子按扭
                if (deleteClubMemberButton != null)
                {
                    // Reached only by members who are not the owner, because the owner check above
                    // returns first; the client-side confirm returns false on cancel, which stops
                    // the postback.
                    deleteClubMemberButton.Visible = true;
                    deleteClubMemberButton.Attributes["onclick"] = "if (!confirm(\"您确定要退出该圈子吗?\")) return false;";
                }
            }
            else
            {
                //不是部落成员
                //显示申请加入部落按钮
                if (!SBContext.Current.User.IsAnonymous)
                {
                    if (applyClubMemberButton != null)
                    {
                        // Signed-in non-members get an apply link for this club that opens in a
                        // new window, with the club name in the tooltip.
                        applyClubMemberButton.NavigateUrl = UserUrls.Instance().ApplyClubMember(this.CurrentClub.ClubID);
                        applyClubMemberButton.Attributes["target"] = "_blank";
                        applyClubMemberButton.ToolTip = string.Format("申请加入圈子 “{0}”", CurrentClub.ClubName);
                    }
                }
                else
                {
                    //如果是匿名用户则隐藏按扭
                    if (applyClubMemberButton != null)
                    {
                        // Anonymous visitors cannot apply, so the button is hidden.
                        applyClubMemberButton.Visible = false;
                    }
                }
            }
        }
        /// <summary>
        /// 退出圈子
        /// </summary>
        /// <param name="sender">事件源对象</param>
        /// <param name="e">事件参数</param>
        protected void QuitClub(Object sender, EventArgs e)
        {
            // 删除成员
            ClubMembers.DeleteClubMember(this.CurrentClub.ClubID, SBContext.Current.User.UserID);

            // Redirecting to the same raw URL makes the reload a first request, so Bind runs again
            // and shows the state for a user who is no longer a member.
            this.Page.Response.Redirect(this.Page.Request.RawUrl);
        }

        /// <summary>
        /// 标题
        /// </summary>
        private Literal clubName;
        /// <summary>
        /// 所属类别
        /// </summary>
        private HyperLink categoryName;
        /// <summary>
        /// 访问权限
        /// </summary>
        private Literal secrecy;
        /// <summary>
        /// 创建日期
        /// </summary>
        private Literal createDate;
        /// <summary>
        /// 积分
        /// </summary>
        private Literal points;
        /// <summary>
        /// 成员数
        /// </summary>
        private Literal memberCount;
        /// <summary>
        /// 帖子数
        /// </summary>
        private Literal postCount;
        /// <summary>
        /// 日志数
        /// </summary>
        private Literal blogCount;
        /// <summary>
        /// 相片数
        /// </summary>
        private Literal photoCount;
        /// <summary>
        /// 活动数
        /// </summary>
        private Literal eventCount;
        /// <summary>
        /// 总访问量
        /// </summary>
        private Literal hitTimes;
        /// <summary>
        /// 一周访问量
        /// </summary>
        private Literal weekHitTimes;
        /// <summary>
        /// 显示部落说明时使用的面板
        /// </summary>
        private ExpanderPanel expanderPanel;
        /// <summary>
        /// 显示部落图标
        /// </summary>
        private ClubLogo clubLogo;

        #region 推荐部落
        /// <summary>
        /// 推荐部落按扭
        /// </summary>
        private SpaceBuilder.Controls.Utils.ModalLink commendItemButton;
        #endregion

        #region 加入部落
        /// <summary>
        /// 加入部落按扭
        /// </summary>
        private HyperLink applyClubMemberButton;
        /// <summary>
        /// 退出部落按扭
        /// </summary>
        private LinkButton deleteClubMemberButton;
        #endregion
    }
}
