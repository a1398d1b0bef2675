/*
 * Lists blog comments for blog administrators in a paged repeater. The list can be filtered by
 * body keywords, author user ID and approval status, and checked rows can be approved, unapproved
 * or deleted. Bind builds a BlogCommentQuery from the filter controls and the pager's current
 * page, fetches one page through BlogPosts.GetComments, and passes the records and the total count
 * back to the repeater and pager. Each row's checkbox carries the comment's PostID in a "value"
 * attribute. GetSelectedIDs reads those IDs back on postback, and every action handler ends by
 * calling Bind so the grid shows the changed state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Blogs;
using SpaceBuilder.Components;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Controls;

using TunyNet.Data.Utils;
using TunyNet.Utils;
using TunyNet.Web.UI;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageBlogPosts : ManageBaseControl 
    {
        TextBox bodyKeywords;
        TextBox userID;
        LinkButton searchButton;
        ApproveStatusDropDownList approveStatus;
        LinkButton approveButton;
        LinkButton moderateButton;
        LinkButton deleteButton;

        SpaceBuilder.Controls.Utils.PostBackPager pager;

        Repeater blogPostrepeater;

        /// <summary>
        /// Page size used for both the query and the pager. It defaults to 20 and can be changed
        /// through DisplayItemCount before Bind runs.
        /// </summary>
        private int displayItemCount = 20;

        protected override void OnInit(EventArgs e)
        {
            //默认皮肤
            if(this.SkinName == null)
                this.SkinName = "Blogs/Skin-ManageBlogPosts.ascx";

            base.OnInit(e);
        }

        protected override void Authorize()
        {
            base.Authorize();
            // base.Authorize runs first; then anyone who is not a blog administrator goes through
            // the no-authorization path.
            if (!SBContext.Current.User.IsBlogAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoAuthorization);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Creates the skin's child controls so Bind can read the filter boxes and pager on the
            // first load.
            this.EnsureChildControls();

            // Binding only on the first request matters. On a postback the repeater's rows come
            // back from view state, so the action handlers can still read the checked boxes before
            // they rebind.
            if (!Page.IsPostBack)
            {
                Bind();
            }

            SetPageTitle("站点博客文章评论管理");
        }

        protected override void AttachChildControls()
        {
            bodyKeywords = this.FindControl("BodyKeywords") as TextBox;

            userID = this.FindControl("UserID") as TextBox;

            searchButton = this.FindControl("SearchButton") as LinkButton;
            // The null checks let a skin leave out these controls, but Bind reads the pager, the
            // approval list and both text boxes without checks, so those must exist.
            if (searchButton != null)
                searchButton.Click += new EventHandler(searchButton_Click);

            approveStatus = this.FindControl("ApproveStatus") as ApproveStatusDropDownList;

            approveButton = this.FindControl("ApproveButton") as LinkButton;
            if (approveButton != null)
                approveButton.Click += new EventHandler(Approve_Click);

            moderateButton = this.FindControl("ModerateButton") as LinkButton;
            if (moderateButton != null)
                moderateButton.Click += new EventHandler(Moderate_Click);

            deleteButton = this.FindControl("DeleteButton") as LinkButton;
            if (deleteButton != null)
            {
                deleteButton.Click += new EventHandler(Delete_Click);
                // The browser confirm runs before the postback; returning false cancels the click,
                // so Delete_Click never fires.
                deleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的评论？') ) {return false; } ");
            }

            pager = this.FindControl("Pager") as SpaceBuilder.Controls.Utils.PostBackPager;
            if (pager != null)
                pager.PageIndexChanged += new SpaceBuilder.Controls.Utils.PagerEventHandler(pager_PageIndexChanged);

            blogPostrepeater = this.FindControl("BlogPostRepeater") as Repeater;
            if (blogPostrepeater != null)
                blogPostrepeater.ItemDataBound += new RepeaterItemEventHandler(blogPostrepeater_ItemDataBound);
        }

        public void Bind()
        {
            BlogCommentQuery query = new BlogCommentQuery();

            query.PageSize = DisplayItemCount;
            // The page index is taken from the pager as it stands, so Bind fetches whichever page
            // the pager holds when it runs, including after a new search.
            query.PageIndex = pager.PageIndex;
            query.IgnorePaging = false;
            query.CommentApprovalStatus = approveStatus.SelectedValue;
            query.SortBy = BlogCommentSortBy.PostID;
            query.SortOrder = SpaceBuilder.Components.SortOrder.Descending;

            if (!ValueHelper.IsNullOrEmpty(bodyKeywords.Text))
                query.BodyKeywords = bodyKeywords.Text.Trim();
            // The user ID text is trimmed and parsed with int.Parse, so a non-numeric entry throws
            // instead of being ignored.
            if (!ValueHelper.IsNullOrEmpty(userID.Text))
            {
                query.UserID = int.Parse(userID.Text.Trim());
            }

            // The records are comments carried as BlogPost objects. PostID identifies the comment
            // itself, and ParentID is used below to link to the post it belongs to.
            PagingDataSet<BlogPost> comments = BlogPosts.GetComments(query);

            if (blogPostrepeater != null)
            {
                blogPostrepeater.DataSource = comments.Records;
                blogPostrepeater.DataBind();
            }

            if (pager != null)
            {
                pager.PageSize = DisplayItemCount;
                // The pager gets the full match count, not just this page's rows, so it can offer
                // the remaining pages.
                pager.TotalRecords = comments.TotalRecords;
            }
        }

        private void blogPostrepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows are filled; header, footer and separator items have no data item.
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {
                BlogPost comment = e.Item.DataItem as BlogPost;

                CheckBox Selector = e.Item.FindControl("Selector") as CheckBox;
                if (Selector != null)
                {
                    // The comment's PostID is stored as the checkbox's value attribute so
                    // GetSelectedIDs can recover it on postback.
                    Selector.Attributes["value"] = comment.PostID.ToString();
                }

                HyperLink threadLink = e.Item.FindControl("Subject") as HyperLink;
                if (threadLink != null)
                {
                    // The subject is trimmed to length 15, and the link goes to the parent post
                    // through ParentID rather than to the comment.
                    threadLink.Text = StringUtils.Trim(comment.Subject, 15);
                    threadLink.NavigateUrl = SpaceBuilder.Blogs.Components.BlogUrls.Instance().ShortLink(comment.ParentID);
                }

                Literal ipField = e.Item.FindControl("IPAdress") as Literal;
                if (ipField != null)
                {
                    ipField.Text = (comment.UserHostAddress);
                }

                Label subjectAndBody = e.Item.FindControl("Body") as Label;
                if (subjectAndBody != null)
                {
                    // The visible body is trimmed with a length of 240 and then HTML-encoded. The
                    // tooltip uses the longer limit of 1000 and is not encoded here.
                    subjectAndBody.Text = HttpUtility.HtmlEncode(HtmlUtils.TrimHtml(comment.Body, 240));
                    subjectAndBody.ToolTip = HtmlUtils.TrimHtml(comment.Body, 1000);
                }

                Image moderatedImage = e.Item.FindControl("IsModerated") as Image;
                if (moderatedImage != null)
                {
                    if (comment.IsApproved)
                    {
                        moderatedImage.ImageUrl = "~/Utility/Icons/icon_true.gif";
                        moderatedImage.ToolTip = "该评论已经通过审核";
                    }
                    else
                    {
                        moderatedImage.ImageUrl = "~/Utility/Icons/icon_false.gif";
                        moderatedImage.ToolTip = "该评论未通过审核";
                    }
                }

                HyperLink usernameLink = e.Item.FindControl("PostedBy") as HyperLink;
                if (usernameLink != null)
                {
                    usernameLink.Text = HttpUtility.HtmlEncode(comment.Author);
                    // Only authors with a positive UserID get a link to their blog channel home;
                    // others show the encoded name with no target.
                    if (comment.UserID > 0) usernameLink.NavigateUrl = UserUrls.Instance().UserChannelHome(comment.UserID, UserDomainMenuType.Blog);
                }


                Literal datePosted = e.Item.FindControl("DatePosted") as Literal;
                if (datePosted != null)
                {
                    datePosted.Text = SpaceBuilder.Utils.Formatter.FormatDate(comment.PostDate);
                }
                
                if (comment.HasTitleUrl)
                {
                    HyperLink TitleUrl = e.Item.FindControl("CommentUrl") as HyperLink;
                    if (TitleUrl != null)
                    {
                        if (comment.HasTitleUrl)
                        {
                            TitleUrl.Text = "Url";
                            if (comment.TitleUrl.StartsWith("http://") || comment.TitleUrl.StartsWith("https://"))
                            {
                                TitleUrl.NavigateUrl = comment.TitleUrl;
                                TitleUrl.ToolTip = comment.TitleUrl;
                            }
                            else
                            {
                                TitleUrl.NavigateUrl = "";
                            }
                        }
                        else
                            TitleUrl.Visible = false;
                    }
                }
            }
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            Bind();
        }

        private void pager_PageIndexChanged(object sender, SpaceBuilder.Controls.Utils.PagerEventArgs e)
        {
            Bind();
        }

        private void Approve_Click(object sender, EventArgs e)
        {
            int[] selectedIds = GetSelectedIDs();
            // Passing true approves the checked comments; Moderate_Click passes false for the same
            // kind of ID list.
            SpaceBuilder.Blogs.Components.BlogPosts.ApprovePost(selectedIds, true);

            Bind();
        }

        private void Moderate_Click(object sender, EventArgs e)
        {
            int[] selectedIds = GetSelectedIDs();
            SpaceBuilder.Blogs.Components.BlogPosts.ApprovePost(selectedIds, false);

            Bind();
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            int[] selectedIds = GetSelectedIDs();

            // Each comment is deleted with its own call. An empty selection makes no calls and
            // only rebinds.
            for (int i = 0; i < selectedIds.Length; i++)
            {
                SpaceBuilder.Blogs.Components.BlogPosts.DeletePost(selectedIds[i]);
            }

            Bind();
        }

        /// <summary>
        /// Walks the repeater rows restored from view state and collects the IDs of checked rows in
        /// row order. It returns an empty array when nothing is checked.
        /// </summary>
        protected int[] GetSelectedIDs()
        {
            ArrayList postIds = new ArrayList();

            foreach (RepeaterItem item in blogPostrepeater.Items)
            {
                CheckBox Selector = item.FindControl("Selector") as CheckBox;
                if (Selector != null && Selector.Checked)
                {
                    int postID = Convert.ToInt32(Selector.Attributes["value"]);
                    postIds.Add(postID);
                }
            }

            // Copies the ArrayList into the int[] that ApprovePost and the delete loop work with.
            int[] results = new int[postIds.Count];
            postIds.CopyTo(results);

            return results;
        }
                
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }
    }
}
