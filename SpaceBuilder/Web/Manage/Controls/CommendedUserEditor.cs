/*
 * Lets a content or user-domain administrator change the sort order of one commended user in a
 * modal dialog. The record is found by the CommendID query-string value both when the form is
 * first shown and again on save, so that value must stay in the URL across the postback. Save
 * writes only the sort order and closes the dialog with "true"; cancel closes it with no value.
 */
#region

using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Web.Manage.Controls;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Events.Components;

#endregion

namespace SpaceBuilder.Web.Manage.Controls
{
    public class CommendedUserEditor : ManageBaseControl
    {
        /// <summary>
        /// Captured when the control is created and shared by authorization, binding and save.
        /// </summary>
        SBContext wlContext = SBContext.Current;

        private TextBox sortOrder;
        private Literal displayName;
        private Literal typeName;
        private Literal commendedDate;
        private LinkButton saveButton;
        private LinkButton cancelButton;

        protected override void Authorize()
        {
            base.Authorize();
            // Either admin role is enough; anyone else goes to the authentication exception path.
            if (!(this.wlContext.User.IsContentAdministrator || this.wlContext.User.IsUserDomainAdministrator))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AuthenticationException);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
            {
                SkinName = "Commends/Skin-CommendedUserEditor.ascx";
            }

            base.OnInit(e);
        }


        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            SpaceBuilder.Controls.Header.AddTitle("更新推荐用户", this.Context);

            this.EnsureChildControls();
            // Fields are filled only on first load so a postback keeps the sort order the user
            // typed.
            if (!Page.IsPostBack)
            {
                Bind();
            }
        }

        protected override void AttachChildControls()
        {
            this.sortOrder = this.FindControl("SortOrder") as TextBox;
            this.displayName = this.FindControl("DisplayName") as Literal;
            this.typeName = this.FindControl("TypeName") as Literal;
            this.commendedDate = this.FindControl("CommendedDate") as Literal;
            this.saveButton = this.FindControl("SaveButton") as LinkButton;
            this.saveButton.Click += new EventHandler(SaveButton_Click);
            this.cancelButton = this.FindControl("CancelButton") as LinkButton;
            this.cancelButton.Click += new EventHandler(CancelButton_Click);
        }

        private void Bind()
        {
            // -1 is used when CommendID is missing; if no record is found, the fields stay empty.
            int commendID = wlContext.GetIntFromQueryString("CommendID", -1);
            CommendedUser commendedUser = CommendedUsers.GetCommendedUser(commendID);
            if (commendedUser != null)
            {
                this.sortOrder.Text = commendedUser.SortOrder.ToString();
                this.displayName.Text = commendedUser.DisplayName;
                this.typeName.Text = commendedUser.TypeName;
                this.commendedDate.Text = Utils.Formatter.FormatDate(commendedUser.CommendedDate);
            }
        }

        void SaveButton_Click(object sender, EventArgs e)
        {
            // The record is fetched again rather than kept from Bind, so the save works on its
            // stored state with only the sort order changed.
            int commendID = wlContext.GetIntFromQueryString("CommendID", -1);
            CommendedUser commendedUser = CommendedUsers.GetCommendedUser(commendID);
            commendedUser.SortOrder = int.Parse(sortOrder.Text);
            CommendedUsers.UpdateCommendedUser(commendedUser);
            // Closes the modal with the value "true", unlike the cancel handler, which passes no
            // value.
            TunyNet.Web.UI.ModalHelper.ClosePage(this.Page, "true");
        }

        void CancelButton_Click(object sender, EventArgs e)
        {
            TunyNet.Web.UI.ModalHelper.ClosePage(this.Page);
        }

    }
}
