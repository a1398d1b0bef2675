/*
 * Adds or edits a news category, stored as a top-level announcement forum that belongs to no club.
 * News administrators open it with a CategoryID query value. On the first request Bind fills the
 * name, description and sort order from that forum. The save handler updates the forum when the ID
 * is positive and otherwise creates a new one, then returns to the category list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Web.UI;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class EditNewsCategory : ManageBaseControl
    {
        /// <summary>
        /// Read when the control is constructed, so Authorize and the handlers can use it.
        /// </summary>
        SBContext wlContext = SBContext.Current;

        Literal pageTitle;
        TextBox SectionName;
        TextBox SectionDescription;
        LinkButton saveButton;
        LinkButton cancelButton;
        TextBox sortOrder;

        protected override void Authorize()
        {
            base.Authorize();

            if (!wlContext.User.IsNewsAdministrator)
                Posts.Permissions.PermissionBase.RedirectOrExcpetion(Components.SBExceptionType.ManagementAccessDenied);
        }

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "News/Skin-EditNewsCategory.ascx";
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Header.AddTitle("编辑资讯类别", this.Context);
            EnsureChildControls();

            if (!Page.IsPostBack)
                Bind();

        }

        protected override void AttachChildControls()
        {
            pageTitle = this.FindControl("PageTitle") as Literal; ;
            SectionDescription = this.FindControl("SectionDescription") as TextBox;
            SectionName = this.FindControl("SectionName") as TextBox;
            saveButton = this.FindControl("SaveButton") as LinkButton;

            saveButton.Click += new EventHandler(SaveButton_Click);

            cancelButton = this.FindControl("CancelButton") as LinkButton;
            cancelButton.Click += new EventHandler(CancelButton_Click);

            sortOrder = this.FindControl("SortOrder") as TextBox;
        }

        private void Bind()
        {


            // A missing ID defaults to -1; the fields are filled only when a forum comes back for
            // the ID.
            int categoryID = wlContext.GetIntFromQueryString("CategoryID", -1);
            Forum categoryGroup = Forums.Components.Forums.GetForum(categoryID);
            if (categoryGroup != null)
            {
                SectionName.Text = categoryGroup.SectionName;
                SectionDescription.Text = categoryGroup.Description;
                if (sortOrder != null)
                {
                    sortOrder.Text = Convert.ToString(categoryGroup.SortOrder);
                }

            }

            // The title depends on the ID alone, so a positive ID with no matching forum still
            // shows the edit title.
            if (categoryID > 0)
            {
                pageTitle.Text = "修改资讯类别";
            }
            else
            {
                pageTitle.Text = "添加资讯类别";
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Uses the same query value and default as Bind: a positive ID edits, and anything
            // else creates a new category.
            int groupID = wlContext.GetIntFromQueryString("CategoryID", -1);
            Forum group;
            if (groupID > 0)
            {
                group = Forums.Components.Forums.GetForum(groupID);

                if (group != null)
                {
                    // Without the box, or with a blank or non-numeric order, the stored order stays.
                    int order;
                    if (sortOrder != null && int.TryParse(sortOrder.Text, out order))
                        group.SortOrder = order;
                    group.Description = SectionDescription.Text;
                    group.SectionName = SectionName.Text;
                }

                Forums.Components.Forums.Update(group);

            }
            else
            {
                group = new Forum();
                group.Description = SectionDescription.Text;
                group.SectionName = SectionName.Text;
                int order;
                if (sortOrder != null && int.TryParse(sortOrder.Text, out order))
                    group.SortOrder = order;
                // A new category is a top-level, active, searchable forum with group and club 0,
                // stamped with the current time.
                group.ParentID = 0;
                group.IsSearchable = true;
                group.IsActive = true;
                group.GroupID = 0;
                group.ForumType = ForumType.Announcement; // ForumType.News: the news categories are the announcement forums of no club
                group.CreateDate = DateTime.Now;
                group.ClubID = 0;
                Forums.Components.Forums.Create(group);

            }

            // Both the save and cancel buttons return to the news category list.
            Page.Response.Redirect(ManagerUrls.Instance().NewsCategoryManage());
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Page.Response.Redirect(ManagerUrls.Instance().NewsCategoryManage());
        }
    }
}
