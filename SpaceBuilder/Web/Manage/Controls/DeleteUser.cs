/*
 * Lets a member administrator delete the user named by the userID query string, choosing to hand
 * either all of that user's content, or only the content that can't be deleted, to another named
 * user. Authorize runs from the base constructor, OnInit picks the skin, and AttachChildControls
 * finds the skin's controls and wires the buttons. OnLoad resolves the user before any click
 * handler runs, because ASP.NET raises Load before postback events. DeleteButton_Click calls the
 * chosen Users delete method, then either closes the modal window or shows a message for the
 * returned DeleteUserStatus.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Web;
using TunyNet.Web.UI;
using TunyNet.Utils;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class DeleteUser : ManageBaseControl
    {
        #region Private Fields

        /// <summary>
        /// -1 means no user; OnLoad overwrites it from the query string on every request, including
        /// postbacks.
        /// </summary>
        int currentUserID = -1;
        SBContext sbContext;

        StatusMessage statusMessage;
        Literal userName;
        RadioButton deleteAndReassignContentOption;
        TextBox reassignUserName;
        RadioButton deleteOption;
        TextBox adminUserName;
        Button deleteButton;
        Button cancelButton;

        #endregion

        #region Overridden Methods

        protected override void Authorize()
        {
            // The base constructor calls this, so it runs when the control is created. The base
            // login and control-panel check comes first, and this override then also requires
            // member-administrator rights.
            base.Authorize();

            if (!SBContext.Current.User.IsMemberAdministrator)
                Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            // The default skin is used only when none was set, so a host can supply its own.
            if (base.SkinName == null) base.SkinName = "Users/Skin-DeleteUser.ascx";
            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            statusMessage = FindControl("StatusMessage") as StatusMessage;
            userName = FindControl("UserName") as Literal;
            deleteAndReassignContentOption = FindControl("DeleteAndReassignContentOption") as RadioButton;
            reassignUserName = FindControl("ReassignUserName") as TextBox;
            deleteOption = FindControl("DeleteOption") as RadioButton;
            adminUserName = FindControl("AdminUserName") as TextBox;
            deleteButton = FindControl("DeleteButton") as Button;
            deleteButton.Click += new EventHandler(DeleteButton_Click);
            cancelButton = FindControl("CancelButton") as Button;
            cancelButton.Click += new EventHandler(CancelButton_Click);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Makes sure the child control tree exists before the fields below are read.
            this.EnsureChildControls();

            // A missing userID yields the default -1, which skips the lookup and falls into the
            // error branch.
            CurrentUserID = sbContext.GetIntFromQueryString("userID", -1);
            User u = null;
            if (CurrentUserID > 0)
            {
                u = Users.GetUser(CurrentUserID, false);
            }

            // Disabling the delete button keeps a click from reaching DeleteButton_Click for an
            // unknown or anonymous user; the early return also leaves the page title unset.
            if (u == null || u.IsAnonymous)
            {
                statusMessage.Visible = true;
                statusMessage.MessageType = StatusMessageType.Error;
                statusMessage.Text = "待删除的用户不存在！";
                deleteButton.Enabled = false;
                return;
            }

            SetPageTitle("删除用户");
            if (!Page.IsPostBack)
            {
                // On postbacks the Literal keeps this text through view state, so it only needs
                // setting on the first load.
                userName.Text = u.UserName;
            }
        }
        #endregion


        /// <summary>
        /// 删除用户信息按钮被单击时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DeleteButton_Click(object sender, EventArgs e)
        {
            // Stays UnKnownError when neither option is checked, so the switch then reports an
            // unknown error.
            DeleteUserStatus deleteStatus = DeleteUserStatus.UnKnownError; ;

            if (deleteAndReassignContentOption.Checked) // 删除用户，并且将用户生成的内容转给指定用户。
            {
                if (ValueHelper.IsNullOrEmpty(reassignUserName.Text))
                {
                    statusMessage.Visible = true;
                    statusMessage.MessageType = StatusMessageType.Error;
                    statusMessage.Text = "请填写待删除用户的内容要转给哪个用户";
                    return;
                }

                // The switch below maps this status to a message; the deleteOption block that
                // follows replaces it if that option is also checked.
                deleteStatus = Users.DeleteUserAndReassignContent(CurrentUserID, reassignUserName.Text.Trim());
            }


            if (deleteOption.Checked) //删除用户，并且将用户不能删除的内容转给指定用户
            {
                if (ValueHelper.IsNullOrEmpty(adminUserName.Text))
                {
                    statusMessage.Visible = true;
                    statusMessage.MessageType = StatusMessageType.Error;
                    statusMessage.Text = "请填写待删除用户不能删除的内容要转给哪个用户";
                    return;
                }

                deleteStatus = Users.DeleteUser(CurrentUserID, adminUserName.Text.Trim());
            }

            // Any status not listed here leaves the page unchanged and shows no message.
            switch (deleteStatus)
            {
                case DeleteUserStatus.Success:

                    // Closes the modal with the argument "true", which the cancel path does not
                    // pass.
                    ModalHelper.ClosePage(this.Page, "true"); // 关闭编辑用户模态窗口

                    break;
                case DeleteUserStatus.UserDoesnotExist:
                    statusMessage.Visible = true;
                    statusMessage.MessageType = StatusMessageType.Error;
                    statusMessage.Text = "待删除的用户不存在";
                    break;
                case DeleteUserStatus.NewUserDoesnotExist:
                    statusMessage.Visible = true;
                    statusMessage.MessageType = StatusMessageType.Error;
                    statusMessage.Text = "指定接管待删除用户内容的用户不存在";
                    break;
                case DeleteUserStatus.UnKnownError:
                    statusMessage.Visible = true;
                    statusMessage.MessageType = StatusMessageType.Error;
                    statusMessage.Text = "发生未知错误";
                    break;
            }
        }

        /// <summary>
        /// 取消按钮被单击时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CancelButton_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(this.Page);
        }

        /// <summary>
        /// UserID to being edited
        /// </summary>
        public int CurrentUserID
        {
            get { return currentUserID; }
            set { currentUserID = value; }
        }
    }
}
