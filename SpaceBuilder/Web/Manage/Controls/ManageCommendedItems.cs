/*
 * An ASP.NET skinned control that lists commended items for content administrators, with a type
 * filter, links to each item and a delete action per row. Authorize blocks other users, OnInit
 * picks a default skin, and AttachChildControls finds the drop-down and repeater in the skin and
 * wires their events. On the first request OnLoad fills the drop-down and calls Bind. Bind queries
 * items for the selected type and binds the repeater, whose ItemDataBound fills each row. Deleting
 * a row or changing the type calls Bind again.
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
    /// 管理推荐信息
    /// </summary>
    public class ManageCommendedItems : ManageBaseControl
    {
        /// <summary>
        /// Captured when the control is constructed; Authorize reads the current user from it.
        /// </summary>
        private SBContext wlContext = SBContext.Current;
        private DropDownList commendedItemTypeDropDownList;
        private Repeater commendedItemsRepeater;

        #region 权限检查

        protected override void Authorize()
        {
            base.Authorize();

            // Runs after the base check, so non-content-administrators are sent through
            // PermissionBase with a custom-message exception type instead of seeing the page.
            if (!wlContext.User.IsContentAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.CustomMessage_CanNotVisitThePage);
        }

        #endregion

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            // The default skin path is set only when none was assigned, so a host page can supply
            // its own skin before OnInit runs.
            if (this.SkinName == null)
                this.SkinName = "Commends/Skin-ManageCommendedItems.ascx";

            base.OnInit(e);

        }

        #endregion

        #region 重载事件

        protected override void AttachChildControls()
        {
            // The skin must contain a DropDownList with this ID, because the next line subscribes
            // to its event without a null check.
            this.commendedItemTypeDropDownList = this.FindControl("CommendedItemTypeDropDownList") as DropDownList;
            this.commendedItemTypeDropDownList.SelectedIndexChanged += new EventHandler(this.CommendedItemTypeDropDownList_SelectedIndexChanged);
            // The repeater lookup is checked for null here, but Bind uses the field directly, so a
            // skin used with this control needs it too.
            this.commendedItemsRepeater = this.FindControl("CommendedItemsRepeater") as Repeater;
            if (this.commendedItemsRepeater != null)
            {
                this.commendedItemsRepeater.ItemDataBound += new RepeaterItemEventHandler(this.CommendedItemsRepeater_ItemDataBound);
                this.commendedItemsRepeater.ItemCommand += new RepeaterCommandEventHandler(this.CommendedItemsRepeater_ItemCommand);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Forces AttachChildControls to have run, so both control fields are set before Bind
            // reads them below.
            this.EnsureChildControls();

            //刷新标识
            RefreshJavaScript.RegisterRefresh(this.Page);


            // The drop-down is filled only on the first request; on postbacks view state keeps the
            // list and its selection, and the event handlers do the rebinding.
            if (!Page.IsPostBack)
            {
                SetPageTitle("推荐信息管理");


                IList<CommendedItemType> commendedItemTypes = CommendedItems.GetCommendedItemTypes(CommendType.All);

                this.commendedItemTypeDropDownList.Items.Clear();

                // The value "0" marks "all types"; Bind checks for exactly this string.
                this.commendedItemTypeDropDownList.Items.Add(new ListItem("所有推荐类别", "0"));

                foreach (CommendedItemType commendedItemType in commendedItemTypes)
                {
                    this.commendedItemTypeDropDownList.Items.Add(new ListItem(commendedItemType.TypeName, commendedItemType.TypeID.ToString()));
                }

                // Selecting "0" makes the first Bind list items of every type.
                this.commendedItemTypeDropDownList.SelectedValue = "0";

                this.Bind();

            }
        }


        #endregion



        #region 绑定

        /// <summary>
        /// 绑定
        /// </summary>
        private void Bind()
        {
            CommendedItemQuery commendedItemQuery = new CommendedItemQuery();

            // For "0" the query's TypeID is left unset; any other value is parsed, so selecting
            // the item with value "3" filters on TypeID 3.
            if (!this.commendedItemTypeDropDownList.SelectedValue.Equals("0"))
            {
                commendedItemQuery.TypeID = int.Parse(this.commendedItemTypeDropDownList.SelectedValue);
            }

            commendedItemQuery.SortBy = SortCommendeItemsBy.CommendedDate;
            commendedItemQuery.SortOrder = SortOrder.Ascending;

            // A page size of 9999 together with IgnorePaging asks for all matching records as one
            // list, oldest commendation first.
            commendedItemQuery.PageSize = 9999;
            commendedItemQuery.IgnorePaging = true;

            TunyNet.Data.Utils.PagingDataSet<CommendedItem> commendedItemPagingDataSet = CommendedItems.GetCommendedItems(commendedItemQuery);

            
            this.commendedItemsRepeater.DataSource = commendedItemPagingDataSet.Records;
            this.commendedItemsRepeater.DataBind();
        }


        /// <summary>
        /// Fills one repeater row from its CommendedItem. Every child control is looked up by ID
        /// and set only if found, so a skin may leave any of them out.
        /// </summary>
        private void CommendedItemsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item, so only Item and
            // AlternatingItem rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                CommendedItem commendedItem = e.Item.DataItem as CommendedItem;

                if (commendedItem != null)
                {
                    Literal sortOrderLiteral = e.Item.FindControl("SortOrder") as Literal;
                    if (sortOrderLiteral != null)
                        sortOrderLiteral.Text = commendedItem.SortOrder.ToString();

                    HyperLink itemNameHyperLink = e.Item.FindControl("ItemName") as HyperLink;
                    if (itemNameHyperLink != null)
                    {
                        itemNameHyperLink.Text = commendedItem.ItemName;
                        itemNameHyperLink.Target = "_blank";

                        // 链接到推荐的对象的页面 Links to the page of the commended thing
                        switch (commendedItem.CommendType)
                        {
                            case CommendType.Club:
                                itemNameHyperLink.NavigateUrl = SpaceBuilder.Clubs.Components.ClubUrls.Instance().ClubDomainHome(commendedItem.ItemID);
                                break;
                            case CommendType.Event:
                                itemNameHyperLink.NavigateUrl = ChannelUrls.Instance().ShowEvent(commendedItem.ItemID);
                                break;
                            case CommendType.Blog:
                                itemNameHyperLink.NavigateUrl = UserUrls.Instance().BlogHome(commendedItem.ApplicationKey);
                                break;
                            case CommendType.BlogPost:
                                itemNameHyperLink.NavigateUrl = SpaceBuilder.Blogs.Components.BlogUrls.Instance().ShortLink(commendedItem.ItemID);
                                break;
                            case CommendType.Gallery:
                                itemNameHyperLink.NavigateUrl = UserUrls.Instance().ViewGallery(commendedItem.ApplicationKey);
                                break;
                            case CommendType.Picture:
                                itemNameHyperLink.NavigateUrl = SpaceBuilder.Galleries.Components.GalleryUrls.Instance().ViewPicture(commendedItem.ApplicationKey, commendedItem.ItemID);
                                break;
                            case CommendType.Bookmark:
                                itemNameHyperLink.NavigateUrl = ChannelUrls.Instance().ShowBookmark(commendedItem.ItemID);
                                break;
                            case CommendType.FileSection:
                                itemNameHyperLink.NavigateUrl = SpaceBuilder.Files.Components.FileUrls.Instance().ViewFile(commendedItem.ApplicationKey, commendedItem.ItemID);
                                break;
                        }
                    }

                    Literal typeNameLiteral = e.Item.FindControl("TypeName") as Literal;
                    if (typeNameLiteral != null)
                        typeNameLiteral.Text = commendedItem.TypeName;

                    Literal commendTypeNameLiteral = e.Item.FindControl("CommendTypeName") as Literal;
                    if (commendTypeNameLiteral != null)
                        commendTypeNameLiteral.Text = commendedItem.CommendTypeName;

                    Literal commenderLiteral = e.Item.FindControl("Commender") as Literal;
                    if (commenderLiteral != null)
                        commenderLiteral.Text = commendedItem.Commender;
                    
                    Literal commendedDateLiteral = e.Item.FindControl("CommendedDate") as Literal;
                    if (commendedDateLiteral != null)
                        commendedDateLiteral.Text = Formatter.FormatDate(commendedItem.CommendedDate);


                    ModalLink updateButton = e.Item.FindControl("UpdateButton") as ModalLink;
                    if (updateButton != null)
                    {
                        // The edit dialog is keyed by CommendID, the commendation record, not by
                        // the ItemID of the commended object.
                        updateButton.Url = ManagerUrls.Instance().UpdateCommendedItem(commendedItem.CommendID);
                    }

                    LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                    if (deleteButton != null)
                    {
                        // The CommendID travels as the command argument, and ItemCommand parses it
                        // back with int.Parse. The button's CommandName must be "Delete" for the
                        // handler to act.
                        deleteButton.CommandArgument = commendedItem.CommendID.ToString();
                        // If the user cancels the browser confirm, the click returns false and no
                        // postback happens.
                        deleteButton.Attributes["onclick"] = "if (!confirm('确实要取消此用户推荐吗?')) return false;";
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
            // Only the "Delete" command is handled; any other command name is ignored.
            if (e.CommandName == "Delete")
            {
                int commendID = int.Parse(e.CommandArgument.ToString());

                CommendedItems.DeleteCommendedItem(commendID);

                // The list is rebound after the delete, using the type still selected in the
                // drop-down, so the deleted row disappears.
                this.Bind();
            }
        }

        #endregion





        private void CommendedItemTypeDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the repeater with the newly selected type as the filter.
            this.Bind();
        }

    }
}
