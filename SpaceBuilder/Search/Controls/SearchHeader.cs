/*
 * Renders a search bar and turns its input into a redirect to a search results page. On the first
 * request it reads the search category from the query string, hides category tabs for site
 * features that are turned off, marks the active tab and refills the keyword box from the current
 * query. It also builds a scope list of all items, my items, another user's items or a club's
 * items. On postback a category link sets SearchType and reuses the search button handler. That
 * handler merges the chosen scope and keyword into a query rebuilt from the current URL, then
 * redirects to the results page for the category, or to the search home when the query is not
 * valid.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using TunyNet.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Configuration;
using SpaceBuilder.Controls.BaseClasses;

namespace SpaceBuilder.Search.Controls
{
    /// <summary>
    /// Relies on an external skin that supplies the child controls looked up by ID in
    /// AttachChildControls; SearchType is the state shared between loading and the click handlers.
    /// </summary>
    public class SearchHeader : TemplatedWebControl
    {
        /// <summary>
        /// Wrappers around each category tab; BindData hides them for disabled features and gives
        /// the active one the "selected" class.
        /// </summary>
        private HtmlContainerControl searchNewsButtonBlock;
        private HtmlContainerControl searchMemberButtonBlock;
        private HtmlContainerControl searchBlogButtonBlock;
        private HtmlContainerControl searchPhotoButtonBlock;
        private HtmlContainerControl searchBookmarkButtonBlock;
        private HtmlContainerControl searchFileButtonBlock;
        private HtmlContainerControl searchForumButtonBlock;
        private HtmlContainerControl searchEventButtonBlock;
        private HtmlContainerControl searchClubButtonBlock;

        /// <summary>
        /// Category links; each handler switches SearchType and then runs the same search as the
        /// search button, so the typed keyword carries over to the new category.
        /// </summary>
        private LinkButton searchNewButton;
        private LinkButton searchMemberButton;
        private LinkButton searchBlogButton;
        private LinkButton searchForumButton;
        private LinkButton searchPhotoButton;
        private LinkButton searchFileButton;
        private LinkButton searchBookmarkButton;
        private LinkButton searchEventButton;
        private LinkButton searchClubButton;

        /// <summary>
        /// Keyword box read by every search handler and refilled from the URL by BindData.
        /// </summary>
        private TextBox postKeyword;
        private Button searchButton;
        /// <summary>
        /// Scope choices whose item values encode the scope: "-1" for everything, "my:&lt;id&gt;"
        /// for the current user, "u:&lt;id&gt;" for another user, "c:&lt;id&gt;" for a club;
        /// SearchButton_Click parses these prefixes back.
        /// </summary>
        private RadioButtonList searchScope;

        /// <summary>
        /// Captured once when the control is constructed and used to read query string values.
        /// </summary>
        private SBContext wlContext = SBContext.Current;
        /// <summary>
        /// Stays Blog when the URL gives no positive SearchType and no tab has been clicked.
        /// </summary>
        private FullTextSearchType _searchType = FullTextSearchType.Blog;


        /// <summary>
        /// Uses the default search header skin unless a SkinName was set; the path is assigned
        /// before base.OnInit runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                ExternalSkinFileName = "/Searchs/Skin-SearchHeader.ascx";
            else
                ExternalSkinFileName = SkinName;

            base.OnInit(e);
        }

        /// <summary>
        /// The skin must contain every link button and the search button with these IDs and types;
        /// an "as" cast that finds nothing yields null, and wiring its Click handler then throws.
        /// </summary>
        protected override void AttachChildControls()
        {
            searchNewsButtonBlock = FindControl("SearchNewsButtonBlock") as HtmlContainerControl;
            searchMemberButtonBlock = FindControl("SearchMemberButtonBlock") as HtmlContainerControl;
            searchBlogButtonBlock = FindControl("SearchBlogButtonBlock") as HtmlContainerControl;
            searchPhotoButtonBlock = FindControl("SearchPhotoButtonBlock") as HtmlContainerControl;
            searchBookmarkButtonBlock = FindControl("SearchBookmarkButtonBlock") as HtmlContainerControl;
            searchFileButtonBlock = FindControl("SearchFileButtonBlock") as HtmlContainerControl;
            searchForumButtonBlock = FindControl("SearchForumButtonBlock") as HtmlContainerControl;
            searchEventButtonBlock = FindControl("SearchEventButtonBlock") as HtmlContainerControl;
            searchClubButtonBlock = FindControl("SearchClubButtonBlock") as HtmlContainerControl;

            searchNewButton = FindControl("SearchNewsButton") as LinkButton;
            searchNewButton.Click += new EventHandler(searchNewButton_Click);
            searchBlogButton = FindControl("SearchBlogButton") as LinkButton;
            searchBlogButton.Click += new EventHandler(SearchBlogButton_Click);
            searchForumButton = FindControl("SearchForumButton") as LinkButton;
            searchForumButton.Click += new EventHandler(SearchForumButton_Click);
            searchPhotoButton = FindControl("SearchPhotoButton") as LinkButton;
            searchPhotoButton.Click += new EventHandler(SearchPhotoButton_Click);
            searchFileButton = FindControl("SearchFileButton") as LinkButton;
            searchFileButton.Click += new EventHandler(SearchFileButton_Click);
            searchBookmarkButton = FindControl("SearchBookmarkButton") as LinkButton;
            searchBookmarkButton.Click += new EventHandler(SearchBookmarkButton_Click);
            searchMemberButton = FindControl("SearchMemberButton") as LinkButton;
            searchMemberButton.Click += new EventHandler(SearchMemberButton_Click);
            searchEventButton = FindControl("SearchEventButton") as LinkButton;
            searchEventButton.Click += new EventHandler(SearchEventButton_Click);
            searchClubButton = FindControl("SearchClubButton") as LinkButton;
            searchClubButton.Click += new EventHandler(SearchClubButton_Click);

            postKeyword = FindControl("PostKeyword") as TextBox;
            searchButton = FindControl("SearchButton") as Button;
            searchButton.Click += new EventHandler(SearchButton_Click);
            searchScope = FindControl("SearchScope") as RadioButtonList;
        }

        /// <summary>
        /// Runs on every request, including postbacks, so SearchType is taken from the URL before
        /// any click handler runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Makes sure AttachChildControls has filled the fields before BindData or the handlers
            // use them.
            EnsureChildControls();

            // Only positive values override the default; a missing value (-1) or 0 keeps Blog, so
            // an enum member with value 0 cannot be picked through the URL.
            if (wlContext.GetIntFromQueryString("SearchType", -1) > 0)
                SearchType = (FullTextSearchType)wlContext.GetIntFromQueryString("SearchType", -1);

            // Tab visibility, the keyword text and the scope items are built only on the first
            // request; on postback the list items come back from view state.
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        protected void BindData()
        {
            // Adds the site name followed by the search caption to the page title.
            SpaceBuilder.Controls.Header.AddTitle(Globals.SiteName + "搜索", this.Context);

            //控制搜索栏目
            if (!SBConfiguration.Instance().EnableNews)
                searchNewsButtonBlock.Visible = false;
            // Each disabled feature hides its tab; enabled ones keep whatever visibility the skin
            // gives them.
            if (!SBConfiguration.Instance().EnableSNS)
                searchMemberButtonBlock.Visible = false;
            if (!SBConfiguration.Instance().EnableBlog)
                searchBlogButtonBlock.Visible = false;
            if (!SBConfiguration.Instance().EnableGallery)
                searchPhotoButtonBlock.Visible = false;
            if (!SBConfiguration.Instance().EnableFileGallery)
                searchFileButtonBlock.Visible = false;
            if (!SBConfiguration.Instance().EnableBookmark)
                searchBookmarkButtonBlock.Visible = false;
            // The forum tab stays visible while either forums or clubs are enabled.
            if (!SBConfiguration.Instance().EnableForum && !SBConfiguration.Instance().EnableClub)
                searchForumButtonBlock.Visible = false;
            if (!SBConfiguration.Instance().EnableEvent)
                searchEventButtonBlock.Visible = false;
            if (!SBConfiguration.Instance().EnableClub)
                searchClubButtonBlock.Visible = false;


            // Caption inserted into every scope item's text; it stays null for a type not listed
            // below, and string.Format then prints nothing in its place.
            string searchLabel = null;
            // Marks the active tab by replacing its class attribute with "selected".
            switch (SearchType)
            {
                case FullTextSearchType.News:
                    searchNewsButtonBlock.Attributes["class"] = "selected";
                    searchLabel = "资讯";
                    break;
                case FullTextSearchType.Blog:
                    searchBlogButtonBlock.Attributes["class"] = "selected";
                    searchLabel = "博客";
                    break;
                case FullTextSearchType.Bookmark:
                    searchBookmarkButtonBlock.Attributes["class"] = "selected";
                    searchLabel = "网摘";
                    break;
                case FullTextSearchType.Club:
                    searchClubButtonBlock.Attributes["class"] = "selected";
                    searchLabel = "圈子";
                    break;
                case FullTextSearchType.Event:
                    searchEventButtonBlock.Attributes["class"] = "selected";
                    searchLabel = "活动";
                    break;
                case FullTextSearchType.File:
                    searchFileButtonBlock.Attributes["class"] = "selected";
                    searchLabel = "文件";
                    break;
                case FullTextSearchType.Forum:
                    searchForumButtonBlock.Attributes["class"] = "selected";
                    searchLabel = "论坛";
                    break;
                case FullTextSearchType.Gallery:
                    searchPhotoButtonBlock.Attributes["class"] = "selected";
                    searchLabel = "相册";
                    break;
                case FullTextSearchType.Member:
                    searchMemberButtonBlock.Attributes["class"] = "selected";
                    searchLabel = "朋友";
                    break;
            }

            // Puts the keyword from the current URL back into the box, using the query class of
            // each category; Member has no case here, so its box stays empty.
            switch (SearchType)
            {
                case FullTextSearchType.Forum:
                case FullTextSearchType.Blog:
                case FullTextSearchType.Gallery:
                case FullTextSearchType.File:
                case FullTextSearchType.News:
                    SpaceBuilder.Posts.Components.PostFullTextQuery query = new Posts.Components.PostFullTextQuery();
                    query.ConvertFromQueryString();
                    this.postKeyword.Text = query.PostKeyword;
                    break;
                case FullTextSearchType.Bookmark:
                    SpaceBuilder.Bookmarks.Components.BookmarkFullTextQuery bookmarkQuery = new Bookmarks.Components.BookmarkFullTextQuery();
                    bookmarkQuery.ConvertFromQueryString();
                    this.postKeyword.Text = bookmarkQuery.Keyword;
                    break;
                case FullTextSearchType.Event:
                    SpaceBuilder.Events.Components.EventQuery eventQuery = new Events.Components.EventQuery();
                    eventQuery.ConvertFromQueryString();
                    this.postKeyword.Text = eventQuery.EventNameFilter;
                    break;
                case FullTextSearchType.Club:
                    SpaceBuilder.Clubs.Components.ClubQuery clubQuery = new Clubs.Components.ClubQuery();
                    clubQuery.ConvertFromQueryString();
                    this.postKeyword.Text = clubQuery.ClubNameFilter;
                    break;
                default:
                    break;
            }

            /**
             * 
             * 绑定搜索范围
             * 
             */
            if (SearchType == FullTextSearchType.Bookmark)
            {
                //网摘，搜索范围：全部/我的/某人的
                Bookmarks.Components.BookmarkFullTextQuery q = new Bookmarks.Components.BookmarkFullTextQuery();
                // Parsed only to learn the current user filter and the scope user from the URL.
                q.ConvertFromQueryString();

                // A signed-in user gets "all" (selected by default) and "mine"; "mine" is also
                // marked selected when the URL already filters on that user.
                if (!SBContext.Current.User.IsAnonymous)
                {
                    this.searchScope.Visible = true;
                    ListItem searchScopeAll = new ListItem(string.Format("搜索所有{0}", searchLabel), "-1");
                    searchScopeAll.Selected = true;
                    this.searchScope.Items.Add(searchScopeAll);

                    ListItem searchScopeMe = new ListItem(string.Format("搜索我的{0}", searchLabel), "my:" + SBContext.Current.User.UserID.ToString());
                    if (q.UserID == SBContext.Current.User.UserID)
                        searchScopeMe.Selected = true;
                    this.searchScope.Items.Add(searchScopeMe);
                }

                // A scope user from the URL other than the current user adds a "u:" item. For an
                // anonymous visitor the list is still hidden, so "all" is added first; the list
                // then starts with "all" in both cases.
                if (q.SearchScopeUserID > 0 && q.SearchScopeUserID != SBContext.Current.User.UserID)
                {
                    if (!this.searchScope.Visible)
                    {
                        this.searchScope.Visible = true;
                        ListItem searchScopeAll = new ListItem(string.Format("搜索所有{0}", searchLabel), "-1");
                        searchScopeAll.Selected = true;
                        this.searchScope.Items.Add(searchScopeAll);
                    }

                    // A user that is not found or is anonymous adds no item, leaving only the
                    // items already present.
                    SpaceBuilder.Components.User u = Users.GetUser(q.SearchScopeUserID, false);
                    if (u != null && !u.IsAnonymous)
                    {
                        ListItem searchScopeOther = new ListItem(string.Format("搜索{0}的{1}", u.DisplayName, searchLabel), "u:" + u.UserID.ToString());
                        if (q.UserID == u.UserID)
                            searchScopeOther.Selected = true;
                        this.searchScope.Items.Add(searchScopeOther);
                    }
                }
            }
            else if (SearchType != FullTextSearchType.Event
                && SearchType != FullTextSearchType.Club)
            {
                //搜索范围为:全部/我的/某人的/某圈子的
                Posts.Components.PostFullTextQuery q = new Posts.Components.PostFullTextQuery();
                // Posts query shared by forum, blog, gallery, file and news; it also carries a
                // club scope.
                q.ConvertFromQueryString();

                if (!SBContext.Current.User.IsAnonymous)
                {
                    this.searchScope.Visible = true;
                    ListItem searchScopeAll = new ListItem(string.Format("搜索所有{0}", searchLabel), "-1");
                    searchScopeAll.Selected = true;
                    this.searchScope.Items.Add(searchScopeAll);

                    ListItem searchScopeMe = new ListItem(string.Format("搜索我的{0}", searchLabel), "my:" + SBContext.Current.User.UserID.ToString());
                    if (q.UserID == SBContext.Current.User.UserID)
                        searchScopeMe.Selected = true;
                    this.searchScope.Items.Add(searchScopeMe);
                }

                // News hides the list after the "all" and "mine" items were added; a user or club
                // scope from the URL below can make it visible again.
                if (SearchType == FullTextSearchType.News)
                    this.searchScope.Visible = false;

                //如果URL query string中指定了搜索范围
                if (q.SearchScopeUserID > 0 && q.SearchScopeUserID != SBContext.Current.User.UserID)
                {
                    // Same pattern as bookmarks: the list is shown with a leading "all" item
                    // before the scoped item is added.
                    if (!this.searchScope.Visible)
                    {
                        this.searchScope.Visible = true;
                        ListItem searchScopeAll = new ListItem(string.Format("搜索所有{0}", searchLabel), "-1");
                        searchScopeAll.Selected = true;
                        this.searchScope.Items.Add(searchScopeAll);
                    }

                    SpaceBuilder.Components.User u = Users.GetUser(q.SearchScopeUserID, false);
                    if (u != null && !u.IsAnonymous)
                    {
                        ListItem searchScopeOther = new ListItem(string.Format("搜索{0}的{1}", u.DisplayName, searchLabel), "u:" + u.UserID.ToString());
                        if (q.UserID == u.UserID)
                            searchScopeOther.Selected = true;
                        this.searchScope.Items.Add(searchScopeOther);
                    }
                }

                //如果URL query string中指定了搜索范围
                if (q.SearchScopeClubID > 0)
                {
                    // A club scope from the URL adds a "c:" item, shown even for anonymous
                    // visitors.
                    if (!this.searchScope.Visible)
                    {
                        this.searchScope.Visible = true;
                        ListItem searchScopeAll = new ListItem(string.Format("搜索所有{0}", searchLabel), "-1");
                        searchScopeAll.Selected = true;
                        this.searchScope.Items.Add(searchScopeAll);
                    }

                    // A club that is not found adds nothing; its name is passed through
                    // StringUtils.Trim with 20 before it goes into the item text.
                    SpaceBuilder.Clubs.Components.Club c = Clubs.Components.Clubs.GetClub(q.SearchScopeClubID);
                    if (c != null)
                    {
                        ListItem searchScopeOther = new ListItem(string.Format("搜索{0}的{1}", StringUtils.Trim(c.ClubName, 20), searchLabel), "c:" + c.ClubID.ToString());
                        // The club item is preselected only when the URL already filters on that
                        // club.
                        if (q.ClubID == c.ClubID)
                            searchScopeOther.Selected = true;

                        this.searchScope.Items.Add(searchScopeOther);
                    }
                }
            }
        }

        /// <summary>
        /// 查询按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void SearchButton_Click(object sender, EventArgs e)
        {
            // -1 means "not chosen" for every id below; only positive values are applied to the
            // query later.
            int searchMineUserID = -1;
            int searchOtherUserID = -1;
            int searchOtherClubID = -1;

            int otherUserID = -1;
            int clubID = -1;
            bool isGlobalSearch = false;

            // A hidden list, for example for events and clubs, leaves every scope at -1 and
            // isGlobalSearch false.
            if (searchScope.Visible)
            {
                // "my:" counts only when it is selected. "u:" and "c:" items are always recorded
                // as scope so the option is kept in the new URL, and they also become filters when
                // selected. Example: items "-1", "my:12", "u:34" with "u:34" selected give
                // searchMineUserID -1, searchOtherUserID 34 and otherUserID 34.
                foreach (ListItem searchScopeItem in searchScope.Items)
                {
                    //搜索我的
                    if (searchScopeItem.Value.StartsWith("my:") && searchScopeItem.Selected)
                    {
                        try
                        {
                            // A value that does not parse is ignored by the empty catch and leaves
                            // the id at -1.
                            searchMineUserID = int.Parse(searchScopeItem.Value.Split(':')[1]);
                        }
                        catch
                        { }
                    }

                    //搜索其他用户
                    if (searchScopeItem.Value.StartsWith("u:"))
                    {
                        try
                        {
                            int searchUserID = int.Parse(searchScopeItem.Value.Split(':')[1]);

                            searchOtherUserID = searchUserID;

                            if (searchScopeItem.Selected)
                                otherUserID = searchUserID;
                        }
                        catch
                        { }
                    }

                    //搜索指定的圈子
                    if (searchScopeItem.Value.StartsWith("c:"))
                    {
                        try
                        {
                            int searchClubID = int.Parse(searchScopeItem.Value.Split(':')[1]);

                            searchOtherClubID = searchClubID;

                            if (searchScopeItem.Selected)
                                clubID = searchClubID;
                        }
                        catch
                        { }
                    }
                }

                // Choosing the "-1" item clears the user and club filters later, while the scope
                // ids collected above are still written to the URL.
                if (searchScope.SelectedValue == "-1")
                {
                    isGlobalSearch = true;
                }
            }


            // Each branch rebuilds its query from the current URL, so parameters the form does not
            // touch are carried into the new URL.
            string queryString = null;
            bool isValid = false;
            if (SearchType == FullTextSearchType.Bookmark)
            {
                // Bookmarks support user scopes but no club scope.
                SpaceBuilder.Bookmarks.Components.BookmarkFullTextQuery q = new Bookmarks.Components.BookmarkFullTextQuery();
                q.ConvertFromQueryString();

                q.Keyword = postKeyword.Text.Trim();
                //如果搜索某人的或我的，设置搜索UserID
                if (otherUserID > 0)
                    q.UserID = otherUserID;
                // Assigned after the other-user id, so "mine" wins if both were somehow set.
                if (searchMineUserID > 0)
                    q.UserID = searchMineUserID;
                //如果搜索其他用户的，设置搜索范围
                if (searchOtherUserID > 0)
                    q.SearchScopeUserID = searchOtherUserID;
                // Global search resets the user filter last, overriding both assignments above.
                if (isGlobalSearch)
                    q.UserID = -1;

                queryString = q.ConvertToQueryString();
                isValid = q.IsValid();
            }
            else if (SearchType == FullTextSearchType.Event)
            {
                // Events use only the name filter; the scope list plays no part here.
                SpaceBuilder.Events.Components.EventQuery q = new Events.Components.EventQuery();
                q.ConvertFromQueryString();

                q.EventNameFilter = postKeyword.Text.Trim();

                queryString = q.ConvertToQueryString();
                // The event search is valid only when the trimmed keyword is not empty.
                isValid = !ValueHelper.IsNullOrEmpty(q.EventNameFilter);
            }
            else if (SearchType == FullTextSearchType.Club)
            {
                SpaceBuilder.Clubs.Components.ClubQuery q = new Clubs.Components.ClubQuery();
                q.ConvertFromQueryString();

                q.ClubNameFilter = postKeyword.Text.Trim();

                queryString = q.ConvertToQueryString();
                isValid = !ValueHelper.IsNullOrEmpty(q.ClubNameFilter);
            }
            else
            {
                // Used for forum, blog, gallery, file and news, and also for any other SearchType
                // such as Member that reaches the search button.
                SpaceBuilder.Posts.Components.PostFullTextQuery q = new Posts.Components.PostFullTextQuery();
                q.ConvertFromQueryString();

                // Setting the type from SearchType lets a tab click move the same keyword and
                // scope to another category.
                q.FullTextSearchType = SearchType;
                q.PostKeyword = postKeyword.Text.Trim();
                //如果搜索圈子里的帖子，设置搜索ClubID
                if (clubID > 0)
                    q.ClubID = clubID;
                //如果搜索某人的或我的，设置搜索UserID
                if (otherUserID > 0)
                    q.UserID = otherUserID;
                if (searchMineUserID > 0)
                    q.UserID = searchMineUserID;
                //如果搜索其他用户的，设置搜索范围
                if (searchOtherUserID > 0)
                    q.SearchScopeUserID = searchOtherUserID;
                //如果搜索其他圈子的，设置搜索范围
                if (searchOtherClubID > 0)
                    q.SearchScopeClubID = searchOtherClubID;
                //全站搜索，搜索范围：
                //1、所有社区里的贴子
                //2、所有圈子里的贴子
                //3、所有个人贴子
                if (isGlobalSearch)
                {
                    // A global search drops the club, user and section filters so posts from
                    // everywhere match.
                    q.ClubID = -1;
                    q.UserID = -1;
                    q.SectionID = -1;
                }


                // isValid is decided by the query class itself.
                queryString = q.ConvertToQueryString();
                isValid = q.IsValid();
            }

            string url = null;
            // Example: with SearchType Member and the search button clicked, the posts branch
            // above builds the query, and the default case sends it to the blog results page.
            if (isValid)
            {
                switch (SearchType)
                {
                    case FullTextSearchType.News:
                        url = ChannelUrls.Instance().NewsSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Forum:
                        url = ChannelUrls.Instance().ForumSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Blog:
                        url = ChannelUrls.Instance().BlogSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Gallery:
                        url = ChannelUrls.Instance().PhotoSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.File:
                        url = ChannelUrls.Instance().FileSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Bookmark:
                        url = ChannelUrls.Instance().BookmarkSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Event:
                        url = ChannelUrls.Instance().EventSearchResults() + "?" + queryString;
                        break;
                    case FullTextSearchType.Club:
                        url = ChannelUrls.Instance().ClubSearchResults() + "?" + queryString;
                        break;
                    default:
                        url = ChannelUrls.Instance().BlogSearchResults() + "?" + queryString;
                        break;
                }
            }
            else
            {
                // An invalid query goes to the search home for the current category instead of a
                // results page.
                url = ChannelUrls.Instance().SearchHome(SearchType);
            }

            // Passing true ends the current response, so no later page processing runs after the
            // redirect.
            this.Context.Response.Redirect(url, true);
        }

        /// <summary>
        /// Tab handlers change SearchType only for this request; the next request reads it from the
        /// URL again.
        /// </summary>
        private void searchNewButton_Click(object sender, EventArgs e)
        {
            SearchType = FullTextSearchType.News;
            SearchButton_Click(sender, e);
        }

        protected void SearchPhotoButton_Click(object sender, EventArgs e)
        {
            SearchType = FullTextSearchType.Gallery;
            SearchButton_Click(sender, e);
        }

        protected void SearchForumButton_Click(object sender, EventArgs e)
        {
            SearchType = FullTextSearchType.Forum;
            SearchButton_Click(sender, e);
        }

        protected void SearchBlogButton_Click(object sender, EventArgs e)
        {
            SearchType = FullTextSearchType.Blog;
            SearchButton_Click(sender, e);
        }

        protected void SearchFileButton_Click(object sender, EventArgs e)
        {
            SearchType = FullTextSearchType.File;
            SearchButton_Click(sender, e);
        }

        private void SearchBookmarkButton_Click(object sender, EventArgs e)
        {
            SearchType = FullTextSearchType.Bookmark;
            SearchButton_Click(sender, e);
        }

        /// <summary>
        /// Member search does not change SearchType and ignores the scope list.
        /// </summary>
        private void SearchMemberButton_Click(object sender, EventArgs e)
        {
            // An empty keyword goes to the friend home page; a keyword of only spaces passes this
            // check and is sent as an empty name after trimming.
            if (ValueHelper.IsNullOrEmpty(postKeyword.Text))
            {
                this.Context.Response.Redirect(ChannelUrls.Instance().FriendHome(), true);
                return;
            }
            // Built from scratch rather than from the URL, so no other current parameters carry
            // over to the friend search.
            SpaceBuilder.Components.PersonUserFullTextQuery q = new SpaceBuilder.Components.PersonUserFullTextQuery();
            q.NameKeyword = postKeyword.Text.Trim();

            this.Context.Response.Redirect(ChannelUrls.Instance().FriendSearchResults() + "?" + q.ConvertToQueryString(), true);
        }

        private void SearchEventButton_Click(object sender, EventArgs e)
        {
            SearchType = FullTextSearchType.Event;
            SearchButton_Click(sender, e);
        }

        private void SearchClubButton_Click(object sender, EventArgs e)
        {
            SearchType = FullTextSearchType.Club;
            SearchButton_Click(sender, e);
        }

        /// <summary>
        /// Written by OnLoad from the URL and by the tab handlers; BindData and SearchButton_Click
        /// branch on it.
        /// </summary>
        public FullTextSearchType SearchType
        {
            get { return _searchType; }
            set { _searchType = value; }
        }
    }
}
