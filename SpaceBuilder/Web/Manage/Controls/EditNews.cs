/*
 * Creates or edits a site news article, stored as a forum thread whose section is the chosen news
 * category, and only news administrators pass Authorize. On the first request BindData swaps the
 * form for a category-creation tip when no category exists, then loads an existing post when the
 * newsID query value is positive, or pre-fills today's date for a new one. SaveButton_Click
 * rejects an empty body, then either updates the post and moves its thread when the category
 * changed, or creates a new approved, locked HTML thread. Saving and cancelling both redirect to
 * the news management page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls.Editor;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Clubs.Components;
using TunyNet.Utils;
using TunyNet.Common;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class EditNews : ManageBaseControl
    {
        private SBContext wlContext;

        private Literal pageTitle;
        private Button saveButton;
        private Button cancelButton;

        private TextBox subject;
        private Editor body;
        private CustomValidator bodyCustomValidator1;
        private CustomValidator bodyCustomValidator2;
        private TextBox pubDate;
        private CheckBox isEnable;
        private SiteNewsCategoryDropDownList siteNewsCategoryDropDownList;
        private StatusMessage statusMessage;
        private HtmlContainerControl tipArea;
        private HyperLink createCategory;
        private HtmlContainerControl formArea;

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "News/Skin-EditNews.ascx";
            // Read once here and then used by BindData and SaveButton_Click for the query string
            // and the current user.
            wlContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void Authorize()
        {
            base.Authorize();
            if (!SBContext.Current.User.IsNewsAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            if (!Page.IsPostBack)
                BindData();

            // Runs on postbacks too, so the title is set on every render, while the fields are
            // filled only once by BindData.
            SetPageTitle("站点资讯");
        }

        protected override void AttachChildControls()
        {
            pageTitle = this.FindControl("PageTitle") as Literal;
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            subject = this.FindControl("Subject") as TextBox;
            siteNewsCategoryDropDownList = this.FindControl("SiteNewsCategoryDropDownList") as SiteNewsCategoryDropDownList;
            body = this.FindControl("Body") as Editor;
            bodyCustomValidator1 = this.FindControl("BodyCustomValidator1") as CustomValidator;
            bodyCustomValidator2 = this.FindControl("BodyCustomValidator2") as CustomValidator;
            pubDate = this.FindControl("PubDate") as TextBox;
            isEnable = this.FindControl("IsEnable") as CheckBox;

            saveButton = this.FindControl("SaveButton") as Button;
            saveButton.Click += new EventHandler(SaveButton_Click);

            cancelButton = this.FindControl("CancelButton") as Button;
            cancelButton.Click += new EventHandler(cancelButton_Click);

            tipArea = this.FindControl("TipArea") as HtmlContainerControl;
            createCategory = this.FindControl("CreateCategory") as HyperLink;
            formArea = this.FindControl("FormArea") as HtmlContainerControl;
        }

        private void BindData()
        {
            // With no categories an article has no section to go in, so the form is hidden and a
            // tip with a link from NewsCategoryEdit(0) is shown; loading below still goes ahead.
            if (siteNewsCategoryDropDownList.Items.Count == 0)
            {
                formArea.Visible = false;
                tipArea.Visible = true;
                createCategory.NavigateUrl = ManagerUrls.Instance().NewsCategoryEdit(0);
            }


            // Zero or absent means a new article; a positive ID selects edit mode, e.g. newsID=42
            // loads post 42 into the form.
            int newsID = wlContext.GetIntFromQueryString("newsID", 0);
            if (newsID > 0)
            {
                pageTitle.Text = "修改站点资讯";
                saveButton.Text = "修 改";

                ForumPost post = SpaceBuilder.Forums.Components.ForumPosts.GetPost(newsID);
                if (post != null)
                {
                    subject.Text = post.Subject;
                    body.Text = post.Body;

                    // The news category is the post's forum section, so the drop-down's value is a
                    // section ID.
                    siteNewsCategoryDropDownList.SelectedValue = post.SectionID;

                    pubDate.Text = SpaceBuilder.Utils.Formatter.FormatDate(post.PostDate);
                    
                    // The publish date is display only in both modes; SaveButton_Click never reads
                    // this box.
                    pubDate.ReadOnly = true;
                }

            }
            else
            {
                pubDate.Text = SpaceBuilder.Utils.Formatter.FormatDate(DateTime.Now);
                pubDate.ReadOnly = true;
                pageTitle.Text = "发布站点资讯";
                saveButton.Text = "发 布";

            }
        }

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            int newsID = wlContext.GetIntFromQueryString("NewsID", 0);

            // A body of only whitespace counts as empty; marking the validator invalid shows its
            // message and returns before any store call.
            if (body.Text.Trim().Length == 0)
            {
                bodyCustomValidator1.IsValid = false;
                return;
            }

            if (newsID > 0)
            {
                ForumPost post = SpaceBuilder.Forums.Components.ForumPosts.GetPost(newsID);
                // The old section is kept so that the thread is moved below only when the category
                // really changed.
                int oldSectionID = post.SectionID;
                int newSectionID = siteNewsCategoryDropDownList.SelectedValue;
                post.Subject = subject.Text;
                post.Body = body.Text;
                post.PostID = newsID;
                post.SectionID = siteNewsCategoryDropDownList.SelectedValue;
                SpaceBuilder.Forums.Components.ForumPosts.UpdatePost(post);
                // Besides the post's own SectionID, the thread that owns the post, looked up by
                // post ID, is moved to the new section.
                if (oldSectionID != newSectionID)
                {
                    ForumThread thread = SpaceBuilder.Forums.Components.ForumPosts.GetThreadByPostID(newsID);
                    SpaceBuilder.Forums.Components.ForumPosts.MoveThread(thread.ThreadID, newSectionID);
                }
            }
            else
            {
                // A new article is a top-level thread (ParentID 0) in club 0, written by the
                // current user, approved at once and locked, with StickyDate equal to the post
                // time.
                ForumThread thread = new ForumThread();
                thread.SectionID = siteNewsCategoryDropDownList.SelectedValue;
                thread.Body = body.Text;
                thread.Subject = subject.Text;
                thread.PostDate = DateTime.Now;
                thread.StickyDate = DateTime.Now;
                thread.ClubID = 0;
                thread.Author = wlContext.User.DisplayName;
                thread.UserID = wlContext.User.UserID;
                thread.IsApproved = true;
                thread.IsLocked = true;
                thread.ParentID = 0;
                // the body comes from the HTML editor; as Normal the forum modules would encode it as text
                thread.PostType = PostContentType.Html;
                thread.Status = ThreadStatus.Normal;
                SpaceBuilder.Forums.Components.ForumPosts.CreateThread(thread, wlContext.User);
            }
            
            // Passing true ends the response right after the redirect, so no further page
            // processing runs.
            this.Context.Response.Redirect(ManagerUrls.Instance().NewsManage(), true);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Context.Response.Redirect(ManagerUrls.Instance().NewsManage(), true);
        }
    }
}
