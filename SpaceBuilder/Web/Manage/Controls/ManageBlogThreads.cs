/*
 * Lists blog posts for blog administrators in a paged repeater. The list can be filtered by
 * subject keywords, a public checkbox and an author user ID, and each row offers delete, edit and
 * commend links, with a batch delete for checked rows. Bind builds a BlogThreadQuery with a fixed
 * page size of 25, fetches a page through BlogPosts.GetBlogThreads, and passes the records and
 * totals to the repeater and pager. Each row stores its PostID both in a checkbox "value"
 * attribute and as a delete command argument. Both delete paths read the ID back on postback, call
 * BlogPosts.DeletePost and rebind.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Blogs;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Posts;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using TunyNet.Web.UI;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageBlogThreads : ManageBaseControl 
    {
        TextBox subject;
        CheckBox isPublicFilter;
        TextBox userID;
        LinkButton searchButton;
        LinkButton batchDeleteButton;

        SpaceBuilder.Controls.Utils.PostBackPager pager;

        Repeater blogThreadRepeater;

        protected override void OnInit(EventArgs e)
        {
            //默认皮肤
            if(this.SkinName == null)
                this.SkinName = "Blogs/Skin-ManageBlogThreads.ascx";

            base.OnInit(e);
        }

        protected override void Authorize()
        {
            base.Authorize();
            if (!SBContext.Current.User.IsBlogAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoAuthorization);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            // Binding only on the first request keeps the posted checkbox states in the repeater
            // rows so BatchDelete_Click can read them.
            if (!Page.IsPostBack)
            {
                Bind();
            }

            SetPageTitle("站点博客文章管理");
        }

        protected override void AttachChildControls()
        {
            subject = this.FindControl("Subject") as TextBox;
            isPublicFilter = this.FindControl("IsPublicFilter") as CheckBox;
            userID = this.FindControl("UserID") as TextBox;
            searchButton = this.FindControl("SearchButton") as LinkButton;
            if (searchButton != null)
                searchButton.Click += new EventHandler(SearchButton_Click);

            batchDeleteButton = this.FindControl("BatchDeleteButton") as LinkButton;
            if (batchDeleteButton != null)
            {
                batchDeleteButton.Click += new EventHandler(BatchDelete_Click);
                // Returning false from the confirm cancels the postback, so nothing is deleted.
                batchDeleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的所有文章？') ) {return false; } ");
            }

            pager = this.FindControl("Pager") as SpaceBuilder.Controls.Utils.PostBackPager;
            if (pager != null)
                pager.PageIndexChanged += new SpaceBuilder.Controls.Utils.PagerEventHandler(pager_PageIndexChanged);

            blogThreadRepeater = this.FindControl("BlogThreadRepeater") as Repeater;
            if (blogThreadRepeater != null)
            {
                blogThreadRepeater.ItemDataBound += new RepeaterItemEventHandler(blogThreadRepeater_ItemDataBound);
                blogThreadRepeater.ItemCommand +=new RepeaterCommandEventHandler(blogThreadRepeater_ItemCommand);
            }
        }

        public void Bind()
        {
            BlogThreadQuery query = new BlogThreadQuery();

            // The page size is fixed here and copied into the pager later in Bind.
            query.PageSize = 25;
            query.PageIndex = pager.PageIndex;
            query.IgnorePaging = false;
            query.SortBy = BlogThreadSortBy.PostID;
            query.SortOrder = SpaceBuilder.Components.SortOrder.Descending;

            if (!ValueHelper.IsNullOrEmpty(subject.Text))
                query.SubjectKeywords = subject.Text.Trim();

            // IsPublicFilter is set explicitly in both cases, so an unchecked box sends false
            // rather than leaving the query's default.
            if (isPublicFilter.Checked)
                query.IsPublicFilter = true;
            else
                query.IsPublicFilter = false;
            if (!ValueHelper.IsNullOrEmpty(userID.Text))
            {
                // A user ID that int.Parse rejects is rethrown as a general Exception carrying a
                // message for the user.
                try
                {
                    query.UserID = int.Parse(userID.Text.Trim());
                }
                catch
                {
                    throw new Exception("您输入用户ID有误!");
                }
            }

            PagingDataSet<BlogThread> threads = BlogPosts.GetBlogThreads(query);

            if (blogThreadRepeater != null)
            {
                blogThreadRepeater.DataSource = threads.Records;
                blogThreadRepeater.DataBind();
            }

            // The pager is updated only when Records is not null. When all matches fit on one
            // page, such as 18 records against a page size of 25, the total summary is hidden.
            if (threads.Records != null)
            {
                pager.TotalRecords = threads.TotalRecords;
                pager.PageSize = query.PageSize;
                if (pager.TotalRecords <= pager.PageSize)
                    pager.ShowTotalSummary = false;
            }
        }

        private void blogThreadRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {
                BlogThread thread = e.Item.DataItem as BlogThread;

                CheckBox Selector = e.Item.FindControl("Selector") as CheckBox;
                if (Selector != null)
                {
                    // The PostID stored here is what BatchDelete_Click reads back.
                    Selector.Attributes["value"] = thread.PostID.ToString();
                }

                HyperLink subjectLink = e.Item.FindControl("Subject") as HyperLink;
                if (subjectLink != null)
                {
                    subjectLink.Text = StringUtils.Trim(thread.Subject, 15);
                    // Unlike the comment list, the short link uses the post's own PostID.
                    subjectLink.NavigateUrl = SpaceBuilder.Blogs.Components.BlogUrls.Instance().ShortLink(thread.PostID);
                }

                Image isPublicImg = e.Item.FindControl("IsPublic") as Image;
                if (isPublicImg != null)
                {
                    if (thread.IsPublic)
                    {
                        isPublicImg.ImageUrl = "~/Utility/Icons/icon_true.gif";
                        isPublicImg.ToolTip = "文章已发布";
                    }
                    else
                    {
                        isPublicImg.ImageUrl = "~/Utility/Icons/icon_false.gif";
                        isPublicImg.ToolTip = "文章保存为私有";
                    }
                }

                HyperLink usernameLink = e.Item.FindControl("PostedBy") as HyperLink;
                if (usernameLink != null)
                {
                    usernameLink.Text = HttpUtility.HtmlEncode(thread.Author);
                    // Only authors with a positive UserID get a link to their blog channel home.
                    if (thread.UserID > 0) usernameLink.NavigateUrl = UserUrls.Instance().UserChannelHome(thread.UserID, UserDomainMenuType.Blog);
                }

                Literal datePosted = e.Item.FindControl("DatePosted") as Literal;
                if (datePosted != null)
                {
                    datePosted.Text = SpaceBuilder.Utils.Formatter.FormatDate(thread.PostDate);
                }

                if (thread.HasTitleUrl)
                {
                    HyperLink TitleUrl = e.Item.FindControl("CommentUrl") as HyperLink;
                    if (TitleUrl != null)
                    {
                        if (thread.HasTitleUrl)
                        {
                            TitleUrl.Text = "Url";
                            if (thread.TitleUrl.StartsWith("http://") || thread.TitleUrl.StartsWith("https://"))
                            {
                                TitleUrl.NavigateUrl = thread.TitleUrl;
                                TitleUrl.ToolTip = thread.TitleUrl;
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

                SpaceBuilder.Controls.Utils.ModalLink commend = e.Item.FindControl("CommendButton") as SpaceBuilder.Controls.Utils.ModalLink;
                // Builds the commend URL from CommendType.Post and this post's ID.
                if (commend != null)
                    commend.Url = GlobalUrls.Instance().CreateCommendedItem(CommendType.Post, thread.PostID);

                HyperLink hlEdit = e.Item.FindControl("EditButton") as HyperLink;
                // The editor URL is built from the author's user name together with the PostID.
                if (hlEdit != null)
                    hlEdit.NavigateUrl = BlogUrls.Instance().PostEditor(thread.User.UserName, thread.PostID);

                LinkButton DeleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                if (DeleteButton != null)
                {
                    DeleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的文章？') ) {return false; } ");
                    // The CommandArgument carries the PostID to blogThreadRepeater_ItemCommand.
                    // The skin's button must use the CommandName "Delete" for that handler to act.
                    DeleteButton.CommandArgument = thread.PostID.ToString();
                }
            }
        }

        private void blogThreadRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // Only the "Delete" command is handled; any other command name does nothing and does
            // not rebind.
            switch (e.CommandName)
            {
                case ("Delete"):
                    int PostID = Convert.ToInt32(e.CommandArgument);
                    BlogPosts.DeletePost(PostID);
                    Bind();
                    break;
            }
        }

        private void pager_PageIndexChanged(object sender, SpaceBuilder.Controls.Utils.PagerEventArgs e)
        {
            Bind();
        }

        private void BatchDelete_Click(object sender, EventArgs e)
        {
            // Posts are deleted while the rows are walked, rather than after collecting IDs first,
            // and Bind runs once after all deletions. With nothing checked, this only rebinds.
            foreach (RepeaterItem item in blogThreadRepeater.Items)
            {
                CheckBox Selector = item.FindControl("Selector") as CheckBox;
                if (Selector != null && Selector.Checked)
                {
                    int postID = Convert.ToInt32(Selector.Attributes["value"]); 
                    BlogPosts.DeletePost(postID);
                }
            }

            Bind();
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            Bind();
        }
    }
}
