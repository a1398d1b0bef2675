/*
 * Lists site bookmark comments for bookmark administrators, with keyword and user filters, paging
 * and bulk deletion. Bind builds a BookmarkCommentQuery from the pager and the two filter boxes,
 * fetches one page sorted by creation date newest first, binds it to the repeater and gives the
 * pager the total count. The search, page-change and delete handlers each call Bind again, and on
 * a first request OnLoad binds. Each row's checkbox carries its bookmark and comment IDs as
 * attributes, which Delete_Click reads back to remove the checked comments.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SpaceBuilder.Bookmarks.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Utils;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using TunyNet.Web.UI;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageBookmarkComments : ManageBaseControl
    {
        private TextBox bodyKeywords;
        private TextBox userID;

        private LinkButton searchButton;

        private LinkButton deleteButton;

        private PostBackPager pager;

        private Repeater bookmarkCommentRepeater;

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Bookmarks/Skin-ManageBookmarkComments.ascx";

            base.OnInit(e);
        }

        #endregion

        #region Authorize

        protected override void Authorize()
        {
            // The base checks run first; this adds the requirement of bookmark administration
            // rights.
            base.Authorize();

            if (!SBContext.Current.User.IsBookmarkAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.EnsureChildControls();

            // On postbacks the event handlers rebind after applying their action, so binding here
            // only on first load avoids a redundant query.
            if (!this.Page.IsPostBack)
            {
                Bind();
            }

            SetPageTitle("站点网摘评论管理");
        }

        protected override void AttachChildControls()
        {

            bodyKeywords = this.FindControl("BodyKeywords") as TextBox;
            userID = this.FindControl("UserID") as TextBox;

            searchButton = this.FindControl("SearchButton") as LinkButton;
            if (searchButton != null)
                searchButton.Click += new EventHandler(searchButton_Click);

            deleteButton = this.FindControl("DeleteButton") as LinkButton;
            if (deleteButton != null)
            {
                deleteButton.Click += new EventHandler(Delete_Click);
                // The confirm runs in the browser; returning false cancels the postback, so
                // Delete_Click does not run.
                deleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的评论？') ) {return false; } ");
            }

            pager = this.FindControl("Pager") as PostBackPager;
            if (pager != null)
                pager.PageIndexChanged += new PagerEventHandler(pager_PageIndexChanged);

            bookmarkCommentRepeater = this.FindControl("BookmarkCommentRepeater") as Repeater;
            if (bookmarkCommentRepeater != null)
                bookmarkCommentRepeater.ItemDataBound += new RepeaterItemEventHandler(bookmarkCommentRepeater_ItemDataBound);
        }



        public void Bind()
        {
            BookmarkCommentQuery query = new BookmarkCommentQuery();

            // The pager is read here without a null check, so the skin must supply a Pager control
            // for Bind to work.
            query.PageSize = pager.PageSize;
            query.PageIndex = pager.PageIndex;
            query.IgnorePaging = false;
            query.SortBy = SortBookmarkCommentsBy.CreateDate;
            query.SortOrder = SortOrder.Descending;
            // A blank box leaves BodyKeywords unset, so no body filter is applied; otherwise the
            // text is trimmed, e.g. "  spam " becomes "spam".
            if (!ValueHelper.IsNullOrEmpty(bodyKeywords.Text))
                query.BodyKeywords = bodyKeywords.Text.Trim();
            // The text goes through int.Parse, so non-numeric input such as "abc" throws a
            // FormatException; a blank box leaves UserID unset.
            if (!ValueHelper.IsNullOrEmpty(userID.Text))
                query.UserID = int.Parse(userID.Text);

            PagingDataSet<BookmarkComment> bookmarkComments = SpaceBuilder.Bookmarks.Components.Bookmarks.GetBookmarkComments(query, false, false);

            if (bookmarkCommentRepeater != null)
            {
                bookmarkCommentRepeater.DataSource = bookmarkComments.Records;
                bookmarkCommentRepeater.DataBind();
            }

            if (pager != null)
            {
                // The total across all matching comments, not just this page, lets the pager show
                // the full range of pages.
                pager.TotalRecords = bookmarkComments.TotalRecords;
            }
        }

        private void bookmarkCommentRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item, so only item rows are filled
            // in.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                BookmarkComment comment = e.Item.DataItem as BookmarkComment;

                CheckBox Selector = e.Item.FindControl("Selector") as CheckBox;

                if (Selector != null)
                {
                    // Both IDs are kept on the checkbox so Delete_Click can tell which comment on
                    // which bookmark each checked row stands for.
                    Selector.Attributes["BookmarkID"] = comment.BookmarkID.ToString();
                    Selector.Attributes["CommentID"] = comment.CommentID.ToString();
                }

                Label body = e.Item.FindControl("Body") as Label;
                if (body != null)
                {
                    // The visible text is trimmed with a limit of 240 and HTML-encoded, while the
                    // tooltip gets a longer cut with a limit of 1000.
                    body.Text = HttpUtility.HtmlEncode(HtmlUtils.TrimHtml(comment.Comment, 240));
                    body.ToolTip = HtmlUtils.TrimHtml(comment.Comment, 1000);
                }
                HyperLink postedBy = e.Item.FindControl("PostedBy") as HyperLink;
                if (postedBy != null)
                {
                    postedBy.Text = HttpUtility.HtmlEncode(comment.Author);
                    // Only a positive user ID gets a profile link; otherwise the author name shows
                    // as plain text.
                    if (comment.UserID > 0)
                        postedBy.NavigateUrl = UserUrls.Instance().UserChannelHome(comment.UserID, UserDomainMenuType.Posts);
                }

                Literal datePosted = e.Item.FindControl("DatePosted") as Literal;
                if (datePosted != null)
                {
                    datePosted.Text = Formatter.FormatDate(comment.CreateDate);
                }
            }
        }

        private void pager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            Bind();
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            Bind();
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            // Each checked row is deleted with its own call, and the single Bind afterwards drops
            // the deleted rows and refreshes the pager total.
            foreach (RepeaterItem item in bookmarkCommentRepeater.Items)
            {
                CheckBox selector = item.FindControl("Selector") as CheckBox;
                if (selector != null && selector.Checked)
                {
                    int bookmarkID = Convert.ToInt32(selector.Attributes["BookmarkID"]);
                    int commentID = Convert.ToInt32(selector.Attributes["CommentID"]);
                    SpaceBuilder.Bookmarks.Components.Bookmarks.DeleteComment(commentID, bookmarkID);

                }
            }
            Bind();
        }
    }
}
