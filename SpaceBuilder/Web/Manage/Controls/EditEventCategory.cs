/*
 * Dialog control that creates or renames event categories, picking one of three modes from the
 * query string. A positive ParentID means create a child of that category. Otherwise, a positive
 * CategoryID means rename that category, and with neither it creates a root category. ParentID
 * wins when both are given. BindData sets the title and names for the chosen mode on the first
 * request, and saveButton_Click follows the same branch to save, then closes the modal.
 */
#region

using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Posts.Permissions;
using TunyNet.Web.UI;

#endregion

namespace SpaceBuilder.Web.Manage.Controls
{
    public class EditEventCategory : ManageBaseControl
    {
        #region 初始化

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
            {
                SkinName = "Events/Skin-EditEventCategory.ascx";
            }
            wlContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
            // IDs are read on every request, postbacks included, because the save handler runs
            // after OnLoad and branches on them. The default -1 counts as not given, since only
            // positive IDs pick a mode.
            parentID = wlContext.GetIntFromQueryString("ParentID", -1);
            categoryID = wlContext.GetIntFromQueryString("CategoryID", -1);
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        protected override void AttachChildControls()
        {
            parentName = FindControl("ParentName") as Literal;
            categoryName = FindControl("CategoryName") as TextBox;
            saveButton = FindControl("SaveButton") as LinkButton;
            parentCategoryTr = FindControl("ParentCategoryTr") as HtmlTableRow;
            saveButton.Click += saveButton_Click;
            cancelButton = FindControl("CancelButton") as LinkButton;
            cancelButton.Click += cancelButton_Click;
        }

        protected override void Authorize()
        {
            base.Authorize();
            if (!SBContext.Current.User.IsEventAdministrator)
            {
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NotAllowViewManageControlPanel);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Sets the page title for each mode and shows the parent's name. The parent row is hidden
        /// for a new root and when editing a category whose ParentID is zero or less.
        /// </summary>
        private void BindData()
        {
            string pageTitle = String.Empty;
            if (parentID > 0)
            {
                pageTitle = "创建子类别";
                var parent = EventCategories.GetCategory(parentID);
                // A ParentID with no matching category still gets the create-child title, just
                // with an empty parent name.
                if (parent != null)
                {
                    if (parentName != null)
                    {
                        parentName.Text = parent.CategoryName;
                    }
                }
            }
            else
            {
                if (categoryID > 0)
                {
                    pageTitle = "更新类别";
                    var category = EventCategories.GetCategory(categoryID);
                    // If the category is not found, the update title is still set but the name box
                    // stays empty.
                    if (category != null)
                    {
                        if (category.ParentID > 0)
                        {
                            var parent = EventCategories.GetCategory(category.ParentID);
                            if (parent != null)
                            {
                                parentName.Text = parent.CategoryName;
                            }
                        }
                        else
                        {
                            parentCategoryTr.Visible = false;
                        }
                        if (categoryName != null)
                        {
                            categoryName.Text = category.CategoryName;
                        }
                    }
                }
                else
                {
                    pageTitle = "创建根类别";
                    if (parentCategoryTr != null)
                    {
                        parentCategoryTr.Visible = false;
                    }
                }
            }
            Header.AddTitle(pageTitle, Context);
        }

        #endregion

        #region 按钮事件

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closes without the "true" argument that a save passes.
            ModalHelper.ClosePage(Page);
        }

        /// <summary>
        /// Save uses the same branch order as BindData, so the mode shown is the mode saved. The
        /// name is stored as typed, without trimming.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            if (parentID > 0)
            {
                var model = new EventCategory();
                model.ParentID = parentID;
                model.CategoryName = categoryName.Text;
                EventCategories.Create(model);
            }
            else
            {
                if (categoryID > 0)
                {
                    var category = EventCategories.GetCategory(categoryID);
                    // An unknown category is skipped, and the dialog still closes the same way as
                    // after a save.
                    if (category != null)
                    {
                        category.CategoryName = categoryName.Text;
                        EventCategories.Update(category);
                    }
                }
                else
                {
                    var model = new EventCategory();
                    // Root categories are stored with ParentID 0.
                    model.ParentID = 0;
                    model.CategoryName = categoryName.Text;
                    EventCategories.Create(model);
                }
            }
            ModalHelper.ClosePage(Page, "true");
        }

        #endregion

        #region 控件字段

        private SBContext wlContext;
        private Literal parentName;
        private TextBox categoryName;
        private LinkButton saveButton;
        private LinkButton cancelButton;
        private HtmlTableRow parentCategoryTr;
        /// <summary>
        /// -1 marks an ID not given; only values above zero select a mode.
        /// </summary>
        private int parentID = -1;
        private int categoryID = -1;

        #endregion
    }
}
