/*
 * Shows all event categories to administrators as an indented tree, with links to view, edit,
 * delete and add child categories. BindData loads every category and binds the repeater. Row
 * binding hides categories deeper than the configured CategoryDepth and indents each row by its
 * depth. It shows an add-child link only where one more level is allowed. Deleting goes through
 * the item command, which alerts when a category still holds events and rebinds the list either
 * way.
 */
using System;
using System.Collections.Generic;
using SpaceBuilder.Events.Components;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using TunyNet.Web.UI;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Events.Configuration;
using SpaceBuilder.Posts.Permissions;
using ModalLink = SpaceBuilder.Controls.Utils.ModalLink;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageEventCategories : ManageBaseControl
    {
        SBContext sbContext;
        private Repeater eventCategoryListRepeater;
        private IList<EventCategory> categories;
        private ModalLink createButton;
        /// <summary>
        /// Read when the control is constructed; this value limits both which rows are shown and
        /// which rows can get children.
        /// </summary>
        int depth = EventConfiguration.Instance().CategoryDepth;

        private EventQuery query = new EventQuery();

        protected override void Authorize()
        {
            base.Authorize();
            // Only users whose IsEventAdministrator flag is set get past this check; anyone else
            // is handed to RedirectOrExcpetion with NoPermission.
            if (!SBContext.Current.User.IsEventAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if(this.SkinName==null)
                this.SkinName = "Events/Skin-ManageEventCategories.ascx";

            sbContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            RefreshJavaScript.RegisterRefresh(this.Page);

            // Title and data are set only on the first load; a delete postback calls BindData
            // itself.
            if (!Page.IsPostBack)
                BindData();
        }

        protected override void AttachChildControls()
        {
            this.eventCategoryListRepeater = this.FindControl("EventCategoryListRepeater") as Repeater;
            this.createButton = this.FindControl("CreateButton") as ModalLink;

            if (eventCategoryListRepeater != null)
            {
                eventCategoryListRepeater.ItemDataBound += this.eventCategoryListRepeater_ItemDataBound;
                eventCategoryListRepeater.ItemCommand += this.eventCategoryListRepeater_ItemCommand;
            }
        }

        private void BindData()
        {

            SetPageTitle("活动类别管理");

            categories = EventCategories.GetAllCategories();

            if (createButton != null)
            {
                createButton.Url = ManagerUrls.Instance().AddRootEventCategory();
            }

            this.eventCategoryListRepeater.DataSource = this.categories;
            this.eventCategoryListRepeater.DataBind();

        }

        private void eventCategoryListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                EventCategory eventCategory = (EventCategory)e.Item.DataItem;

                if (eventCategory != null)
                {
                    // Rows deeper than depth are still bound but hidden, e.g. with depth 2 a
                    // depth-3 category does not appear.
                    if (eventCategory.Depth <= depth)
                    {
                        Literal prefix = e.Item.FindControl("Prefix") as Literal;
                        if (prefix != null)
                        {
                            prefix.Text = PrefixForDepth(eventCategory);
                        }

                        HyperLink eventCategoryName = e.Item.FindControl("EventCategoryName") as HyperLink;
                        if (eventCategoryName != null)
                        {
                            eventCategoryName.Text = eventCategory.CategoryName;
                            eventCategoryName.NavigateUrl = ChannelUrls.Instance().EventShowCategory(eventCategory.CategoryID, 1);
                            eventCategoryName.Target = "_blank";
                        }


                        Literal eventCount = e.Item.FindControl("EventCount") as Literal;
                        if (eventCount != null)
                            eventCount.Text = eventCategory.CumulateCount.ToString();

                        ModalLink editButton = e.Item.FindControl("UpdateButton") as ModalLink;
                        if (editButton != null)
                        {
                            editButton.Url = ManagerUrls.Instance().EditEventCategory(eventCategory.CategoryID);
                        }

                        LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                        // DeleteButton is used without a null check, so the skin must contain it
                        // as a LinkButton.
                        deleteButton.CommandArgument = eventCategory.CategoryID.ToString();

                        deleteButton.Attributes["onclick"] = "if(!confirm(\"确认要删除此活动类别吗？\")) return false;";


                        // With depth 3, a depth-2 row gets the add-child link (3 >= 3) and a
                        // depth-3 row does not; this code only ever makes the link visible, never
                        // hides it.
                        if (depth >= eventCategory.Depth + 1)
                        {
                            ModalLink addChildCategory = e.Item.FindControl("AddChildCategory") as ModalLink;
                            if (addChildCategory != null)
                            {
                                addChildCategory.Visible = true;                              
                                addChildCategory.Url = ManagerUrls.Instance().AddChildEventCategory(eventCategory.CategoryID);
                            }
                        }
                    }
                    else
                    {
                        e.Item.Visible = false;
                    }
                }
            }

        }

        private string PrefixForDepth(EventCategory eventCategory)
        {
            string prefix = string.Empty;
            // Depth 1 gets no prefix; each further level appends two full-width spaces, so depth 3
            // runs the loop twice and gets four.
            for (int i = 1; i < eventCategory.Depth; i++)
            {
                prefix += "　　";
            }
            return prefix;
        }

        private void eventCategoryListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {

            switch (e.CommandName)
            {
                case "Delete":
                    int categoryID = Convert.ToInt32(e.CommandArgument);
                    // Only the MustTakeAwayAllEvents status triggers the alert; any other result
                    // goes straight to the rebind.
                    if (DeleteEventCategoryStatus.MustTakeAwayAllEvents == EventCategories.Delete(categoryID))
                    {
                        // Keying the script block by the control type's full name means at most
                        // one such alert is registered per page.
                        Page.ClientScript.RegisterClientScriptBlock(GetType(), GetType().FullName, "alert('您必须删除该类别下的所有活动才能删除此类别！');", true);
                    }
                    BindData();
                    break;
            }
        }
    }
}
