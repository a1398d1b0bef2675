/*
 * Edits club categories in a modal dialog, in three modes chosen from the query string: ParentID
 * above zero creates a child of that parent, otherwise CategoryID above zero renames that
 * category, and otherwise a root category is created. OnLoad reads both IDs on every request,
 * because the save handler runs on postback and relies on them to pick the same mode that BindData
 * used to fill the form. After saving, the dialog closes with "true". Only club administrators
 * pass Authorize.
 */
#region

using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Clubs.Components;
using TunyNet.Web.UI;
using System.Web.UI.HtmlControls;
using SpaceBuilder.Clubs.Configuration;

#endregion

namespace SpaceBuilder.Web.Manage.Controls
{
    public class EditClubCategory : ManageBaseControl
    {
        private SBContext wlContext;
        private Literal parentName;
        private TextBox categoryName;
        private LinkButton saveButton;
        private LinkButton cancelButton;
        /// <summary>
        /// -1 means the value was absent; both fields are replaced on each load.
        /// </summary>
        private int parentID = -1;
        private int categoryID = -1;

        /// <summary>
        /// Table row holding the parent name; hidden when the category has no parent.
        /// </summary>
        private HtmlTableRow parentCategoryTr;

        protected override void Authorize()
        {
            base.Authorize();
            if (!SBContext.Current.User.IsClubAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AuthenticationException);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
            {
                SkinName = "Clubs/Skin-EditClubCategory.ascx";
            }

            this.wlContext = SBContext.Current;


            base.OnInit(e);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            // Read outside the IsPostBack check so the click handler, which runs after OnLoad on a
            // postback, sees the same IDs.
            this.parentID = wlContext.GetIntFromQueryString("ParentID", -1);
            this.categoryID = wlContext.GetIntFromQueryString("CategoryID", -1);
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        protected override void AttachChildControls()
        {
            this.parentName = this.FindControl("ParentName") as Literal;
            this.categoryName = this.FindControl("CategoryName") as TextBox;
            this.saveButton = this.FindControl("SaveButton") as LinkButton;
            this.parentCategoryTr = this.FindControl("ParentCategoryTr") as HtmlTableRow;
            this.saveButton.Click += new EventHandler(saveButton_Click);
            this.cancelButton = this.FindControl("CancelButton") as LinkButton;
            this.cancelButton.Click += new EventHandler(cancelButton_Click);
        }

       
        private void BindData()
        {
            string pageTitle = string.Empty;
            // ParentID wins over CategoryID: with both set, e.g. ParentID=4 and CategoryID=9, the
            // form creates a child of 4 and ignores 9.
            if (this.parentID > 0)
            {
                pageTitle = "创建子类别";
                ClubCategory category = ClubCategories.GetCategory(this.parentID);
                if (category != null)
                {

                    if (this.parentName != null)
                    {
                        this.parentName.Text = category.CategoryName;
                    }
                }
            }
            else
            {
                if (this.categoryID > 0)
                {
                    pageTitle = "更新类别";
                    ClubCategory category = ClubCategories.GetCategory(this.categoryID);
                    if (category != null)
                    {

                        // A parent ID above zero means a child category; zero marks a root
                        // category, so its parent row is hidden.
                        if (category.ParentID > 0)
                        {
                            ClubCategory parentClubCategory = ClubCategories.GetCategory(category.ParentID);
                            if (parentClubCategory != null)
                            {
                                this.parentName.Text = parentClubCategory.CategoryName;
                            }
                        }
                        else
                        {
                            this.parentCategoryTr.Visible = false;
                        }
                        if (this.categoryName != null)
                        {
                            this.categoryName.Text = category.CategoryName;
                        }
                    }
                }
                else
                {
                    pageTitle = "创建根类别";
                    if (this.parentCategoryTr != null)
                    {
                        this.parentCategoryTr.Visible = false;
                    }

                }
            }
            // Each of the three branches sets a title, so the header gets one of create child,
            // update or create root.
            SpaceBuilder.Controls.Header.AddTitle(pageTitle, this.Context);
        }

        void cancelButton_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(this.Page);
        }

        void saveButton_Click(object sender, EventArgs e)
        {
            // Same mode order as BindData, so the save matches what the form showed.
            if (this.parentID > 0)
            {
                ClubCategory category = new ClubCategory();
                category.ParentID = this.parentID;
                category.CategoryName = this.categoryName.Text;
                ClubCategories.Create(category);
            }
            else
            {
                if (this.categoryID >0)
                {
                    // If the category is no longer found, nothing is saved but the dialog still
                    // closes.
                    ClubCategory category = ClubCategories.GetCategory(this.categoryID);
                    if (category != null)
                    {
                        category.CategoryName = this.categoryName.Text;
                        ClubCategories.Update(category);
                    }
                }
                else
                {
                    ClubCategory category = new ClubCategory();
                    // ParentID 0 makes the new category a root, matching the check in BindData.
                    category.ParentID = 0;
                    category.CategoryName = this.categoryName.Text;
                    ClubCategories.Create(category);
                }
            }
            // Closes the dialog with "true", which the cancel handler does not pass.
            ModalHelper.ClosePage(this.Page,"true");
        }
    }
}
