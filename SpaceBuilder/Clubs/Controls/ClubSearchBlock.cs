/*
 * Renders a search form for the current club and, on submit, turns the typed keyword into a
 * full-text post query limited to that club. It then redirects the browser to the forum search
 * results page. The skin supplies a PostKeyword text box and a SearchButton. AttachChildControls
 * wires the button's Click to SearchButton_Click, and SearchTypeInFullText sets the kind of search
 * sent along with the keyword.
 */
namespace SpaceBuilder.Clubs.Controls
{
    using System;
    using System.Data.Common;
    using System.Drawing.Design;
    using System.Resources;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Xml.XPath;
    using SpaceBuilder.Clubs;
    using SpaceBuilder.Clubs.Components;
    using SpaceBuilder.Clubs.Configuration;
    using SpaceBuilder.Clubs.Controls;
    using SpaceBuilder.Clubs.Providers;
    using SpaceBuilder.Communications.Components;
    using SpaceBuilder.Configuration;
    using SpaceBuilder.Controls.BaseClasses;
    using SpaceBuilder.Controls.Utils;
    using SpaceBuilder.Files.Components;
    using SpaceBuilder.Forums.Components;
    using SpaceBuilder.Friends.Components;
    using SpaceBuilder.Galleries.Components;
    using SpaceBuilder.Posts.Components;
    using SpaceBuilder.Utils;
    using TunyNet.Data.Utils;
    using TunyNet.Web.UI;

    /// <summary>
    /// 全文搜索表单控件
    /// </summary>
    public class ClubSearchBlock : SpaceBuilder.Clubs.Controls.ClubDomainThemedControl
    {
        public ClubSearchBlock()
        {
            // Falls back to the default skin only when no skin name has been set yet.
            if (SkinName == null)
            {
                SkinName = @"Skin-ClubSearchBlock.ascx";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // EnsureChildControls runs AttachChildControls, so the button's Click handler is
            // hooked before postback events are raised later in the page cycle.
            EnsureChildControls();
        }

        private System.Web.UI.WebControls.TextBox postKeyword;
        private System.Web.UI.WebControls.Button searchButton;

        protected override void AttachChildControls()
        {
            postKeyword = FindControl("PostKeyword") as TextBox;
            searchButton = FindControl("SearchButton") as Button;

            if (searchButton != null)
            {
                searchButton.Click += new EventHandler(SearchButton_Click);
            }
        }

        protected void SearchButton_Click(object sender, EventArgs e)
        {
            // The query is built fresh from the posted text box on each click.
            // ConvertToQueryString serializes the club ID, search type and keyword onto the
            // results URL.
            Posts.Components.PostFullTextQuery postFullTextQuery;
            postFullTextQuery = new Posts.Components.PostFullTextQuery();
            postFullTextQuery.ClubID = CurrentClub.ClubID;
            postFullTextQuery.FullTextSearchType = searchTypeInFullText;
            postFullTextQuery.PostKeyword = postKeyword.Text;

            string redirectUrl = SpaceBuilder.Components.Globals.FullPathForSearchSite(
                SpaceBuilder.Components.ChannelUrls.Instance().ForumSearchResults()
                + "?"
                + postFullTextQuery.ConvertToQueryString());

            // Passing true ends the response, so no further page processing runs after the
            // redirect.
            Context.Response.Redirect(redirectUrl, true);
        }

        /// <summary>
        /// Searches all content until SearchTypeInFullText is set.
        /// </summary>
        private SpaceBuilder.Components.FullTextSearchType searchTypeInFullText = SpaceBuilder.Components.FullTextSearchType.All;

        /// <summary>
        /// 获取或设置在所有内容中的搜索类型
        /// </summary>
        public SpaceBuilder.Components.FullTextSearchType SearchTypeInFullText
        {
            get { return searchTypeInFullText; }
            set { searchTypeInFullText = value; }
        }
    }
}
