/*
 * Runs a full-text post search built from the query string on first load and renders the hits into
 * a templated skin. OnInit picks the skin and captures the context. AttachChildControls finds the
 * named template controls and hooks item binding. OnLoad calls Bind only when the page is not a
 * postback. Bind shows a warning for an invalid query, fills the repeater and pager with one page
 * of results, or switches to the no-results panel; PostsRepeater_ItemDataBound then fills each row
 * from one PostSearchItem.
 */
namespace SpaceBuilder.Search.Controls
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Components;
    using SpaceBuilder.Controls.BaseClasses;
    using SpaceBuilder.Controls.Utils;
    using SpaceBuilder.Search;
    using System.Web.UI.HtmlControls;
    using SpaceBuilder.Utils;

    public class BlogSearchResults : TemplatedWebControl
    {
        private SBContext wlContext;

        protected override void OnInit(EventArgs e)
        {
            // A skin path supplied through SkinName replaces the default search-results skin.
            if (SkinName == null) ExternalSkinFileName = "Searchs/Skin-BlogSearchResults.ascx";
            else ExternalSkinFileName = SkinName;

            wlContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.EnsureChildControls();

            // Postbacks skip Bind, so the search is not run again on them.
            if (!Page.IsPostBack) Bind();
        }

        private StatusMessage statusMessage;
        private HtmlControl noResultsDiv;
        private HtmlControl listPostsDiv;
        private Literal searchHint;
        private Repeater postsRepeater;
        private Pager pager;

        protected override void AttachChildControls()
        {
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            noResultsDiv = this.FindControl("NoResultsDiv") as HtmlControl;
            listPostsDiv = this.FindControl("ListPostsDiv") as HtmlControl;
            searchHint = this.FindControl("SearchHint") as Literal;            
            postsRepeater = this.FindControl("PostsRepeater") as Repeater;
            pager = this.FindControl("Pager") as Pager;

            // Rows are customised only when the skin provides a PostsRepeater; Bind uses the other
            // controls directly, so the skin must supply them.
            if (postsRepeater != null) postsRepeater.ItemDataBound += new RepeaterItemEventHandler(PostsRepeater_ItemDataBound);
        }

        private void Bind()
        {
            SpaceBuilder.Posts.Components.PostFullTextQuery query = new SpaceBuilder.Posts.Components.PostFullTextQuery();
            query.ConvertFromQueryString();

            // An invalid query hides the list and shows a warning asking for search conditions,
            // and no search is run.
            if (!query.IsValid())
            {
                listPostsDiv.Visible = false;
                statusMessage.Visible = true;
                statusMessage.MessageType = StatusMessageType.Warning ;
                statusMessage.Text = "请填写您的搜索条件，再进行搜索";
                return;
            }

            // Pages hold ten results, and the pager's PageIndex picks which page the provider
            // returns. The same PageSize is handed back to the pager so its page count matches,
            // e.g. 35 hits give four pages.
            query.PageSize = 10;
            query.PageIndex = pager.PageIndex;

            TunyNet.Data.Utils.SearchResultDataSet<SpaceBuilder.Posts.Components.PostSearchItem> results = SpaceBuilder.Posts.Providers.PostSearchProvider.Instance().Search(query);
            postsRepeater.DataSource = results.Records;
            postsRepeater.DataBind();

            // With hits, the hint shows the total and the search time. With none, the
            // empty-results panel replaces the list and the pager gets no totals.
            if (results.TotalRecords > 0)
            {
                searchHint.Text = "约有 <span class='stress'>" + results.TotalRecords + " </span>个文章满足搜索条件，搜索用时 " + results.SearchDuration + " 秒";
                pager.TotalRecords = results.TotalRecords;
                pager.PageSize = query.PageSize;
            }
            else
            {               
                noResultsDiv.Visible = true;
                listPostsDiv.Visible = false;
            }
        }        

        private void PostsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows have no post to show.
            if ((e.Item.ItemType != ListItemType.Item) && (e.Item.ItemType != ListItemType.AlternatingItem)) return;

            SpaceBuilder.Posts.Components.PostSearchItem post = e.Item.DataItem as SpaceBuilder.Posts.Components.PostSearchItem;
            if (post == null) return;

            HyperLink subject = e.Item.FindControl("Subject") as HyperLink;
            if (subject != null)
            {
                subject.Text = post.Subject;
                // The link gets an absolute main-site URL and a new-window target only when the
                // item has a URL; otherwise only the text is set.
                if (!TunyNet.Utils.ValueHelper.IsNullOrEmpty(post.PostUrl)) { subject.NavigateUrl = Globals.FullPathForMainSite(post.PostUrl); subject.Attributes["target"] = "_blank"; }
            }

            Literal body = e.Item.FindControl("Body") as Literal;
            if(body != null) body.Text = post.Body;

            HyperLink author = e.Item.FindControl("Author") as HyperLink;
            if (author != null)
            {
                // The author name is HTML-encoded before it is displayed.
                author.Text = HttpUtility.HtmlEncode(post.Author);
                if (!TunyNet.Utils.ValueHelper.IsNullOrEmpty(post.UserProfileUrl)) { author.NavigateUrl = Globals.FullPathForMainSite(post.UserProfileUrl); author.Attributes["target"] = "_blank"; }
            }

            Literal lastUpdatedDate = e.Item.FindControl("LastUpdatedDate") as Literal;
            if (lastUpdatedDate != null) lastUpdatedDate.Text = Formatter.FormatDate(post.LastUpdatedDate);

            HyperLink sectionName = e.Item.FindControl("SectionName") as HyperLink;
            // The section link is filled only when the post has a section name.
            if (sectionName != null && !TunyNet.Utils.ValueHelper.IsNullOrEmpty(post.SectionName))
            {
                sectionName.Text = post.SectionName;
                if (!TunyNet.Utils.ValueHelper.IsNullOrEmpty(post.SectionUrl)) { sectionName.NavigateUrl = Globals.FullPathForMainSite(post.SectionUrl); sectionName.Attributes["target"] = "_blank"; }
            }

            Literal tags = e.Item.FindControl("Tags") as Literal;
            if (tags != null && post.Tags != null)
            {
                // Each tag becomes a new-window link to the posts listed under that tag, with the
                // URL attribute-encoded and the tag HTML-encoded. The text is appended, so tags
                // "a" and "b" give two links, each followed by a space.
                for (int i = 0; i < post.Tags.Length; i++)
                {
                    tags.Text += string.Format("<a href='{0}' target='_blank'>{1}</a> ", HttpUtility.HtmlAttributeEncode(Globals.FullPathForMainSite(ChannelUrls.Instance().ListWebLogPostsByTag(post.Tags[i]))), HttpUtility.HtmlEncode(post.Tags[i]));
                }
            }
        }
    }
}
