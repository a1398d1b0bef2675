/*
 * Lets a content administrator add a new recommendation category or edit an existing one,
 * depending on the TypeID query-string value. Authorize turns other users away,
 * AttachChildControls finds the skin's inputs and wires both buttons, and OnLoad fills the form on
 * the first request only. Bind loads the type dropdown and, in edit mode, the stored values.
 * SaveButton_Click then updates or creates the record and closes the modal page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using TunyNet.Data;
using TunyNet.Utils;
using TunyNet.Web.UI;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Web.Manage.Controls
{
	/// <summary>
	/// 编辑推荐项目类别控件
	/// </summary>
	public class CommendedItemTypeEditor : ManageBaseControl
	{
		#region 页面控件

		private SBContext wlContext = SBContext.Current;
		
		private TextBox typeID = null;
		private CustomValidator typeIDCustomValidator = null;
		private TextBox typeName = null;
        private DropDownList commendType = null;
		private TextBox typeDescription = null;
	

		private LinkButton saveButton = null;
		private LinkButton cancelButton = null;

		#endregion

        protected override void Authorize()
        {
            base.Authorize();

            // Only users with the IsContentAdministrator flag may open the editor; anyone else
            // goes to RedirectOrExcpetion with ControlPanelAccessDenied.
            if (!wlContext.User.IsContentAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.ControlPanelAccessDenied);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null) SkinName = "Commends/Skin-CommendedItemTypeEditor.ascx";

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// Child controls are created before Bind, so the input fields it writes to are already
			// assigned.
			this.EnsureChildControls();
	
			if (!Page.IsPostBack) Bind();
		}


		protected override void AttachChildControls()
		{
			typeID = FindControl("TypeID") as TextBox;
			typeIDCustomValidator = FindControl("TypeIDCustomValidator") as CustomValidator;
			typeName = FindControl("TypeName") as TextBox;
			typeDescription = FindControl("TypeDescription") as TextBox;
            commendType = FindControl("CommendType") as DropDownList;

			saveButton = FindControl("SaveButton") as LinkButton;
			// Both buttons are dereferenced without a check, so the skin must contain SaveButton
			// and CancelButton.
			saveButton.Click += new EventHandler(SaveButton_Click);

			cancelButton = FindControl("CancelButton") as LinkButton;
			cancelButton.Click += new EventHandler(CancelButton_Click);
		}

		private void Bind()
		{
			string title = string.Empty;

			// A TypeID of 0 or a missing TypeID means add mode; any positive value means edit mode
			// for that category.
			int commendTypeID = wlContext.GetIntFromQueryString("TypeID", 0);

            commendType.Items.Clear();
            // The dropdown lists the commend types, with each entry's key as the value and its
            // text as the label.
            commendType.DataSource = Wordbook.Instance().CommendTypes;
            commendType.DataTextField = "value";
            commendType.DataValueField = "key";
            commendType.DataBind();
			
			if (commendTypeID > 0)
			{
				title = "更新推荐类别";
				
				// This local commendType holds the record and hides the dropdown field, which is
				// reached through this.commendType.
				CommendedItemType commendType = CommendedItems.GetCommendedItemType(commendTypeID);
				if ( commendType != null )
				{
					typeID.Text = commendType.TypeID.ToString();
					typeName.Text = commendType.TypeName;

					typeDescription.Text = commendType.TypeDescription;

                    // The stored enum is matched against the dropdown by its integer value, for
                    // example type 2 selects the item whose value is "2".
                    ListItem it = this.commendType.Items.FindByValue(((int)commendType.CommendType).ToString());
                    if (it != null) it.Selected = true;
				}
				// In edit mode the ID box is disabled so the category's ID cannot change.
				typeID.Enabled = false;
			}
			else
			{
				title = "添加推荐类别";
			}
			Header.AddTitle(title,Context);
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			CommendedItemType commendType;
			int commendTypeID = wlContext.GetIntFromQueryString("TypeID", 0);
			
			
			if (commendTypeID > 0)
			{
				commendType = CommendedItems.GetCommendedItemType(commendTypeID);

                commendType.TypeName = typeName.Text.Trim();
                // The selected value string is parsed to an int and cast to CommendType.
                commendType.CommendType = (CommendType)int.Parse(this.commendType.SelectedValue);
				commendType.TypeDescription = typeDescription.Text.Trim();

				CommendedItems.UpdateCommendedItemType(commendType);
			}
			else
			{
				// In add mode the typed ID must parse as an int, and if it already exists the
				// validator is marked invalid and the page stays open.
				if (CommendedItems.IsTypeIDExist(int.Parse(typeID.Text)))
				{
					typeIDCustomValidator.IsValid = false;
					typeIDCustomValidator.ErrorMessage = "此类别ID已经存在，请填写其他数字";
					return;
				}
				
				commendType = new CommendedItemType();

                commendType.CommendType = (CommendType)int.Parse(this.commendType.SelectedValue);
				commendType.TypeID = int.Parse(typeID.Text);
				commendType.TypeName = typeName.Text.Trim();
				commendType.TypeDescription = typeDescription.Text.Trim();
				
				CommendedItems.CreateCommendedItemType(commendType);				
			}
			// The modal is closed with "true" only after a save; Cancel closes it without that
			// argument.
			ModalHelper.ClosePage(Page, "true");
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			ModalHelper.ClosePage(Page);
		}
	}
}
