/*
 * Shows the results of a full-text forum post search inside a skinned templated control. OnInit
 * picks the skin file, and AttachChildControls looks up the skin's controls by ID and hooks the
 * repeater's item handler. On a first request OnLoad calls DataBind, which runs BindData. BindData
 * builds the query from the URL query string, asks PostSearchProvider for one page of ten hits and
 * binds them to the repeater, then fills the hint and pager, shows the no-results block, or shows
 * a prompt message. PostsRepeater_ItemDataBound then fills each row's links and text from its
 * PostSearchItem.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Providers;

using TunyNet.Data;
using TunyNet.Utils;
using TunyNet.Data.Utils;


namespace SpaceBuilder.Search.Controls
{
    /// <summary>
    /// 搜索帖子结果控件
    /// </summary>
    public class ForumSearchResults : SpaceBuilder.Controls.BaseClasses.TemplatedWebControl
    {
    	#region 页面控件

		private SBContext sbContext = null;
		/// <summary>
		/// Filled by AttachChildControls from the skin. BindData uses statusMessage, noResultsDiv,
		/// listPostsDiv, searchHint and pager without null checks, so the skin must supply each of
		/// them.
		/// </summary>
		private SpaceBuilder.Controls.Utils.StatusMessage statusMessage = null;
		private HtmlControl noResultsDiv = null;
		private HtmlControl listPostsDiv = null;
		private Literal searchHint = null;
		private Repeater postsRepeater = null;
		private SpaceBuilder.Controls.Utils.Pager pager = null;
		#endregion
		#region 可重写的方法

		/// <summary>
		/// Uses the default search-results skin unless a SkinName was given, and caches the current
		/// SBContext.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// 设定默认皮肤文件
			if (SkinName == null)
				ExternalSkinFileName = "Searchs/Skin-ForumSearchResults.ascx";
			else
				ExternalSkinFileName = SkinName;

			// 缓存上下文对象
			sbContext = SBContext.Current;

            base.OnInit(e);
		}
		#endregion

		#region 重写的方法

		/// <summary>
		/// 响应 Load 服务器事件
		/// </summary>
		/// <param name="e">包含事件数据的 EventArgs 对象</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
            
			// 加载时绑定到数据绑定控件
			if (!Page.IsPostBack) DataBind();
        }

		/// <summary>
		/// 将源数据绑定到被调用的服务器控件及其所有子控件
		/// </summary>
		public override void DataBind()
		{
			// The base binding runs first, then BindData fills the repeater and the status
			// controls.
			base.DataBind ();

			// 绑定帖子数据
			BindData();
		}


		protected override void AttachChildControls()
		{
			statusMessage = FindControl("StatusMessage") as SpaceBuilder.Controls.Utils.StatusMessage;
			noResultsDiv = FindControl("NoResultsDiv") as HtmlControl;
			listPostsDiv = FindControl("ListPostsDiv") as HtmlControl;
			searchHint = FindControl("SearchHint") as Literal;
			postsRepeater = FindControl("PostsRepeater") as Repeater;
			pager = FindControl("Pager") as SpaceBuilder.Controls.Utils.Pager;
			
			// The row handler is hooked only when the skin has a PostsRepeater, so each row's
			// fields are filled as the repeater binds.
			if ( postsRepeater != null )
				postsRepeater.ItemDataBound += new RepeaterItemEventHandler(PostsRepeater_ItemDataBound);
		}

        #endregion
        
        #region 搜索结果数据绑定

        private void BindData()
        {
			PostFullTextQuery query = new PostFullTextQuery();
			// Every search condition comes from the current URL query string, so the results page
			// can be linked or bookmarked.
			query.ConvertFromQueryString();
			
			// An invalid query skips the search and shows the prompt asking the user to enter
			// search conditions.
			if (query.IsValid())
            {
                // The page size is fixed at ten, and the page to fetch comes from the pager's
                // current PageIndex.
                query.PageSize = 10;
                query.PageIndex = pager.PageIndex;
				
				SearchResultDataSet<PostSearchItem> searchResult = PostSearchProvider.Instance().Search(query);
                // The repeater is bound even when Records is empty; visibility of the list is
                // decided below from TotalRecords.
                postsRepeater.DataSource = searchResult.Records;
                postsRepeater.DataBind();

                // For example, 37 total hits produce the hint about 37 posts with the search
                // duration, and the pager receives TotalRecords 37 and PageSize 10.
                if (searchResult.TotalRecords > 0)
                {
                    // 搜索提醒
					searchHint.Text = "约有 <span class='stress'>" + searchResult.TotalRecords + 
						" </span>个帖子满足搜索条件，搜索用时 " + searchResult.SearchDuration + " 秒";

                    // 绑定分页
                    pager.TotalRecords = searchResult.TotalRecords;
                    pager.PageSize = query.PageSize;
                }
                else
                {
                    // With zero hits the no-results block is shown in place of the list.
                    noResultsDiv.Visible = true;
                    listPostsDiv.Visible = false;
                }
            }
            else
            {
                // The list is hidden and the status message is switched to a hint.
                listPostsDiv.Visible = false;

				statusMessage.Visible = true;
                statusMessage.MessageType = SpaceBuilder.Controls.Utils.StatusMessageType.Hint;
				statusMessage.Text = "请填写您的搜索条件，再进行搜索";
            }
		}

		private void PostsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			// Only data rows carry a PostSearchItem; header, footer and separator rows are
			// skipped.
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				PostSearchItem post = e.Item.DataItem as PostSearchItem;
				if (post != null)
				{
					HyperLink subject = e.Item.FindControl("Subject") as HyperLink;
					if (subject != null)
					{
						subject.Text = post.Subject;

                        // The subject links to the post only when a PostUrl exists, expanded to a
                        // full main-site path and opened in a new window.
                        if (!ValueHelper.IsNullOrEmpty(post.PostUrl))
                        {
                            subject.NavigateUrl = Globals.FullPathForMainSite(post.PostUrl);
                            subject.Attributes["target"] = "_blank";
                        }
					}

					Literal body = e.Item.FindControl("Body") as Literal;
					if (body != null)
						body.Text = post.Body;
                    
					HtmlContainerControl authorBlock = e.Item.FindControl("AuthorBlock") as HtmlContainerControl;
                    // The author block is made visible only for posts whose ClubID is above zero,
                    // and the author name is HTML-encoded before display.
                    if (post.ClubID > 0)
                    {
                        authorBlock.Visible = true;
                        HyperLink author = e.Item.FindControl("Author") as HyperLink;
                        if (author != null)
                        {
                            author.Text = System.Web.HttpUtility.HtmlEncode(post.Author);
                            if (!ValueHelper.IsNullOrEmpty(post.UserProfileUrl))
                            {
                                author.NavigateUrl = Globals.FullPathForMainSite(post.UserProfileUrl);
                                author.Attributes["target"] = "_blank";
                            }
                        }
                    }

					Literal lastUpdatedDate = e.Item.FindControl("LastUpdatedDate") as Literal;
					if ( lastUpdatedDate != null )
						lastUpdatedDate.Text = Utils.Formatter.FormatDate(post.LastUpdatedDate);

                    HtmlContainerControl clubNameBlock = e.Item.FindControl("ClubNameBlock") as HtmlContainerControl;
                    // The club block, like the author block, appears only when ClubID is above
                    // zero; the name is set only when ClubName is non-empty, and it links to the
                    // club's domain home.
                    if (post.ClubID > 0)
                    {
                        clubNameBlock.Visible = true;
                        HyperLink clubName = e.Item.FindControl("ClubName") as HyperLink;
                        if (clubName != null && !ValueHelper.IsNullOrEmpty(post.ClubName))
                        {
                            clubName.Text = System.Web.HttpUtility.HtmlEncode(post.ClubName);
                            if (post.ClubID > 0)
                            {
                                clubName.NavigateUrl = ClubUrls.Instance().ClubDomainHome(post.ClubID);
                                clubName.Attributes["target"] = "_blank";
                            }
                        }
                    }
				}
			}
		}

        #endregion
    }
}
