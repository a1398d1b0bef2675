/*
 * Renders a news-channel search box from a skin and turns the entered keyword into a redirect to
 * the news search results page. On first load it refills the box from the current query string,
 * but only when that query is a post full-text search. On click it builds a fresh query and
 * redirects with it.
 */
#region

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Components;

#endregion

namespace SpaceBuilder.Web.Controls
{
    /// <summary>
    /// 资讯频道搜索
    /// </summary>
    public class ChanneNewsSearchBlock : TemplatedWebControl
    {
        private TextBox postKeyword;
        private Button searchButton;

        protected override void OnInit(EventArgs e)
        {
            // A null SkinName falls back to the default news search skin; any other value is used
            // as the skin path.
            if (SkinName == null)
                this.ExternalSkinFileName = "News/Skin-ChannelNewsSearchBlock.ascx";
            else
                this.ExternalSkinFileName = SkinName;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();
            if (!Page.IsPostBack)
            {
                PostFullTextQuery query = new PostFullTextQuery();
                // The query is read back from the current URL so a results page shows the keyword
                // it was searched with.
                query.ConvertFromQueryString();
                if (query.FullTextSearchType == FullTextSearchType.PostFullText)
                    this.postKeyword.Text = query.PostKeyword;
            }
        }

        protected override void AttachChildControls()
        {
            this.postKeyword = this.FindControl("PostKeyword") as TextBox;
            this.searchButton = this.FindControl("SearchButton") as Button;
            this.searchButton.Click += new EventHandler(SearchButton_Click);
        }

        protected void SearchButton_Click(object sender, EventArgs e)
        {
            PostFullTextQuery query = new PostFullTextQuery();
            query.FullTextSearchType = FullTextSearchType.PostFullText;
            query.PostKeyword = this.postKeyword.Text;

            string url = Globals.FullPathForSearchSite(ChannelUrls.Instance().NewsSearchResults() +"?" +query.ConvertToQueryString());
            // Passing true ends the current response after the redirect, so no further page
            // processing runs.
            this.Context.Response.Redirect(url, true);
        }
    }
}
