/*
 * Renders the site-wide bookmark admin list: bookmarks matching the title keywords, user ID and
 * public-only filter, 25 per page, newest first. Every change of state ends by calling Bind:
 * search, page change, single delete and batch delete. Bind rebuilds the query from the filter
 * controls and the pager's index, then rebinds the repeater. Row binding stores each bookmark's ID
 * on its selector checkbox and its delete button. BatchDelete_Click and the Delete item command
 * read those IDs on postback to find what to remove.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Bookmarks.Components;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using SpaceBuilder.Utils;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls;
using TunyNet.Web.UI;
using SpaceBuilder.Posts.Permissions;
using ModalLink = SpaceBuilder.Controls.Utils.ModalLink;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageBookmarks : ManageBaseControl
    {
        TextBox subject;
        CheckBox isPublicFilter;
        TextBox userID;
        LinkButton searchButton;
        LinkButton batchDeleteButton;
        PostBackPager pager;
        Repeater bookmarkRepeater;

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Bookmarks/Skin-ManageBookmarks.ascx";

            base.OnInit(e);
        }

        protected override void Authorize()
        {
            base.Authorize();
            // Only users whose IsBookmarkAdministrator flag is set get past this check; anyone
            // else is handed to RedirectOrExcpetion with NoPermission.
            if (!SBContext.Current.User.IsBookmarkAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            // On postbacks the list is rebound only from the event handlers, so it is queried once
            // per request.
            if (!Page.IsPostBack)
            {
                Bind();
            }

            this.SetPageTitle("站点网摘管理");
        }

        protected override void AttachChildControls()
        {
            subject = this.FindControl("Subject") as TextBox;
            isPublicFilter = this.FindControl("IsPublicFilter") as CheckBox;
            userID = this.FindControl("UserID") as TextBox;

            searchButton = this.FindControl("SearchButton") as LinkButton;
            // The controls here are null-checked, but Bind reads subject, userID, isPublicFilter
            // and pager without checks, so the skin must contain those four.
            if (searchButton != null)
                searchButton.Click += this.SearchButton_Click;

            batchDeleteButton = this.FindControl("BatchDeleteButton") as LinkButton;
            if (batchDeleteButton != null)
            {
                batchDeleteButton.Click += this.BatchDelete_Click;
                // Declining the confirm dialog returns false in the browser, which stops the
                // postback before BatchDelete_Click runs.
                batchDeleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的所有网摘？') ) {return false; } ");
            }

            pager = this.FindControl("Pager") as PostBackPager;
            if (pager != null)
                pager.PageIndexChanged += this.pager_PageIndexChanged;

            bookmarkRepeater = this.FindControl("BookmarkRepeater") as Repeater;
            if (bookmarkRepeater != null)
            {
                bookmarkRepeater.ItemDataBound += this.bookmarkRepeater_ItemDataBound;
                bookmarkRepeater.ItemCommand += this.bookmarkRepeater_ItemCommand;
            }
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            pager.PageIndex = 0;
            Bind();
        }

        public void Bind()
        {
            BookmarkQuery query = new BookmarkQuery();

            query.PageSize = 25;
            // The pager's current index is used as it stands; a new search resets it to the first
            // page before binding.
            query.PageIndex = pager.PageIndex;
            query.IgnorePaging = false;

            query.SortBy = SortBookmarksBy.CreateDate;
            query.SortOrder = SortOrder.Descending;

            if (!ValueHelper.IsNullOrEmpty(subject.Text))
                query.TitleKeywords = subject.Text.Trim();

            // Only the trimmed text is parsed, so " 42 " becomes 42, while text that is not a
            // whole number, such as "12a", makes int.Parse throw.
            if (!ValueHelper.IsNullOrEmpty(userID.Text))
                query.UserID = int.Parse(userID.Text.Trim());

            // Unchecked means no visibility filter at all (PrivateType.All), not private bookmarks
            // only.
            if (isPublicFilter.Checked)
                query.PrivateType = PrivateType.Public;
            else
                query.PrivateType = PrivateType.All;

            PagingDataSet<Bookmark> page = SpaceBuilder.Bookmarks.Components.Bookmarks.GetBookmarks(query);

            if (bookmarkRepeater != null)
            {
                bookmarkRepeater.DataSource = page.Records;
                bookmarkRepeater.DataBind();
            }

            // Pager totals are only updated when the result carries a record list; the summary
            // line is hidden once everything fits on one page, e.g. 20 records with a page size of
            // 25.
            if (page.Records != null)
            {
                //设置sql记录总数
                pager.TotalRecords = page.TotalRecords;

                pager.PageSize = query.PageSize;

                if (pager.TotalRecords <= pager.PageSize)
                    pager.ShowTotalSummary = false;

            }
        }

        private void bookmarkRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Bookmark bookmark = e.Item.DataItem as Bookmark;

                CheckBox selector = e.Item.FindControl("Selector") as CheckBox;
                if (selector != null)
                {
                    // The ID is written as a checkbox attribute so BatchDelete_Click can read it
                    // back from the same checkbox on postback.
                    selector.Attributes["BookmarkID"] = bookmark.BookmarkID.ToString();
                }

                //Bookmark Title
                HyperLink bookmarkTitle = e.Item.FindControl("Title") as HyperLink;
                if (bookmarkTitle != null)
                {
                    // The title is stored HTML encoded (Bookmarks.CreateUserBookmark)
                    bookmarkTitle.Text = bookmark.Title;
                    bookmarkTitle.ToolTip = bookmark.Title;
                    bookmarkTitle.NavigateUrl = ChannelUrls.Instance().ShowBookmark(bookmark.BookmarkID);
                    bookmarkTitle.Attributes["target"] = "_blank";
                }

                //PostedBy
                HyperLink postedBy = e.Item.FindControl("PostedBy") as HyperLink;
                if (postedBy != null)
                {
                    // The author name is HTML encoded here, unlike the title above.
                    postedBy.Text = HttpUtility.HtmlEncode(bookmark.Author);
                    postedBy.NavigateUrl = UserUrls.Instance().UserChannelHome(bookmark.UserID, UserDomainMenuType.GalleryThreads);
                }

                //是否是私有网摘
                Image isPrivate = e.Item.FindControl("IsPrivate") as Image;
                if (isPrivate != null)
                {
                    // Private bookmarks show the false icon with a private tooltip; public ones
                    // show the true icon.
                    if (bookmark.IsPrivate)
                    {
                        isPrivate.ToolTip = "私有";
                        isPrivate.ImageUrl = "~/Utility/Icons/icon_false.gif";
                    }
                    else
                    {
                        isPrivate.ImageUrl = "~/Utility/Icons/icon_true.gif";
                        isPrivate.ToolTip = "公开";
                    }
                }
                
                Literal date = (Literal)e.Item.FindControl("CreateDate");
                if (date != null)
                    date.Text = Formatter.FormatDate(bookmark.CreateDate);

                ModalLink commendButton=e.Item.FindControl("CommendButton") as ModalLink;
                if (commendButton != null)
                    commendButton.Url = GlobalUrls.Instance().CreateCommendedItem(CommendType.BookmarkItem, bookmark.BookmarkID);

                ModalLink editButton = e.Item.FindControl("EditButton") as ModalLink;
                if (editButton != null)
                {
                    editButton.Url = ChannelUrls.Instance().UpdateBookmark(bookmark.BookmarkID);
                }

                LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                if (deleteButton != null)
                {
                    // Declining the confirm cancels the postback; the ID travels as a string in
                    // CommandArgument and is parsed back in bookmarkRepeater_ItemCommand.
                    deleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的网摘？') ) {return false; } ");
                    deleteButton.CommandArgument = bookmark.BookmarkID.ToString();
                }
            }
        }

        private void bookmarkRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {

            // Only the "Delete" command name is handled, so the skin's delete button must use
            // exactly that CommandName; other commands do nothing.
            switch (e.CommandName)
            {
                case "Delete":
                    string bookmarkID = (string)e.CommandArgument;
                    int iBookmarkID = Convert.ToInt32(bookmarkID);
                    SpaceBuilder.Bookmarks.Components.Bookmarks.DeleteBookmark(iBookmarkID);
                    // Rebinding after the delete keeps the pager's current page index.
                    Bind();
                    break;
            }
        }

        private void pager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            Bind();
        }

        private void BatchDelete_Click(object sender, EventArgs e)
        {
            // Each checked row's ID is read from the attribute set in
            // bookmarkRepeater_ItemDataBound; bookmarks are deleted one call at a time and the
            // list is rebound once after the loop.
            foreach (RepeaterItem postItem in bookmarkRepeater.Items)
            {
                CheckBox selector = postItem.FindControl("Selector") as CheckBox;
                if (selector != null && selector.Checked)
                {
                    int bookmarkID = Convert.ToInt32(selector.Attributes["BookmarkID"]);
                    SpaceBuilder.Bookmarks.Components.Bookmarks.DeleteBookmark(bookmarkID);

                }
            }
            Bind();
        }
    }
}
