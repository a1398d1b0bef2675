/*
 * Shows one page of full-text search results, ten hits per page, built from the request's query
 * string. OnInit picks the skin template. AttachChildControls finds the named controls in it and
 * hooks the repeater's ItemDataBound, and OnLoad ensures those lookups ran before Bind fills the
 * page on a non-postback request. Bind runs the query through the post search provider and binds
 * the hits to the repeater. It then either fills the hint and pager or swaps the list for the
 * no-results block, and an invalid query shows a hint message instead.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using TunyNet.Common;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using TunyNet.Web.UI;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls.Utils;

using SpaceBuilder.Utils;

using SpaceBuilder.Files.Components;


using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Providers;

namespace SpaceBuilder.Search.Controls
{
    public class FileSearchResults : TemplatedWebControl
    {
        #region 事件

        #endregion

        #region 属性
        private SBContext wlContext;
        #endregion

        #region OnInit
        protected override void OnInit(EventArgs e)
        {
            // A null SkinName falls back to the default search-results template; any value that is
            // set is used as the external skin file as given.
            if (SkinName == null)
                this.ExternalSkinFileName = "Searchs/Skin-FileSearchResults.ascx";
            else
                this.ExternalSkinFileName = SkinName;

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        #endregion

        #region OnLoad

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Building child controls first runs AttachChildControls, so the control fields are
            // filled before Bind reads them.
            this.EnsureChildControls();

            // The search runs only on a non-postback request; a postback does not query again.
            if (!Page.IsPostBack)
                this.Bind();
        }
        #endregion

        #region AttachChildControls
        protected override void AttachChildControls()
        {
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;

            noResultsDiv = this.FindControl("NoResultsDiv") as HtmlControl;
            listPostsDiv = this.FindControl("ListPostsDiv") as HtmlControl;

            searchHint = this.FindControl("SearchHint") as Literal;

            postsRepeater = this.FindControl("PostsRepeater") as Repeater;
            // The ItemDataBound handler is attached only when the template supplies a
            // PostsRepeater.
            if(postsRepeater!=null)
                postsRepeater.ItemDataBound += new RepeaterItemEventHandler(PostsRepeater_ItemDataBound);

            pager = this.FindControl("Pager") as Pager;

        }
        #endregion

        #region Bind

        private StatusMessage statusMessage;

        private HtmlControl noResultsDiv;
        private HtmlControl listPostsDiv;

        private Literal searchHint;

        private Repeater postsRepeater;

        private Pager pager;

        private void Bind()
        {
            PostFullTextQuery query = new PostFullTextQuery();
            // The query is filled from the current request's query string rather than from posted
            // form fields.
            query.ConvertFromQueryString();

            if (query.IsValid())
            {

                query.PageSize = 10;
                // PageIndex is copied from the pager before the pager gets its totals, which are
                // known only after the search returns.
                query.PageIndex = pager.PageIndex;

                SearchResultDataSet<PostSearchItem> searchResults = PostSearchProvider.Instance().Search(query);

                postsRepeater.DataSource = searchResults.Records;
                postsRepeater.DataBind();

                // A positive total puts the hit count and the reported search duration into the
                // hint and gives the pager the total and page size, e.g. 35 hits at 10 per page,
                // so it can page through them. Zero hits hide the list block and show the
                // no-results block instead.
                if (searchResults.TotalRecords > 0)
                {
                    searchHint.Text = "约有 <span class='stress'>" + searchResults.TotalRecords + " </span>个文件满足搜索条件，搜索用时 " + searchResults.SearchDuration + " 秒";
                    pager.TotalRecords = searchResults.TotalRecords;
                    pager.PageSize = query.PageSize;
                }
                else
                {
                    noResultsDiv.Visible = true;
                    listPostsDiv.Visible = false;
                }
            }



            else
            {
                // An invalid query hides the list and turns the status message into a hint asking
                // the user to enter search terms.
                listPostsDiv.Visible = false;
                statusMessage.Visible = true;
                statusMessage.MessageType = StatusMessageType.Hint;
                statusMessage.Text = "请填写您的搜索条件，再进行搜索";
            }

           
        }

        /// <summary>
        /// Fills one repeater row from its PostSearchItem. Header, footer and separator rows are
        /// skipped, as are rows whose data item is not a PostSearchItem, and any control missing
        /// from the template is left alone.
        /// </summary>
        private void PostsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                PostSearchItem searchItem = e.Item.DataItem as PostSearchItem;
                if (searchItem != null)
                {

                    HyperLink subject = e.Item.FindControl("Subject") as HyperLink;
                    if (subject != null)
                    {
                        subject.Text = searchItem.Subject;
                        if (!ValueHelper.IsNullOrEmpty(searchItem.PostUrl))
                        {
                            // The subject gets a link only when the item has a URL; the link is a
                            // full main-site path that opens in a new window, and without a URL
                            // only the subject text is set.
                            subject.NavigateUrl = Globals.FullPathForMainSite(searchItem.PostUrl);
                            subject.Attributes["target"] = "_blank";
                        }
                    }



                    Literal body = e.Item.FindControl("Body") as Literal;
                    if (body != null)
                        body.Text = searchItem.Body;

                    HyperLink author = e.Item.FindControl("Author") as HyperLink;
                    if (author != null)
                    {
                        // The author name is HTML-encoded, and its profile link, like the subject
                        // link, is added only when a profile URL exists.
                        author.Text = HttpUtility.HtmlEncode(searchItem.Author);

                        if (!ValueHelper.IsNullOrEmpty(searchItem.UserProfileUrl))
                        {
                            author.NavigateUrl = Globals.FullPathForMainSite(searchItem.UserProfileUrl);
                            author.Attributes["target"] = "_blank";
                        }
                    }

                    Literal lastUpdatedDate = e.Item.FindControl("LastUpdatedDate") as Literal;
                    if (lastUpdatedDate != null)
                        lastUpdatedDate.Text = Formatter.FormatDate(searchItem.LastUpdatedDate);

                    Literal tags = e.Item.FindControl("Tags") as Literal;
                    // Each tag is appended to whatever text the Tags literal already holds, as a
                    // link to the main-site list of posts with that tag. The URL is
                    // attribute-encoded and the tag text HTML-encoded, so for tags {a, b} the
                    // literal gains two anchors, each followed by a space.
                    if (tags != null && searchItem.Tags != null)
                    {
                        for (int i = 0; i < searchItem.Tags.Length; i++)
                        {
                            tags.Text += String.Format("<a href='{0}' target='_blank'>{1}</a> "
                            , HttpUtility.HtmlAttributeEncode(Globals.FullPathForMainSite(ChannelUrls.Instance().ListWebLogPostsByTag(searchItem.Tags[i]))), HttpUtility.HtmlEncode(searchItem.Tags[i]));
                        }
                    }
                }

               
            }
        }

        

        #endregion
    }
}
