/*
 * Shows one page of full-text post search results as a photo listing in a skinnable templated
 * control. OnInit picks the skin, and OnLoad binds only when the request is not a postback.
 * DataBind runs the base binding and then BindData, which builds the query from the query string,
 * searches at 16 results per page from the pager's current page, and gives the records to the
 * repeater. The ItemDataBound handler, attached in AttachChildControls, fills each row's
 * thumbnail, subject, body, author and tag links. The hint and pager totals are set only when
 * results exist; otherwise the no-results block or the guidance message is shown.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Utils;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Providers;

using TunyNet.Data.Utils;
using TunyNet.Utils;

namespace SpaceBuilder.Search.Controls
{
    /// <summary>
    /// 图片搜索结果
    /// </summary>
    public class PhotoSearchResults : TemplatedWebControl
    {
        private SBContext wlContext;
        private StatusMessage statusMessage;
        private HtmlControl noResultsDiv;
        private HtmlControl listPostsDiv;
        private Literal searchHint;
        private Repeater postsRepeater;
        private Pager pager;

        /// <summary>
        /// Result set from the last search in BindData; it stays null until a valid query has been
        /// searched.
        /// </summary>
        private SearchResultDataSet<PostSearchItem> pds = null;
        int loadedPhotoCount = 0;

        #region 构造函数

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            // With no SkinName the default photo-search skin is loaded; any given SkinName is used
            // as the external skin file path instead.
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Searchs/Skin-PhotoSearchResults.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            this.wlContext = SBContext.Current;


            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A postback does not rerun the search or rebind the results.
            if (!Page.IsPostBack)
                this.DataBind();

        }

        public override void DataBind()
        {
            // Base binding runs first, and only then are the search results fetched and bound by
            // BindData.
            base.DataBind();

            this.BindData();
        }




        #endregion


        #region 重载基类方法

        protected override void AttachChildControls()
        {
            this.statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            this.noResultsDiv = this.FindControl("NoResultsDiv") as HtmlControl;
            this.listPostsDiv = this.FindControl("ListPostsDiv") as HtmlControl;
            this.searchHint = this.FindControl("SearchHint") as Literal;
            this.postsRepeater = this.FindControl("PostsRepeater") as Repeater;

            this.pager = this.FindControl("Pager") as Pager;

            // The row handler is attached only when the skin has a PostsRepeater, and it must be
            // attached before BindData binds, or rows stay empty.
            if (postsRepeater != null)
                this.postsRepeater.ItemDataBound += new RepeaterItemEventHandler(this.PostsRepeater_ItemDataBound);
        }

        #endregion

        #endregion



        #region 进行数据绑定

        private void BindData()
        {
            PostFullTextQuery query = new PostFullTextQuery();
            // Fills the query's fields from the current request's query string.
            query.ConvertFromQueryString();

            // An invalid query skips the search entirely and falls through to the guidance
            // message.
            if (query.IsValid())
            {

                // The page size is fixed at 16. The page index comes from the pager, so paging
                // moves through the same query 16 results at a time.
                query.PageSize = 16;
                query.PageIndex = this.pager.PageIndex;

                pds = PostSearchProvider.Instance().Search(query);

                // The repeater is bound before the total is checked, so an empty result binds zero
                // rows.
                this.postsRepeater.DataSource = pds.Records;
                this.postsRepeater.DataBind();

                if (pds.TotalRecords > 0)
                {
                    this.searchHint.Text = "约有 <span class='stress'>" + pds.TotalRecords + " </span>个图片满足搜索条件，搜索用时 " + pds.SearchDuration + " 秒";
                    // The pager gets the total and the page size to lay out pages; for example, 40
                    // records at 16 per page make pages of 16, 16 and 8.
                    this.pager.TotalRecords = pds.TotalRecords;
                    this.pager.PageSize = query.PageSize;
                }
                else
                {
                    //没有发现结果
                    this.noResultsDiv.Visible = true;
                    this.listPostsDiv.Visible = false;
                }
            }
            else
            {
                //无效的搜索条件
                this.listPostsDiv.Visible = false;

                this.statusMessage.Visible = true;
                this.statusMessage.MessageType = StatusMessageType.Guidance;
                this.statusMessage.Text = "请填写您的搜索条件，再进行搜索";
            }
        }



        #region 绑定帖子

        private void PostsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows are filled; header, footer and separator rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                PostSearchItem post = e.Item.DataItem as PostSearchItem;

                if (post != null)
                {
                    loadedPhotoCount += 1;

                    GalleryImage thumbnail = e.Item.FindControl("Thumbnail") as GalleryImage;
                    if (thumbnail != null)
                    {
                        thumbnail.PostID = post.PostID;

                        // Thumbnail and subject links are set only when the post has a URL, which
                        // is turned into a full main-site path.
                        if (!ValueHelper.IsNullOrEmpty(post.PostUrl))
                            thumbnail.NavigateUrl = Globals.FullPathForMainSite(post.PostUrl);
                    }


                    HyperLink subject = e.Item.FindControl("Subject") as HyperLink;
                    if (subject != null)
                    {
                        // The visible subject is trimmed to 20 characters, while the tooltip keeps
                        // the full subject with all HTML tags stripped.
                        subject.Text = HtmlUtils.TrimHtml(post.Subject, 20);
                        subject.ToolTip = HtmlUtils.StripAllTags(post.Subject, false);

                        if (!ValueHelper.IsNullOrEmpty(post.PostUrl))
                        {
                            subject.NavigateUrl = Globals.FullPathForMainSite(post.PostUrl);
                            subject.Attributes["target"] = "_blank";
                        }

                    }

                    Literal body = e.Item.FindControl("Body") as Literal;
                    if (body != null)
                        body.Text = post.Body;

                    HyperLink author = e.Item.FindControl("Author") as HyperLink;
                    if (author != null)
                    {
                        // The author name is HTML-encoded because the hyperlink text is rendered
                        // as markup.
                        author.Text = System.Web.HttpUtility.HtmlEncode(post.Author);

                        if (!ValueHelper.IsNullOrEmpty(post.UserProfileUrl))
                        {
                            author.NavigateUrl = Globals.FullPathForMainSite(post.UserProfileUrl);
                            author.Attributes["target"] = "_blank";
                        }
                    }


                    Literal tags = e.Item.FindControl("Tags") as Literal;

                    // Each tag becomes an anchor appended to the literal, with the URL and title
                    // encoded and the link text trimmed to 8 characters.
                    if (tags != null && post.Tags != null)
                    {
                        for (int i = 0; i < post.Tags.Length; i++)
                        {
                            tags.Text += string.Format("<a href=\"{0}\" title=\"{1}\" target=\"_blank\">{2}</a> ", System.Web.HttpUtility.HtmlEncode(Globals.FullPathForMainSite(ChannelUrls.Instance().ListPicturesByTag(post.Tags[i]))),
                                System.Web.HttpUtility.HtmlEncode(post.Tags[i]),
                                System.Web.HttpUtility.HtmlEncode(StringUtils.Trim(post.Tags[i], 8)));

                            // The break runs after the tag at index 3 is added, so at most four
                            // tags show; with six tags, only indices 0 to 3 are rendered.
                            if (i >= 3)
                                break;
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

    }
}
