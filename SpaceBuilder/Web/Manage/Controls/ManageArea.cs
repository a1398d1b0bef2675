/*
 * Lists every area for administrators in a repeater, indented by depth, with edit, add-child and
 * delete actions on each row. OnLoad binds the list only on the first request. The repeater's item
 * events fill each row and handle deletion, and after a delete the list is bound again. Authorize
 * stops any user who is not an administrator.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    ///地区管理
    /// </summary>
    public class ManageArea : ManageBaseControl
    {
        /// <summary>
        /// 输出验证
        /// </summary>
        protected override void Authorize()
        {
            // This control can only be used by the administrators
            base.Authorize();

            // Checked after the base authorization; a non-administrator is redirected or gets an
            // exception.
            if (!SpaceBuilder.Components.SBContext.Current.User.IsAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SpaceBuilder.Components.SBExceptionType.AdminPermissionRequired);

        }
        
        /// <summary>
        /// Replaced by BindData on each bind; the empty list is only a starting value.
        /// </summary>
        List<SpaceBuilder.Components.AreaStatistics> areas = new List<SpaceBuilder.Components.AreaStatistics>();
        SpaceBuilder.Components.SBContext sbContext;

        //地区列表
        Repeater areaListRepeater;

        //添加按钮
        SpaceBuilder.Controls.Utils.ModalLink createButton;
        /// <summary>
        /// OnInit override
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
                if (SkinName == null)
                    SkinName = "Settings/Skin-ManageArea.ascx";

                sbContext = SpaceBuilder.Components.SBContext.Current;

                base.OnInit(e);
        }
        
        /// <summary>
        /// OnLoad override
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();


            // Registered on every request, postbacks included.
            SpaceBuilder.Controls.Utils.RefreshJavaScript.RegisterRefresh(this.Page);
            // After a postback the rows are restored by the repeater itself until a delete rebinds
            // it.
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        /// <summary>
        /// AttachChildControls override
        /// </summary>
        protected override void AttachChildControls()
        {
            areaListRepeater = FindControl("AreaListRepeater") as Repeater;
            createButton = FindControl("CreateButton") as SpaceBuilder.Controls.Utils.ModalLink;

            if (areaListRepeater != null)
            {
                areaListRepeater.ItemDataBound += new RepeaterItemEventHandler(areaListRepeater_ItemDataBound);
                areaListRepeater.ItemCommand += new RepeaterCommandEventHandler(areaListRepeater_ItemCommand);
            }

        }

        //绑定数据到界面上
        private void BindData()
        {
            SetPageTitle("地区管理");

            areas = SpaceBuilder.Components.Areas.GetAllAreas();

            if (createButton != null)
            {
                // The create link opens the edit page with no area ID.
                createButton.Url = string.Format("~/Manage/System/EditArea.aspx");
            }

            // The repeater must exist in the skin here, since it is used without a null check.
            areaListRepeater.DataSource = areas;
            areaListRepeater.DataBind();
        }

        private void areaListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have no data item, so only item and
            // alternating-item rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                SpaceBuilder.Components.AreaStatistics area = (SpaceBuilder.Components.AreaStatistics)e.Item.DataItem;

                if (area != null)
                {
                    Literal prefix = e.Item.FindControl("Prefix") as Literal;

                    if (prefix != null)
                    {
                        prefix.Text = PrefixForDepth(area);
                    }

                    Literal id = e.Item.FindControl("ID") as Literal;

                    if (id != null)
                    {
                        id.Text = Convert.ToString(area.AreaID);
                    }
                    Literal areaNameLiteral = e.Item.FindControl("AreaName") as Literal;
                    if (areaNameLiteral != null)
                    {
                        areaNameLiteral.Text = area.Name;
                    }
                    Literal displayOrder = e.Item.FindControl("DisplayOrder") as Literal;
                    if (displayOrder != null)
                    {
                        displayOrder.Text = Convert.ToString(area.DisplayOrder);
                    }

                    Literal clubCount = e.Item.FindControl("ClubCount") as Literal;
                    if (clubCount != null)
                    {
                        clubCount.Text =  Convert.ToString(area.CumulateClubCount);
                    }

                    Literal eventCount = e.Item.FindControl("EventCount") as Literal;
                    if (eventCount != null)
                    {
                        // The event count adds published and finished events, e.g. 3 published and
                        // 2 finished shows 5.
                        eventCount.Text = Convert.ToString(area.CumulatePublishedEventCount + area.CumulateFinishedEventCount);
                    }

                    //设置编辑链接
                    SpaceBuilder.Controls.Utils.ModalLink updateButton = e.Item.FindControl("UpdateButton") as SpaceBuilder.Controls.Utils.ModalLink;
                    if (updateButton != null)
                    {
                        updateButton.Url = SpaceBuilder.Components.ManagerUrls.Instance().EditArea(area.AreaID);
                    }

                    // 仅允许删除没有子地区的地区
                    LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                    // The area ID travels as CommandArgument, so ItemCommand knows which area to
                    // delete.
                    deleteButton.CommandArgument = Convert.ToString(area.AreaID);

                    // An area with children still gets a delete button, but its confirm text asks
                    // for the children to be removed first; the ChildCount check in ItemCommand is
                    // what actually blocks the delete.
                    if (area.ChildCount > 0)
                    {
                        deleteButton.Attributes["onclick"] = "if(!confirm(\"本地区有下级地区不允许删除！请先删掉所有下级地区。\")) return false;";
                    }
                    else
                    {
                        deleteButton.Attributes["onclick"] = "if(!confirm(\"确认要删除此地区吗？\")) return false;";
                    }

                    //添加下级地区按钮
                    SpaceBuilder.Controls.Utils.ModalLink addChildAreaButton = e.Item.FindControl("AddChildArea") as SpaceBuilder.Controls.Utils.ModalLink;
                    if (addChildAreaButton != null)
                    {
                        addChildAreaButton.Visible = true;
                        addChildAreaButton.Url = SpaceBuilder.Components.ManagerUrls.Instance().AddChildArea(area.AreaID);
                    }
                }
            }
        }

        /// <summary>
        /// Adds two full-width spaces per depth level, so depth 0 gives an empty string and depth 2
        /// gives four full-width spaces.
        /// </summary>
        private string PrefixForDepth(SpaceBuilder.Components.AreaStatistics area)
        {
            string prefix = string.Empty;

            for (int i = 0; i < area.Depth; i++)
            {
                prefix += "　　";
            }
            return prefix;
        }

        private void areaListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Delete":
                    // The area is reloaded, and deletion happens only when it still exists and has
                    // no children; otherwise nothing is deleted and no message is shown.
                    int areaID = Convert.ToInt32(e.CommandArgument);

                    //再次验证删除条件，以免恶意删除

                    SpaceBuilder.Components.Area deleteArea = SpaceBuilder.Components.Areas.GetAreaStatistics(areaID);

                    if (deleteArea != null)
                    {
                        if (deleteArea.ChildCount <= 0)
                        {
                            SpaceBuilder.Components.Areas.DeleteArea(areaID);
                        }
                    }

                    // Rebinds in every case, so the list matches the stored areas after the
                    // postback.
                    BindData();

                    break;
            }
        }

    }
}
