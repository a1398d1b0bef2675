/*
 * Club admin control that lists posts recommended within the current club for one application
 * type, optionally narrowed to a club tag, and lets an administrator cancel selected
 * recommendations. OnLoad takes the application type and tag from the query string. On first load
 * BindData sets the page title, fills a tag filter drop-down and binds one page of 15 posts into
 * the repeater, whose item handler builds each row's thumbnail, links, tags and people. Changing
 * the drop-down redirects to the same page for the chosen tag. The delete button cancels the
 * checked recommendations, clears the club's cache for that type and reloads the page.
 */
using TunyNet.Utils;
using TunyNet.Data.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Clubs.Components; 


namespace SpaceBuilder.Clubs.Controls
{
    [ToolboxData("<{0}:ManageCommenderPosts runat=server></{0}:ManageCommenderPosts>")]
	public class ManageCommenderPosts : ClubAdminControl
	{
        SBContext wlContext = null;

        protected override void OnInit(EventArgs e)
        {

            // Default skin, used only when none has been set.
            if (SkinName == null) SkinName = "Admin/Skin-ManageCommendedPosts.ascx";

            base.OnInit(e);

            wlContext = SBContext.Current;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            // Query values override the properties only when positive. Without them,
            // ApplicationType keeps its current value (Article by default) and TagID stays -1,
            // which means no tag filter. The integer is cast straight to ApplicationType.
            if (SBContext.Current.GetIntFromQueryString("ApplicationType", -1) > 0) ApplicationType = (ApplicationType)(SBContext.Current.GetIntFromQueryString("ApplicationType", -1));
            if (SBContext.Current.GetIntFromQueryString("TagID", -1) > 0) TagID = SBContext.Current.GetIntFromQueryString("TagID", -1);

            // Data is bound only on the first request. On postback the event handlers run and
            // redirect, and the redirected GET rebinds the page.
            if (!Page.IsPostBack) DataBind();
        }


        #region DataBind
        public override void DataBind()
        {
            base.DataBind();

            EnsureChildControls();

            BindData();
        }

        private Literal pageTitle;
        private DropDownList showItemsInTag;
        private HyperLink manageClubTagsButton;
        private Repeater commendedPostsRepeater;
        private LinkButton commendedPostsDeleteButton;
        private Pager pager;

        protected override void AttachChildControls()
        {
            pageTitle = FindControl("PageTitle") as Literal;

            manageClubTagsButton = FindControl("ManageClubTagsButton") as HyperLink;

            if (manageClubTagsButton != null)
            {
                // The tag management link points at the current club's domain, so CurrentClub must
                // resolve while child controls are attached.
                manageClubTagsButton.NavigateUrl = ClubUrls.Instance().MangeClubTags(CurrentClub.DomainName);
            }

            commendedPostsDeleteButton = FindControl("CommendedPostsDeleteButton") as LinkButton;
            if (commendedPostsDeleteButton != null)
            {
                commendedPostsDeleteButton.Click += new EventHandler(commendedPostsDeleteButton_Click);
            }

            showItemsInTag = FindControl("ShowItemsInTag") as DropDownList;
            if (showItemsInTag != null)
            {
                // AutoPostBack makes a selection change post back at once, and
                // ShowItemsInTag_SelectedIndexChanged turns that postback into a redirect.
                showItemsInTag.AutoPostBack = true;
                showItemsInTag.SelectedIndexChanged += new EventHandler(ShowItemsInTag_SelectedIndexChanged);
            }

            commendedPostsRepeater = FindControl("CommendedPostsRepeater") as Repeater;
            pager = FindControl("Pager") as SpaceBuilder.Controls.Utils.Pager;
            if (commendedPostsRepeater != null)
            {
                commendedPostsRepeater.ItemDataBound += new RepeaterItemEventHandler(CommendedPostsRepeater_ItemDataBound);
            }
        }

        private void commendedPostsDeleteButton_Click(object sender, EventArgs e)
        {
            EnsureChildControls();

            int[] ids = GetSelectedItemIDs();
            // Nothing happens when no box is checked. Otherwise the recommendations are cancelled
            // and the club's cached list for this application type is removed, so the reload sees
            // the change. The redirect to the raw URL then repeats the request as a GET, which
            // rebinds the list.
            if (ids.Length > 0)
            {
                CommendedPosts.CancelCommendedPostsByClub(ApplicationType, ids);
                CommendedPosts.RemoveCommendedPostsCache(CurrentClub.ClubID, ApplicationType);

                Context.Response.Redirect(Context.Request.RawUrl, true);
            }
        }

        private void BindData()
        {
            string pageTitleText = string.Empty;

            // Application types other than the four handled here leave the title empty.
            switch (ApplicationType)
            {
                case ApplicationType.Article:
                    pageTitleText = "管理推荐的文章";
                    break;
                case ApplicationType.Bookmark:
                    pageTitleText = "管理推荐的网摘";
                    break;
                case ApplicationType.File:
                    pageTitleText = "管理推荐的文件";
                    break;
                case ApplicationType.Gallery:
                    pageTitleText = "管理推荐的图片";
                    break;
                default:
                    break;
            }

            // A tag filter adds its name after ">>". Example: tag "News" on the article list gives
            // the article title followed by ">>News".
            if (TagID > 0)
                pageTitleText = pageTitleText + ">>" + Tags.GetClubTag(TagID, CurrentClub.ClubID).TagName;

            SetPageTitle(pageTitleText);
            if (pageTitle != null) pageTitle.Text = HttpUtility.HtmlEncode(pageTitleText);

            IList<ClubTag> tags = null;
            if (showItemsInTag != null)
            {
                if (tags == null)
                {
                    tags = Tags.GetClubTags(CurrentClub.ClubID);
                }
                showItemsInTag.Items.Clear();
                // The first entry, value "0", stands for all tags. Choosing it redirects with tag
                // 0, which BindData treats as no filter, because only positive TagID values narrow
                // the query. Each tag entry shows its name and item count, e.g. "News(3)", and
                // uses the tag ID as its value.
                showItemsInTag.Items.Add(new ListItem("显示所有标签", "0"));
                foreach (ClubTag tag in tags)
                {
                    showItemsInTag.Items.Add(new ListItem(tag.TagName + "(" + tag.ItemCount + ")", tag.TagID.ToString()));
                }
                // The current tag is preselected only if it is still among the club's tags;
                // otherwise the all-tags entry, being first, stays selected.
                if (TagID > 0 && showItemsInTag.Items.FindByValue(TagID.ToString()) != null)
                {
                    showItemsInTag.SelectedValue = TagID.ToString();
                }
            }

            CommendedPostQuery query = new CommendedPostQuery();

            query.ClubID = CurrentClub.ClubID;
            query.ApplicationType = ApplicationType;
            if (TagID > 0) query.TagID = TagID;
            // IncludeTags loads each post's tags, which the item handler joins into the TagNames
            // literal.
            query.IncludeTags = true;

            query.PageSize = 15;
            // Pages hold 15 posts. The page index is taken from the pager, which then gets the
            // total and page size so it can render its page links.
            query.PageIndex = pager.PageIndex;

            PagingDataSet<CommendedPost> commendedPosts = CommendedPosts.GetCommendedPosts(query);

            // With no records the repeater stays unbound and the pager keeps its defaults, so the
            // list area shows nothing.
            if (commendedPosts.TotalRecords > 0)
            {
                pager.TotalRecords = commendedPosts.TotalRecords;
                pager.PageSize = query.PageSize;
                commendedPostsRepeater.DataSource = commendedPosts.Records;
                commendedPostsRepeater.DataBind();
            }
        }

        /// <summary>
        /// -1 means no tag filter; any positive value limits the list to that tag.
        /// </summary>
        private int _tagID = -1;
        private ApplicationType _applicationType = ApplicationType.Article;
        private void CommendedPostsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // The photo header column and each row's photo cell are shown only for the gallery
            // type; for other types they keep whatever visibility the skin gives them.
            if (e.Item.ItemType == ListItemType.Header)
            {
                HtmlTableCell photoTitleCell = e.Item.FindControl("PhotoTitleCell") as HtmlTableCell;
                if (ApplicationType == ApplicationType.Gallery) photoTitleCell.Visible = true;
            }
            else if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                CommendedPost post = e.Item.DataItem as CommendedPost;
                if (post != null)
                {
                    CheckBox selector = e.Item.FindControl("Selector") as CheckBox;
                    // The commendation ID goes into the checkbox's value attribute so that
                    // GetSelectedItemIDs can read it back after postback.
                    if (selector != null) selector.Attributes["value"] = post.CommendID.ToString();

                    HtmlTableCell photoCell = e.Item.FindControl("PhotoCell") as HtmlTableCell;
                    if (ApplicationType == ApplicationType.Gallery)
                    {
                        photoCell.Visible = true;

                        SpaceBuilder.Controls.GalleryImage thumbnail = e.Item.FindControl("Thumbnail") as SpaceBuilder.Controls.GalleryImage;
                        if (thumbnail != null) thumbnail.PostID = post.PostID;

                        HyperLink imageHyperLink = e.Item.FindControl("ImageHyperLink") as HyperLink;
                        if (imageHyperLink != null)
                        {
                            imageHyperLink.NavigateUrl = SpaceBuilder.Galleries.Components.GalleryUrls.Instance().ViewPicture(post.SectionID, post.PostID);
                            imageHyperLink.Attributes["target"] = "_blank";
                        }
                    }

                    HyperLink subject = e.Item.FindControl("Subject") as HyperLink;
                    if (subject != null)
                    {
                        // The subject is cut to 20 characters before HTML encoding, while the
                        // tooltip keeps the full text; author and commender names are handled the
                        // same way below.
                        subject.Text = HttpUtility.HtmlEncode(StringUtils.Trim(post.Subject, 20));
                        subject.ToolTip = post.Subject;
                        subject.Attributes["target"] = "_blank";
                        // The subject links to the post's page in its own application. Types not
                        // listed here leave NavigateUrl unset.
                        switch (ApplicationType)
                        {
                            case ApplicationType.Article:
                                subject.NavigateUrl = SpaceBuilder.Blogs.Components.BlogUrls.Instance().ShortLink(post.PostID);
                                break;
                            case ApplicationType.Bookmark:
                                subject.NavigateUrl = ChannelUrls.Instance().ShowBookmark(post.PostID);
                                break;
                            case ApplicationType.File:
                                subject.NavigateUrl = SpaceBuilder.Files.Components.FileUrls.Instance().ViewFile(post.SectionID, post.PostID);
                                break;
                            case ApplicationType.Gallery:
                                subject.NavigateUrl = SpaceBuilder.Galleries.Components.GalleryUrls.Instance().ViewPicture(post.SectionID, post.PostID);
                                break;
                        }
                    }

                    Literal tagNames = e.Item.FindControl("TagNames") as Literal;
                    if (tagNames != null && post.Tags.Count > 0)
                    {
                        foreach (ClubTag tag in post.Tags)
                        {
                            // Each tag name is encoded and followed by a comma, and the trailing
                            // comma is trimmed afterwards; tags "a" and "b" give "a,b".
                            tagNames.Text = tagNames.Text + HttpUtility.HtmlEncode(tag.TagName) + ",";
                        }
                        if (tagNames.Text.Length > 0)
                        {
                            tagNames.Text = tagNames.Text.TrimEnd(',');
                        }
                    }

                    HyperLink author = e.Item.FindControl("Author") as HyperLink;
                    if (author != null)
                    {
                        author.Text = HttpUtility.HtmlEncode(StringUtils.Trim(post.Author,20));
                        author.ToolTip = "查看 "+post.Author+" 的空间";
                        author.NavigateUrl = UserUrls.Instance().UserChannelHome(post.AuthorUserID, UserDomainMenuType.Home);
                        author.Attributes["target"] = "_blank";
                    }
                    HyperLink commender = e.Item.FindControl("Commender") as HyperLink;
                    if (commender != null)
                    {
                        commender.Text = HttpUtility.HtmlEncode(StringUtils.Trim(post.Commender,20));
                        commender.ToolTip = "查看 " + post.Commender + " 的空间";
                        commender.NavigateUrl = UserUrls.Instance().UserChannelHome(post.CommenderUserID, UserDomainMenuType.Home);
                        commender.Attributes["target"] = "_blank";
                    }
                    Literal commendedDate = e.Item.FindControl("CommendedDate") as Literal;
                    if (commendedDate != null) commendedDate.Text = SpaceBuilder.Utils.Formatter.FormatDate(post.CommendedDate);
                }
            }
        }

        protected void ShowItemsInTag_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnsureChildControls();

            // Drop-down values are tag IDs or "0", so int.Parse gets a number. The redirect
            // reloads the page for that tag with the current application type.
            int tagID = int.Parse(showItemsInTag.SelectedValue);

            Context.Response.Redirect(ClubUrls.Instance().ManageCommendedPosts(CurrentClub.DomainName, ApplicationType, tagID),true);
        }

        protected int[] GetSelectedItemIDs()
        {
            // Collects the IDs of checked rows from the value attributes written during binding,
            // in repeater order. An empty array means nothing was selected.
            ArrayList al = new ArrayList();
            foreach (RepeaterItem rpi in commendedPostsRepeater.Items)
            {
                CheckBox selector = rpi.FindControl("Selector") as CheckBox;
                if (selector != null && selector.Checked)
                {
                    int commendID = Convert.ToInt32(selector.Attributes["value"]);
                    al.Add(commendID);
                }
            }

            int[] ids = new int[al.Count];
            al.CopyTo(ids);
            return ids;
        }
        #endregion


        public int TagID
        {
            get { return _tagID; }
            set { _tagID = value; }
        }

        public ApplicationType ApplicationType
        {
            get { return _applicationType; }
            set { _applicationType = value; }
        }
    }
}
