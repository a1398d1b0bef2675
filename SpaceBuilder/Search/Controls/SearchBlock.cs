/*
 * Renders a templated search box whose type list follows the site's feature switches, and turns a
 * submitted keyword into a redirect to the matching results page. OnInit picks the skin,
 * AttachChildControls looks up the skin's controls by ID and wires the button, and OnLoad fills
 * the type list on the first request only. On click, the chosen type selects a query model that
 * produces the query string and decides validity. A valid query goes to the channel's results URL,
 * and an invalid one goes to the search home page for that type.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Forums;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Galleries;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Blogs;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Files;
using SpaceBuilder.Files.Components;
using SpaceBuilder.Bookmarks;
using SpaceBuilder.Bookmarks.Components;
using SpaceBuilder.Clubs;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Events;
using SpaceBuilder.Events.Components;
using TunyNet.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Search.Controls
{
    public class SearchBlock : SpaceBuilder.Controls.BaseClasses.TemplatedWebControl
    {
        private SBContext wlContext = SBContext.Current;
        private TextBox keyword;
        private DropDownList searchTypeDDL;
        private Button searchButton;

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.ExternalSkinFileName = "/Searchs/Skin-SearchBlock.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            base.OnInit(e);
        }

        #region 提取子控件
        /// <summary>
        /// The skin must contain a TextBox "Keyword", a DropDownList "SearchTypeDDL" and a Button
        /// "SearchButton"; a missing or differently typed control leaves its field null, and a null
        /// searchButton makes the event hookup throw.
        /// </summary>
        protected override void AttachChildControls()
        {
            keyword = this.FindControl("Keyword") as TextBox;
            searchTypeDDL = this.FindControl("SearchTypeDDL") as DropDownList;
            searchButton = this.FindControl("SearchButton") as Button;

            searchButton.Click+=new EventHandler(SearchButton_Click);
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Ensures AttachChildControls has run, so searchTypeDDL is set before the list is
            // filled.
            this.EnsureChildControls();

            // Items are built only on the first request; on a postback the list comes back from
            // view state, which keeps the user's selection for the click handler.
            if(!this.Page.IsPostBack)
            {
                // Each item's value is the FullTextSearchType cast to int as text, which
                // SearchButton_Click parses back. With Blog and Forum enabled, for example, the
                // list holds two entries in the order they are added below.
                searchTypeDDL.Items.Clear();

                if (SBConfiguration.Instance().EnableSNS)
                    searchTypeDDL.Items.Add(new ListItem("会员", ((int)FullTextSearchType.Person).ToString()));
                if (SBConfiguration.Instance().EnableBlog)
                    searchTypeDDL.Items.Add(new ListItem("博客", ((int)FullTextSearchType.Blog).ToString()));
                if (SBConfiguration.Instance().EnableGallery)
                    searchTypeDDL.Items.Add(new ListItem("图片",((int)FullTextSearchType.Gallery).ToString()));
                if (SBConfiguration.Instance().EnableFileGallery)
                    searchTypeDDL.Items.Add(new ListItem("文件", ((int)FullTextSearchType.File).ToString()));
                if (SBConfiguration.Instance().EnableBookmark)
                    searchTypeDDL.Items.Add(new ListItem("网摘", ((int)FullTextSearchType.Bookmark).ToString()));
                // The forum entry appears when either forums or clubs are enabled, so enabling
                // clubs alone still offers both the forum and the club entries.
                if (SBConfiguration.Instance().EnableForum || SBConfiguration.Instance().EnableClub)
                    searchTypeDDL.Items.Add(new ListItem("论坛", ((int)FullTextSearchType.Forum).ToString()));
                if (SBConfiguration.Instance().EnableEvent)
                    searchTypeDDL.Items.Add(new ListItem("活动", ((int)FullTextSearchType.Event).ToString()));
                if (SBConfiguration.Instance().EnableClub)
                    searchTypeDDL.Items.Add(new ListItem("圈子", ((int)FullTextSearchType.Club).ToString()));
            }
        }

        #region 搜索按钮
        protected void SearchButton_Click(object sender, EventArgs e)
        {
            string queryString;
            bool validQuery = false;
            // Assumes the list has at least one item; with every feature disabled SelectedValue
            // has no number to parse.
            FullTextSearchType searchType = (FullTextSearchType)Int32.Parse(searchTypeDDL.SelectedValue);

            if (searchType == FullTextSearchType.Person)
            {
                PersonUserFullTextQuery personQuery = new PersonUserFullTextQuery();
                personQuery.NameKeyword = keyword.Text.Trim();
                queryString = personQuery.ConvertToQueryString();
                validQuery = personQuery.IsValid();
            }
            else if (searchType == FullTextSearchType.Bookmark)
            {
                BookmarkFullTextQuery queryModel = new BookmarkFullTextQuery();
                queryModel.Keyword = keyword.Text.Trim();
                queryString = queryModel.ConvertToQueryString();
                validQuery = queryModel.IsValid();
            }
            else if (searchType == FullTextSearchType.Event)
            {
                EventQuery queryModel = new EventQuery();
                queryModel.EventNameFilter = keyword.Text.Trim();
                queryString = queryModel.ConvertToQueryString();
                // Event and club queries count as valid only when their name filter is non-empty,
                // rather than through an IsValid call.
                validQuery = !ValueHelper.IsNullOrEmpty(queryModel.EventNameFilter);
            }
            else if (searchType == FullTextSearchType.Club)
            {
                ClubQuery queryModel = new ClubQuery();
                // This runs before the keyword is assigned, so the typed name is what ends up in
                // ClubNameFilter whatever the call loaded.
                queryModel.ConvertFromQueryString();
                queryModel.ClubNameFilter = keyword.Text.Trim();
                queryString = queryModel.ConvertToQueryString();
                validQuery = !ValueHelper.IsNullOrEmpty(queryModel.ClubNameFilter);
            }
            else
            {
                // Blog, Gallery, File and Forum all share the post query, told apart by
                // FullTextSearchType.
                PostFullTextQuery postQuery = new PostFullTextQuery();
                postQuery.FullTextSearchType = searchType;
                postQuery.PostKeyword = keyword.Text.Trim();
                queryString = postQuery.ConvertToQueryString();
                validQuery = postQuery.IsValid();
            }

            string resultsUrl;
            if (validQuery)
            {
                // Each type appends its query string after "?" to its channel's results page; the
                // default branch sends any other type to blog results.
                switch (searchType)
                {
                    case FullTextSearchType.Forum:
                        resultsUrl = ChannelUrls.Instance().ForumSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Blog:
                        resultsUrl = ChannelUrls.Instance().BlogSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Gallery:
                        resultsUrl = ChannelUrls.Instance().PhotoSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.File:
                        resultsUrl = ChannelUrls.Instance().FileSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Bookmark:
                        resultsUrl = ChannelUrls.Instance().BookmarkSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Event:
                        resultsUrl = ChannelUrls.Instance().EventSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Club:
                        resultsUrl = ChannelUrls.Instance().ClubSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Person:
                        resultsUrl = ChannelUrls.Instance().FriendSearchResults() + "?" + queryString;
                        break;
                    default:
                        resultsUrl = ChannelUrls.Instance().BlogSearchResults() + "?" + queryString;
                        break;
                }
            }
            else
            {
                // An invalid query, such as a blank keyword, skips the query string and lands on
                // that type's search home.
                resultsUrl = ChannelUrls.Instance().SearchHome(searchType);
            }
            // Passing true ends the current response, so nothing runs after the redirect.
            this.Context.Response.Redirect(resultsUrl, true);
        }
        #endregion

    }
}
