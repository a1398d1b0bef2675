/*
 * Edits which roles the context user belongs to through a two-sided list. The right side holds the
 * user's current roles, and the left side holds the assignable roles the user does not yet have.
 * Saving replaces all of the user's memberships with exactly the right-hand list, then closes the
 * modal page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls;
using System.Collections.Specialized;
using SpaceBuilder.Components;
using TunyNet.Web.UI;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class UserRolesEditor:ManageBaseControl
    {
        SBContext sbContext;
        DualList userRolesDualList;
        LinkButton saveButton;
        LinkButton cancelButton;

        protected override void Authorize()
        {
            base.Authorize();
            // Only users whose IsMemberAdministrator flag is set get past this check; anyone else
            // is handed to RedirectOrExcpetion with NoPermission.
            if (!SBContext.Current.User.IsMemberAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if(this.SkinName==null)
                this.SkinName = "Users/Skin-UserRolesEditor.ascx";

            sbContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            userRolesDualList = this.FindControl("UserRolesDualList") as DualList;
            saveButton = this.FindControl("SaveButton") as LinkButton;
            cancelButton = this.FindControl("CancelButton") as LinkButton;

            // SaveButton is wired without a null check and must exist in the skin, while
            // CancelButton is optional.
            saveButton.Click += this.Save_Click;

            if (cancelButton != null)
            {
                cancelButton.Click += Cancel_Click;
                // Cancel skips validation so the page can close even when validators on the form
                // would fail.
                cancelButton.CausesValidation = false;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            if (!Page.IsPostBack)
            {
                Header.AddTitle("设置用户角色",sbContext.Context);

                //LeftDataSource中不能出现系统内部Role
                List<Role> rolesCanConnectToUser = Roles.GetRolesCanConnectToUser();
                List<Role> rolesOnRight = Roles.GetRoles(sbContext.UserID, true);

                List<Role> roles = new List<Role>();
                roles.AddRange(rolesCanConnectToUser);

                // Contains and Remove use Role's Equals, so a held role leaves the left list only
                // if it compares equal to the entry returned by GetRolesCanConnectToUser.
                foreach (Role role in rolesOnRight)
                {
                    if (roles.Contains(role))
                        roles.Remove(role);
                }

                userRolesDualList.LeftDataSource = roles;

                foreach (Role role in roles)
                {
                    // Each item shows the friendly name but carries the role name as its value,
                    // which is what Save_Click reads.
                    ListItem item = new ListItem(role.FriendlyRoleName, role.RoleName);
                    userRolesDualList.LeftItems.Add(item);
                }

                foreach (Role role in rolesOnRight)
                {
                    ListItem item = new ListItem(role.FriendlyRoleName, role.RoleName);
                    userRolesDualList.RightItems.Add(item);
                }
            }
        }

        protected virtual void Save_Click(object sender, EventArgs e)
        {
            StringCollection sc = new StringCollection();
            foreach (ListItem item in userRolesDualList.RightItems)
            {
                sc.Add(item.Value);
            }

            string[] roles = new string[sc.Count];
            sc.CopyTo(roles, 0);
            // Memberships are cleared before adding, so roles moved back to the left are dropped;
            // with an empty right list the user ends with no roles.
            Roles.RemoveUserFromAllRoles(sbContext.UserID);
            Roles.AddUserToRoles(sbContext.UserID, roles);

            ModalHelper.ClosePage(this.Page);
        }

        protected virtual void Cancel_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(this.Page);
        }
    }
}
