/*
 * Drives the dialog that creates or edits a commended-user category. The TypeID query-string value
 * picks the mode: when it names an existing category, the form is filled from it and only the name
 * and description can change; otherwise the administrator enters a new positive ID. Bind runs on
 * the first request only. SaveButton_Click looks the category up again from the query string, so
 * both requests agree on the mode. A successful save closes the dialog with "true", while Cancel
 * closes it with no value.
 */
using System;
using System.Web.UI.WebControls;
using TunyNet.Web.UI;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 添加或修改推荐用户的类别（ManageCommendedUserTypes 的添加和编辑链接打开的对话窗口）：编号、名称和说明
    /// Adds or updates a category of commended users, in the dialog that ManageCommendedUserTypes'
    /// create and edit links open: its ID, name and description.
    /// </summary>
    public class CommendedUserTypeEditor : ManageBaseControl
    {
        #region 字段 Fields

        private SBContext wlContext = SBContext.Current;
        private TextBox typeID;
        private CustomValidator typeIDCustomValidator;
        private TextBox typeName;
        private TextBox typeDescription;
        private LinkButton saveButton;
        private LinkButton cancelButton;

        #endregion

        #region 重载 Overrides

        protected override void Authorize()
        {
            base.Authorize();
            // Only content administrators or user-domain administrators get past this check.
            if (!(wlContext.User.IsContentAdministrator || wlContext.User.IsUserDomainAdministrator))
                PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);
        }

        protected override void OnInit(EventArgs e)
        {
            // A skin set from outside is kept; this default applies only when none was given.
            if (SkinName == null)
                SkinName = "Commends/Skin-CommendedUserTypeEditor.ascx";
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            typeID = FindControl("TypeID") as TextBox;
            typeIDCustomValidator = FindControl("TypeIDCustomValidator") as CustomValidator;
            typeName = FindControl("TypeName") as TextBox;
            typeDescription = FindControl("TypeDescription") as TextBox;
            saveButton = FindControl("SaveButton") as LinkButton;
            // The skin must contain SaveButton and CancelButton as LinkButtons, since the handlers
            // are attached without a null check.
            saveButton.Click += new EventHandler(SaveButton_Click);
            cancelButton = FindControl("CancelButton") as LinkButton;
            cancelButton.Click += new EventHandler(CancelButton_Click);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
            // Filling the form only on the first request keeps it from overwriting the values the
            // user posted back.
            if (!Page.IsPostBack)
                Bind();
        }

        #endregion

        #region 方法 Methods

        private void Bind()
        {
            CommendedUserType type = CommendedUsers.GetCommendedUserType(wlContext.GetIntFromQueryString("TypeID", 0));
            if (type != null)
            {
                typeID.Text = type.TypeID.ToString();
                // An existing category's ID cannot be changed, so the box is disabled.
                typeID.Enabled = false;
                typeName.Text = type.TypeName;
                typeDescription.Text = type.TypeDescription;
                Header.AddTitle("更新推荐用户类别", Context);
            }
            else
                Header.AddTitle("添加推荐用户类别", Context);
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            CommendedUserType type = CommendedUsers.GetCommendedUserType(wlContext.GetIntFromQueryString("TypeID", 0));
            if (type != null)
            {
                type.TypeName = typeName.Text.Trim();
                type.TypeDescription = typeDescription.Text.Trim();
                CommendedUsers.UpdateCommendedUserType(type);
            }
            else
            {
                int id;
                // The ID is trimmed and must be a positive integer: " 12 " gives 12, while "0",
                // "-3" or "abc" set the validator's message and stop the save.
                if (!int.TryParse(typeID.Text.Trim(), out id) || id <= 0)
                {
                    typeIDCustomValidator.IsValid = false;
                    typeIDCustomValidator.ErrorMessage = "类别ID须为正整数";
                    return;
                }
                // An ID already in use is refused the same way, and the dialog stays open.
                if (CommendedUsers.IsTypeIDExist(id))
                {
                    typeIDCustomValidator.IsValid = false;
                    typeIDCustomValidator.ErrorMessage = "此类别ID已经存在，请填写其他数字";
                    return;
                }
                type = new CommendedUserType();
                type.TypeID = id;
                // New categories created here are always given UserType.Member.
                type.UserType = UserType.Member;
                type.TypeName = typeName.Text.Trim();
                type.TypeDescription = typeDescription.Text.Trim();
                CommendedUsers.CreateCommendedUserType(type);
            }
            ModalHelper.ClosePage(Page, "true");
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(Page);
        }

        #endregion
    }
}
