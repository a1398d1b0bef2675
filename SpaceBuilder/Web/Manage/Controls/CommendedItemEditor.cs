/*
 * Lets a content or user-domain administrator change the sort order of one commended item, picked
 * by the CommendID query-string value, inside a modal page. OnInit picks a default skin,
 * AttachChildControls finds the skin's controls and wires both buttons, and OnLoad fills the
 * fields from the stored item on the first request only. Saving reloads the item by the same ID,
 * applies the typed sort order, stores it and closes the modal with the result "true"; cancelling
 * closes it with no result.
 */
using System;
using SpaceBuilder.Controls;
using SpaceBuilder.Utils;
using SpaceBuilder.Components;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class CommendedItemEditor : ManageBaseControl
    {
        /// <summary>
        /// Captured when the control is built; both Bind and SaveButton_Click read the query string
        /// from it.
        /// </summary>
        private SBContext wlContext = SBContext.Current;

        private TextBox sortOrder;
        private Literal itemName, typeName, commendedDate;
        private LinkButton saveButton, cancelButton;

        protected override void Authorize()
        {
            base.Authorize();

            if (!(wlContext.User.IsContentAdministrator||
                wlContext.User.IsUserDomainAdministrator))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion();
        }

        protected override void OnInit(EventArgs e)
        {
            // A skin set in markup wins; this default applies only when none was given.
            if (this.SkinName == null)
                this.SkinName = "Commends/Skin-CommendedItemEditor.ascx";
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SpaceBuilder.Controls.Header.AddTitle("更新推荐信息", this.Context);
            this.EnsureChildControls();
            // Binding only on the first request keeps the sort order typed by the user from being
            // overwritten before SaveButton_Click reads it.
            if (!Page.IsPostBack)
                Bind();
        }

        protected override void AttachChildControls()
        {
            sortOrder = this.FindControl("SortOrder") as TextBox;
            itemName = this.FindControl("ItemName") as Literal;
            typeName = this.FindControl("TypeName") as Literal;
            commendedDate = this.FindControl("CommendedDate") as Literal;
            saveButton = this.FindControl("SaveButton") as LinkButton;
            saveButton.Click += new EventHandler(SaveButton_Click);
            cancelButton = this.FindControl("CancelButton") as LinkButton;
            cancelButton.Click += new EventHandler(CancelButton_Click);
        }

        private void Bind()
        {
            // An absent CommendID gives -1; when no item is found for the ID the fields stay
            // empty.
            int commendID = wlContext.GetIntFromQueryString("CommendID", -1);
            CommendedItem ci = CommendedItems.GetCommendedItem(commendID);
            if (ci != null)
            {
                sortOrder.Text = ci.SortOrder.ToString();
                itemName.Text = ci.ItemName;
                typeName.Text = ci.TypeName;
                commendedDate.Text = Formatter.FormatDate(ci.CommendedDate);
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            int commendID = wlContext.GetIntFromQueryString("CommendID", -1);
            CommendedItem ci = CommendedItems.GetCommendedItem(commendID);
            ci.SortOrder = int.Parse(sortOrder.Text);
            SpaceBuilder.Components.CommendedItems.UpdateCommendedItem(ci);
            TunyNet.Web.UI.ModalHelper.ClosePage(this.Page, "true");
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            TunyNet.Web.UI.ModalHelper.ClosePage(this.Page);
        }
    }
}
