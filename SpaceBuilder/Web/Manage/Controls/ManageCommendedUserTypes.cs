/*
 * Lists the recommended-user categories for the Member user type, letting content or user-domain
 * administrators open create and edit dialogs and delete categories. AttachChildControls points
 * the create link at its page and hooks the repeater's data-binding and command events, and OnLoad
 * registers the page refresh script and binds on the first request. Each row gets its edit URL and
 * a delete button whose CommandArgument holds the type ID, which the command handler parses to
 * delete the category and rebind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TunyNet.Data.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageCommendedUserTypes : ManageBaseControl
    {
        /// <summary>
        /// Captured by the field initializer when the control is constructed, not in OnInit.
        /// </summary>
        private SBContext wlContext = SBContext.Current;

        private ModalLink createButton;

        private Repeater commendedUserTypesRepeater;

        #region Authorize

        protected override void Authorize()
        {
            base.Authorize();

            // Either of the two administrator roles is enough to pass.
            if (!(wlContext.User.IsContentAdministrator || wlContext.User.IsUserDomainAdministrator))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);
        }

        #endregion

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Commends/Skin-ManageCommendedUserTypes.ascx";

            base.OnInit(e);
        }

        #endregion

        #region Attach Child Controls

        protected override void AttachChildControls()
        {
            createButton = this.FindControl("CreateButton") as ModalLink;
            // Used without a null check, so the skin must contain a CreateButton control.
            createButton.Url = ManagerUrls.Instance().CreateCommendedUserType();

            commendedUserTypesRepeater = this.FindControl("CommendedUserTypesRepeater") as Repeater;
            if (commendedUserTypesRepeater != null)
            {
                commendedUserTypesRepeater.ItemDataBound += new RepeaterItemEventHandler(CommendedUsersRepeater_ItemDataBound);
                commendedUserTypesRepeater.ItemCommand += new RepeaterCommandEventHandler(CommendedUsersRepeater_ItemCommand);
            }
        }
        #endregion

        #region OnLoad

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            // Registered on every request, postbacks included, not only the first.
            RefreshJavaScript.RegisterRefresh(this.Page);

            if (!this.Page.IsPostBack)
            {
                // Binding happens only on the first request; after a delete the command handler
                // rebinds itself.
                SetPageTitle("推荐用户类别管理");

                Bind();
            }
        }

        #endregion

        private void Bind()
        {
            IList<CommendedUserType> items = CommendedUsers.GetCommendedUserTypes( UserType.Member);
            commendedUserTypesRepeater.DataSource = items;
            commendedUserTypesRepeater.DataBind();
        }

        private void CommendedUsersRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                CommendedUserType item = e.Item.DataItem as CommendedUserType;

                if (item != null)
                {
                    Literal typeID = e.Item.FindControl("TypeID") as Literal;
                    if (typeID != null)
                        typeID.Text = item.TypeID.ToString();
                    Literal typeName = e.Item.FindControl("TypeName") as Literal;
                    if (typeName != null)
                        typeName.Text = item.TypeName;
                    Literal typeDescription = e.Item.FindControl("TypeDescription") as Literal;
                    if (typeDescription != null)
                        typeDescription.Text = item.TypeDescription;
                    ModalLink editButton = e.Item.FindControl("EditButton") as ModalLink;
                    if (editButton != null)
                    {
                        editButton.Url = ManagerUrls.Instance().UpdateCommendedUserType(item.TypeID);
                    }
                    LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                    if (deleteButton != null)
                    {
                        // The type ID travels in CommandArgument and is parsed back in
                        // ItemCommand, e.g. type 7 becomes "7" and then 7 again.
                        deleteButton.CommandArgument = item.TypeID.ToString();
                        // The prompt warns that every recommendation under the category goes with
                        // it; returning false stops the postback.
                        deleteButton.Attributes["onclick"] = "if (!confirm('确定要删除此推荐类别吗?注意：此类别下的所有推荐内容都将被删除!')) return false;";
                    }
                }
            }
        }

        private void CommendedUsersRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // Only the "Delete" command name is handled, and any other command from the row is
            // ignored.
            if (e.CommandName == "Delete")
            {
                int typeID = int.Parse(e.CommandArgument.ToString());
                CommendedUsers.DeleteCommendedUserType(typeID);
                // Rebinding removes the deleted category from the list shown.
                Bind();
            }
        }

    }
}
