/*
 * Paged list of the current club's approved announcement threads. OnInit sets the default skin,
 * AttachChildControls finds the pager and the repeater, and on the first load BindData queries the
 * page chosen by the pager. It hands the totals to the pager and binds the rows. The row handler
 * fills the subject link, author and date of each thread.
 */
using System;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using TunyNet.Data.Utils;

using SpaceBuilder.Clubs;
using SpaceBuilder.Clubs.Components;

using SpaceBuilder.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils ;
using SpaceBuilder.Controls .BaseClasses ;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    ///  论坛置顶帖子列表控件
    /// </summary>
	public class ListPlacards : ClubDomainThemedControl
	{
		#region OnInit

		override protected void OnInit(EventArgs e)
		{
			// The default skin is set before base.OnInit, so that a SkinName from markup is kept.
			if( this.SkinName == null )
				SkinName = "Placards/Skin-ListPlacards.ascx" ;

            this.wlContext = SBContext.Current;

			base.OnInit( e );
		}

        #endregion

        #region 创建子控件

        /// <summary>
        /// 创建子控件
        /// </summary>
        protected override void AttachChildControls()
        {
            //添加数据绑定事件
            pager = this.FindControl("Pager") as Pager;
            // The skin must contain ClubPlacardsRepeater, because the handler is attached to it at
            // once.
            this.clubPlacardsRepeater = this.FindControl("ClubPlacardsRepeater") as Repeater;
            clubPlacardsRepeater.ItemDataBound += new RepeaterItemEventHandler(PlacardsRepeater_ItemDataBound);
        }
        #endregion

        #region OnLoad

        override protected void OnLoad(EventArgs e)
		{
			base.OnLoad( e );

            //页面加载
			EnsureChildControls();

            // 设置面板标题
            SetPageTitle("圈子公告列表");

			// The page title is set on every load, but rows are bound only on the first request.
			if( !Page.IsPostBack )			
				BindData() ;

            
        }
        #endregion


        #region 数据绑定

       
       
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // 获取社区置顶公告
            ForumThreadQuery threadQuery = new ForumThreadQuery();
            // The club ID comes from CurrentClub, which also applies the club access check.
            threadQuery.ClubID = CurrentClub.ClubID;
            threadQuery.ForumType = ForumType.Announcement;
            threadQuery.ThreadApprovalStatus = ApprovalStatus.Approved;
            // The pager's current index picks which page of announcements is fetched.
            threadQuery.PageIndex = pager.PageIndex;

            PagingDataSet<ForumThread> threads = ForumPosts.GetThreads(threadQuery);

            //添加分页控件
            if (threads != null)
            {
                if (pager != null)
                {
                    pager.TotalRecords = threads.TotalRecords;
                    // The pager takes its page size from the query, so the pager and the query
                    // agree on how many rows a page holds.
                    pager.PageSize = threadQuery.PageSize;
                }
            }
            clubPlacardsRepeater.DataSource = threads.Records;
            clubPlacardsRepeater.DataBind();
        }
        #endregion

        #region PlacarditemData绑定
        /// <summary>
        /// 项目绑定扩展属性
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.RepeaterItemEventArgs"/> instance containing the event data.</param>
        private void PlacardsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a thread; header, footer and separator rows are skipped.
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                ForumThread threadItem = e.Item.DataItem as ForumThread;
                if (threadItem != null)
                {
                    HyperLink _subject = e.Item.FindControl("Subject") as HyperLink;
                    if (_subject != null)
                    {
                        _subject.NavigateUrl = ClubUrls.Instance().PlacardShow(this.CurrentClubDomainName, threadItem.ThreadID);
                        // The full subject is HTML-encoded and links to the announcement page
                        // under the club's domain name.
                        _subject.Text = HttpUtility.HtmlEncode(threadItem.Subject);
                    }

                    Literal _author = e.Item.FindControl("Author") as Literal;
                    if (_author != null)
                        _author.Text = HttpUtility.HtmlEncode(threadItem.Author);

                    Literal _pubDate = e.Item.FindControl("PubDate") as Literal;
                    if (_pubDate != null)
                        _pubDate.Text = Formatter.FormatDate(threadItem.PostDate);
                }
            }
        }
		#endregion

        #region 对象成员变量

        private SBContext wlContext;
        private Pager pager;

        private Repeater clubPlacardsRepeater;
        #endregion

	}
}
