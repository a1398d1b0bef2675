/*
 * Add-or-edit form for a site link category, with the mode chosen by the keyID query-string value.
 * AttachChildControls finds the form fields and wires the save and cancel buttons. On the first
 * request DataBind calls BindData, which switches the title, button text and sort-order row to
 * edit mode when keyID names an existing category and loads its values. SaveButton_Click reads
 * keyID again to choose between update and create, and then save and cancel both redirect to the
 * category management page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TunyNet.Web.UI;
using TunyNet.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Utils;
using SpaceBuilder.Clubs;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class SiteLinkCategory : ManageBaseControl
    {
        private SBContext wlContext;

        private Literal pageTitle;

        private StatusMessage statusMessage;

        private TextBox categoryID;

        private TextBox categoryName;

        private TextBox description;

        private TextBox sortOrder;

        private Button saveButton;

        private Button cancelButton;

        private HtmlTableRow tRSortOrder;

        /// <summary>
        /// Found with the same "SortOrder" ID as sortOrder, so both fields point at one text box;
        /// the save handler reads through this one.
        /// </summary>
        private TextBox sortorder;

        #region Authorize

        protected override void Authorize()
        {
            base.Authorize();

            // Only full administrators may add or edit link categories.
            if (!SBContext.Current.User.IsAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);
        }

        #endregion

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Others/Skin-SiteLinkCategory.ascx";

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        #endregion

        #region OnLoad

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.Page.IsPostBack)
            {
                // Loading only on the first request keeps the values a user typed on a postback
                // from being overwritten by BindData.
                this.DataBind();
            }

        }
        #endregion

        #region DataBind

        public override void DataBind()
        {
            // Child data-binding expressions are resolved first, then BindData sets the mode and
            // field values.
            base.DataBind();
            this.BindData();
        }
        #endregion


        #region Attach Child Controls

        protected override void AttachChildControls()
        {
            pageTitle = this.FindControl("PageTitle") as Literal;
            // Default add-mode title, replaced by BindData once the mode is known.
            pageTitle.Text = "增加友情链接类别";
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            sortorder = this.FindControl("SortOrder") as TextBox;

            categoryID = this.FindControl("CategoryID") as TextBox;
            categoryName = this.FindControl("categoryName") as TextBox;
            description = this.FindControl("Description") as TextBox;
            sortOrder = this.FindControl("SortOrder") as TextBox;

            tRSortOrder = this.FindControl("TRSortOrder") as HtmlTableRow;

            saveButton = this.FindControl("SaveButton") as Button;
            cancelButton = this.FindControl("CancelButton") as Button;

            // Both buttons are dereferenced without a null check, so the skin must provide them.
            saveButton.Click += new EventHandler(SaveButton_Click);
            cancelButton.Click += new EventHandler(cancelButton_Click);

        }
        #endregion

        #region private void BindData()

        private void BindData()
        {
            // Zero is the default passed in; zero or a negative value means add mode.
            int categoryID = wlContext.GetIntFromQueryString("keyID", 0);

            if (categoryID > 0)
            {

                SpaceBuilder.Components.SiteLinkCategory category = SiteLinkCategories.GetSiteLinkCategory(categoryID);

                if (category != null)
                {
                    pageTitle.Text = "修改友情链接类别";
                    saveButton.Text = "修 改";
                    // The sort order row appears only when editing an existing category.
                    tRSortOrder.Visible = true;

                    // The fields are loaded from a second lookup with the same ID; if it returns
                    // null the form stays in edit mode with empty fields.
                    SpaceBuilder.Components.SiteLinkCategory linkCategory = SiteLinkCategories.GetSiteLinkCategoryBySiteID(categoryID);

                    if (linkCategory != null)
                    {
                        this.categoryName.Text = linkCategory.CategoryName;
                        this.description.Text = linkCategory.Description;
                        this.sortOrder.Text = Convert.ToString(linkCategory.SortOrder);
                    }
                }
                else
                {
                    // A positive keyID that matches no category falls back to the add-mode layout.
                    pageTitle.Text = "增加链接类别";
                    saveButton.Text = "增 加";
                    tRSortOrder.Visible = false;
                }
            }
            else
            {
                pageTitle.Text = "增加链接类别";
                saveButton.Text = "增 加";
                tRSortOrder.Visible = false;
            }
        }
        #endregion

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            int categoryID = wlContext.GetIntFromQueryString("keyID", 0);
            SpaceBuilder.Components.SiteLinkCategory category = new SpaceBuilder.Components.SiteLinkCategory();
            category.CategoryName = this.categoryName.Text;
            category.Description = this.description.Text;
            // When updating, the sort order is converted with no emptiness check, so the box must
            // hold a number such as "5".
            if (categoryID > 0)
            {
                category.CategoryID = categoryID;
                category.SortOrder = Convert.ToInt32(this.sortorder.Text);

                SiteLinkCategories.UpdateSiteLinkCategory(category);
            }
            else
            {
                // When creating, the sort order is optional; a blank box leaves SortOrder at the
                // new object's default.
                if (!String.IsNullOrEmpty(this.sortorder.Text))
                    category.SortOrder = Convert.ToInt32(this.sortorder.Text);

                SiteLinkCategories.CreateSiteLinkCategory(category);

            }

            // Passing true ends the response after the redirect, so nothing after this line runs.
            this.Context.Response.Redirect(ManagerUrls.Instance().SiteLinkCategoryManage(), true);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Leaves without saving anything typed into the form.
            this.Context.Response.Redirect(ManagerUrls.Instance().SiteLinkCategoryManage(), true);
        }

    }
}
