/*
 * Provides a skinned keyword box and button that send a post search, scoped to the current club,
 * to the site's forum search results page. AttachChildControls finds PostKeyword and SearchButton
 * in the skin and wires the click. The click handler turns the keyword, club ID and
 * SearchTypeInFullText into a query string and redirects to the results page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TunyNet.Utils;
using SpaceBuilder.Components;

using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 帖子搜索
    /// </summary>
    public class ClubSearch : ClubDomainThemedControl
    {
        public ClubSearch()
        {
            // Falls back to the default skin only when no SkinName was configured.
            if (this.SkinName == null)
                this.SkinName = "Skin-ClubSearch.ascx";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Child controls are created during load so the button's Click handler is attached
            // before postback events are raised.
            this.EnsureChildControls();
        }

        /// <summary>
        /// 附加子控件
        /// </summary>
        protected override void AttachChildControls()
        {
            this.postKeyword = this.FindControl("PostKeyword") as TextBox;
            this.searchButton = this.FindControl("SearchButton") as Button;

            if (this.searchButton != null)
            {
                this.searchButton.Click += new EventHandler(SearchButton_Click);
            }
        }

        protected void SearchButton_Click(object sender, EventArgs e)
        {
            PostFullTextQuery query = new PostFullTextQuery();
            query.ClubID = this.CurrentClub.ClubID;
            query.FullTextSearchType = this.searchTypeInFullText;
            query.PostKeyword = this.postKeyword.Text;

            // The query string follows a literal "?" after the forum search results path, and
            // FullPathForSearchSite makes the URL absolute; Redirect with true ends the current
            // response.
            string redirectUrl = Globals.FullPathForSearchSite(ChannelUrls.Instance().ForumSearchResults() + "?" + query.ConvertToQueryString());
            this.Context.Response.Redirect(redirectUrl, true);
        }

        /// <summary>
        /// 检索操作类型
        /// </summary>
        private FullTextSearchType searchTypeInFullText = FullTextSearchType.Default;
        public FullTextSearchType SearchTypeInFullText
        {
            get { return this.searchTypeInFullText; }
            set { this.searchTypeInFullText = value; }
        }

        /// <summary>
        /// 搜索关键词
        /// </summary>
        private TextBox postKeyword;

        /// <summary>
        /// 搜索按扭
        /// </summary>
        private Button searchButton;
    }
}
