/*
 * Renders one page of full-text bookmark search results from a templated skin. OnInit picks the
 * skin file, AttachChildControls looks up the skin's named controls and hooks the repeater, and
 * OnLoad calls DataBind on the first request, which runs BindData. BindData builds the query from
 * the query string and fetches one page from the bookmark search provider at the pager's current
 * index. It then switches between the result, empty and error panels, and
 * PostsRepeater_ItemDataBound fills each repeater row.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SpaceBuilder.Bookmarks.Components;
using SpaceBuilder.Bookmarks.Providers;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls.Utils;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using TunyNet.Web.UI;


namespace SpaceBuilder.Search.Controls
{
    public class BookmarkSearchResults : TemplatedWebControl
    {
        private SBContext wlContext;
        private StatusMessage statusMessage;
        private HtmlControl noResultsDiv;
        private HtmlControl listPostsDiv;
        private Literal searchHint;
        private Repeater bookmarksRepeater;
        private Pager pager;

        protected override void OnInit(EventArgs e)
        {
            // With no skin name set, the default search-results skin path is used; otherwise the
            // configured skin name becomes the external skin file.
            if (SkinName == null)
                 ExternalSkinFileName = "Searchs/Skin-BookmarkSearchResults.ascx";
            else
                ExternalSkinFileName = base.SkinName;

            wlContext = SBContext.Current;

            base.OnInit(e);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding only when the request is not a postback means a postback does not re-run the
            // search through OnLoad.
            if (!Page.IsPostBack)
                this.DataBind();
        }

        public override void DataBind()
        {
            // base.DataBind runs first so the templated control's children are in place before
            // BindData writes to them.
            base.DataBind();
            BindData();
        }

        protected override void AttachChildControls()
        {
            statusMessage = FindControl("StatusMessage") as StatusMessage;
            noResultsDiv = FindControl("NoResultsDiv") as HtmlControl;
            listPostsDiv = FindControl("ListPostsDiv") as HtmlControl;
            searchHint = FindControl("SearchHint") as Literal;
            bookmarksRepeater = FindControl("BookmarksRepeater") as Repeater;
            pager = FindControl("Pager") as Pager;

            if (bookmarksRepeater != null)
                bookmarksRepeater.ItemDataBound += new RepeaterItemEventHandler(PostsRepeater_ItemDataBound);
        }

        private void BindData()
        {
            // The query reads its criteria from the current request's query string; an invalid
            // query skips the search and shows the error message instead.
            BookmarkFullTextQuery query = new BookmarkFullTextQuery();
            query.ConvertFromQueryString();

            if (query.IsValid())
            {
                // The page size is fixed at 10, and the provider is asked for the page of ten at
                // the pager's current index.
                query.PageSize = 10;
                query.PageIndex = pager.PageIndex;

                SearchResultDataSet<Bookmark> ds = BookmarkSearchProvider.Instance().Search(query);

                bookmarksRepeater.DataSource = ds.Records;
                bookmarksRepeater.DataBind();

                // A positive total shows the hint with the count and search time, and hands the
                // pager the total and page size it needs to lay out pages (35 records at 10 per
                // page span four pages).
                if (ds.TotalRecords > 0)
                {
                    this.searchHint.Text = "约有 <span class='stress'>" + ds.TotalRecords + " </span>个网摘满足搜索条件，搜索用时 " + ds.SearchDuration + " 秒";
                    pager.TotalRecords = ds.TotalRecords;
                    pager.PageSize = query.PageSize;
                }
                else
                {
                    // With zero hits the empty-results panel replaces the list.
                    noResultsDiv.Visible = true;
                    listPostsDiv.Visible = false;
                }
            }
            else
            {
                listPostsDiv.Visible = false;
                statusMessage.Visible = true;
                statusMessage.MessageType = SpaceBuilder.Controls.Utils.StatusMessageType.Error;
                statusMessage.Text = "请填写您的搜索条件，再进行搜索";
            }
        }

        private void PostsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item, so only item and alternating
            // rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Bookmark bookmark = e.Item.DataItem as Bookmark;
                if (bookmark != null)
                {
                    HyperLink title = e.Item.FindControl("Title") as HyperLink;
                    if (title != null)
                    {
                        // The title is stored HTML encoded (Bookmarks.CreateUserBookmark)
                        title.Text = bookmark.Title;
                        title.NavigateUrl = ChannelUrls.Instance().ShowBookmark(bookmark.BookmarkID);
                        title.Attributes["target"] = "_blank";
                    }

                    Literal brief = e.Item.FindControl("Brief") as Literal;
                    if (brief != null)
                        brief.Text = bookmark.Brief;

                    HyperLink author = e.Item.FindControl("Author") as HyperLink;
                    if (author != null)
                    {
                        // The author name is HTML-encoded here, while the title is assigned as
                        // stored.
                        author.Text = HttpUtility.HtmlEncode(bookmark.Author);
                        // The author link points to the author's channel home, opened on its
                        // bookmark section.
                        author.NavigateUrl = UserUrls.Instance().UserChannelHome(bookmark.UserID, UserDomainMenuType.Bookmark);
                        author.Attributes["target"] = "_blank";
                    }

                    Literal createDate = e.Item.FindControl("CreateDate") as Literal;
                    if (createDate != null)
                        createDate.Text = SpaceBuilder.Utils.Formatter.FormatDate(bookmark.CreateDate);
                }
            }
        }
    }
}
