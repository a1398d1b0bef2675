/*
 * Block that shows the newest approved announcement threads of the current club. OnInit picks the
 * default skin, AttachChildControls hooks the ClubPlacardsRepeater, and on the first load BindData
 * queries the announcement threads and binds them. ItemDataBound then fills each row's subject
 * link, author link, summary and date. When nothing is found, the whole block hides itself.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using TunyNet.Utils;

using SpaceBuilder.Forums.Components;


using TunyNet.Data.Utils;

using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 置顶公告列表区块控件
    /// </summary>
    public class ClubPlacardBlock : ClubDomainThemedControl
    {
        /// <summary>
        /// How many announcements are fetched; defaults to 1.
        /// </summary>
        public virtual int DisplayItemCount
        {
            get { return this.displayItemCount; }
            set { this.displayItemCount = value; }
        }

        #region OnInit
        /// <summary>
        /// 初始化接口
        /// </summary>
        /// <param name="e">
        /// 包含此事件消息的 <see cref="System.EventArgs"/></param>
        protected override void OnInit(EventArgs e)
        { 
            // The default skin must be set before base.OnInit runs, so that a SkinName from markup
            // is kept.
            if (this.SkinName == null)
                SkinName = "Placards/Skin-ClubPlacardBlock.ascx" ;
            
            sbContext = SBContext.Current;

            base.OnInit (e);
        }
        #endregion


        #region 创建子控件
        /// <summary>
        /// 创建子控件
        /// </summary>
        protected override void AttachChildControls()
        {
            // The repeater is optional in the skin; without it no row handler is attached.
            clubPlacardsRepeater = FindControl("ClubPlacardsRepeater") as Repeater;
            
            if (clubPlacardsRepeater != null)
                clubPlacardsRepeater.ItemDataBound += new RepeaterItemEventHandler(ClubPlacardsRepeater_ItemDataBound);
        }
        #endregion

        #region OnPageLoad

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="e">
        /// 包含此事件消息的 <see cref="System.EventArgs"/></param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            // Data is bound only on the first request; on postbacks the rows come back from view
            // state.
            if (!Page.IsPostBack)
                BindData();
        }
        #endregion

        #region BindData
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // 获取社区置顶公告
            ForumThreadQuery threadQuery = new ForumThreadQuery();
            // Reading CurrentClub also runs the club access check before anything is queried.
            threadQuery.ClubID = CurrentClub.ClubID;
            threadQuery.ForumType = ForumType.Announcement;
            threadQuery.ThreadApprovalStatus = ApprovalStatus.Approved;
            threadQuery.PageSize = DisplayItemCount;
            // With IgnorePaging set, PageSize only limits the count, e.g. DisplayItemCount 3
            // returns at most the first three announcements.
            threadQuery.IgnorePaging = true;

            PagingDataSet<ForumThread> threads = ForumPosts.GetThreads(threadQuery);

            // A null result and an empty list are handled the same way.
            if (threads != null && (threads.Records.Count > 0))
            {
                clubPlacardsRepeater.DataSource = threads.Records;
                clubPlacardsRepeater.DataBind();
            }
            else
            {
                // The repeater is cleared before the block is hidden, so no stale rows remain in
                // its state.
                clubPlacardsRepeater.DataSource = null;
                clubPlacardsRepeater.DataBind();

                this.Visible = false;
            }
        }
        #endregion

        #region 项目绑定Repeater_ItemDataBound
        /// <summary>
        /// 项目绑定Repeater_ItemDataBound
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.RepeaterItemEventArgs"/> instance containing the event data.</param>
        private void ClubPlacardsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {

            // Header, footer and separator rows have no thread, so only data rows are filled.
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                ForumThread threadItem = e.Item.DataItem as ForumThread;

                if (threadItem != null)
                {
                    HyperLink _subject = e.Item.FindControl("Subject") as HyperLink;
                    if (_subject != null)
                    {
                        // The subject is shortened to 25 characters before HTML encoding. The
                        // tooltip shows the full subject with tags stripped.
                        _subject.Text = HttpUtility.HtmlEncode(StringUtils.Trim(threadItem.Subject, 25));
                        _subject.ToolTip = HtmlUtils.StripAllTags(threadItem.Subject, false);
                        _subject.NavigateUrl = ClubUrls.Instance().PlacardShow(this.CurrentClubDomainName,threadItem.ThreadID);
                    }

                    HyperLink author = e.Item.FindControl("Author") as HyperLink;
                    if (author != null)
                    {
                        // The author links to the user's space home and opens in a new window.
                        author.Text = HttpUtility.HtmlEncode(threadItem.Author);
                        author.NavigateUrl = UserUrls.Instance().UserChannelHome(threadItem.UserID, UserDomainMenuType.Space);
                        author.Target = "_blank";
                    }

                    HyperLink abstractText = e.Item.FindControl("ContentSummary") as HyperLink;
                    if (abstractText != null)
                    {
                        // The summary is the body shortened to 250 characters. The tooltip carries
                        // the body with tags stripped, and the link goes to the same announcement
                        // page as the subject.
                        abstractText.Text = StringUtils.Trim(threadItem.Body, 250);
                        abstractText.ToolTip = HtmlUtils.StripAllTags(threadItem.Body, true);
                        abstractText.NavigateUrl = ClubUrls.Instance().PlacardShow(this.CurrentClubDomainName,threadItem.ThreadID);
                    }

                    Literal _pubDate = e.Item.FindControl("PubDate") as Literal;
                    if (_pubDate != null)
                    {
                        // Formatter.FormatDate turns the post date into display text.
                        _pubDate.Text = Formatter.FormatDate(threadItem.PostDate);
                    }
                }
            }
        } 
        #endregion

        private SBContext sbContext ;

        private Repeater clubPlacardsRepeater;

        private int displayItemCount = 1;
    }
}
