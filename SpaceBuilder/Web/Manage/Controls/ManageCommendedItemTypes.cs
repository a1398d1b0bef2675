/*
 * Admin control that lists every commended-item type with edit and delete actions. Authorize runs
 * the base check and then requires a content administrator. AttachChildControls sets the create
 * link's URL and wires the repeater's row and command handlers. OnLoad registers the refresh
 * script, binds on first request only and sets the page title. Each row shows the type's ID, name,
 * description and commend type name, plus an edit link to its update page and a delete button that
 * carries its ID. The Delete command removes the type and rebinds the list.
 */
using System;
using System.Collections.Generic;

using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Utils;
    
	
namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 管理推荐信息类别
    /// </summary>
    public class ManageCommendedItemTypes : ManageBaseControl
    {
        /// <summary>
        /// The context is captured when the control is constructed, not in OnInit.
        /// </summary>
        private SBContext wlContext = SBContext.Current;
        private ModalLink createButton;
        private Repeater commendedItemTypesRepeater;

        #region 权限检查

        protected override void Authorize()
        {
            base.Authorize();

            // This check runs after the base authorization and also requires the user to be a
            // content administrator.
            if (!wlContext.User.IsContentAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.CustomMessage_CanNotVisitThePage);
        }

        #endregion

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Commends/Skin-ManageCommendedItemTypes.ascx";

            base.OnInit(e);
        }

        #endregion

        #region 重载事件

        protected override void AttachChildControls()
        {
            this.createButton = this.FindControl("CreateButton") as ModalLink;
            // The create link opens the type-creation page, and its URL is set as soon as the
            // skin's controls are found.
            this.createButton.Url = ManagerUrls.Instance().CreateCommendedItemType();


            this.commendedItemTypesRepeater = this.FindControl("CommendedItemTypesRepeater") as Repeater;
            // Both handlers are wired only when the skin supplies the repeater.
            if (this.commendedItemTypesRepeater != null)
            {
                this.commendedItemTypesRepeater.ItemDataBound += new RepeaterItemEventHandler(this.CommendedItemsRepeater_ItemDataBound);
                this.commendedItemTypesRepeater.ItemCommand += new RepeaterCommandEventHandler(this.CommendedItemsRepeater_ItemCommand);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.EnsureChildControls();

            //刷新标识
            RefreshJavaScript.RegisterRefresh(this.Page);

            // On postbacks the repeater rebuilds its rows from view state so ItemCommand can fire;
            // after a delete, the list is rebound explicitly.
            if (!Page.IsPostBack)
            {
                this.Bind();
            }


            SetPageTitle("推荐信息类别管理");
        }


        #endregion



        #region 绑定

        /// <summary>
        /// 绑定
        /// </summary>
        private void Bind()
        {
            // CommendType.All fetches the types of every commend type, not just one.
            IList<CommendedItemType> commendedItemTypes = CommendedItems.GetCommendedItemTypes(CommendType.All);

            
            this.commendedItemTypesRepeater.DataSource = commendedItemTypes;
            this.commendedItemTypesRepeater.DataBind();
        }


        private void CommendedItemsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows are filled; header, footer and separator rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                CommendedItemType commendedItemType = e.Item.DataItem as CommendedItemType;

                if (commendedItemType != null)
                {
                    Literal typeIDLiteral = e.Item.FindControl("TypeID") as Literal;
                    if (typeIDLiteral != null)
                        typeIDLiteral.Text = commendedItemType.TypeID.ToString();

                    Literal typeNameLiteral = e.Item.FindControl("TypeName") as Literal;
                    if (typeNameLiteral != null)
                        typeNameLiteral.Text = commendedItemType.TypeName;

                    Literal typeDescriptionLiteral = e.Item.FindControl("TypeDescription") as Literal;
                    if (typeDescriptionLiteral != null)
                        typeDescriptionLiteral.Text = commendedItemType.TypeDescription;

                    Literal commendTypeNameLiteral = e.Item.FindControl("CommendTypeName") as Literal;
                    if (commendTypeNameLiteral != null)
                        commendTypeNameLiteral.Text = commendedItemType.CommendTypeName;
                    

                    ModalLink editButton = e.Item.FindControl("EditButton") as ModalLink;
                    if (editButton != null)
                    {
                        editButton.Url = ManagerUrls.Instance().UpdateCommendedItemType(commendedItemType.TypeID);
                    }



                    LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                    if (deleteButton != null)
                    {
                        // The type ID travels as the command argument string and is parsed back in
                        // ItemCommand.
                        deleteButton.CommandArgument = commendedItemType.TypeID.ToString();
                        // A client-side confirm warns that all commended content under the type is
                        // deleted too; cancelling returns false and stops the postback.
                        deleteButton.Attributes["onclick"] = "if (!confirm('确定要删除此推荐类别吗?注意：此类别下的所有推荐内容都将被删除!')) return false;";
                    }
                }
            }
        }

        /// <summary>
        /// 此Repeater的Command处理
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void CommendedItemsRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // Only the "Delete" command is handled, so the skin's button must use that
            // CommandName; any other command is ignored.
            if (e.CommandName == "Delete")
            {
                // Parses back the ID stored in ItemDataBound; for example, TypeID 12 is sent as
                // "12" and becomes 12 again.
                int typeID = int.Parse(e.CommandArgument.ToString());

                CommendedItems.DeleteCommendedItemType(typeID);

                // Rebinding makes the deleted type disappear in this same response.
                this.Bind();
            }
        }

        #endregion
    }
}
