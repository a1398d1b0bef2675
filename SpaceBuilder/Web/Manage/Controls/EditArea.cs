/*
 * Runs the dialog that adds or renames an area. OnInit resolves the mode: with an AreaID, it loads
 * that area and takes the parent from it; otherwise the parent comes from the ParentID query
 * value, and a new area is created under it. OnLoad shows the parent's name, blocks saving when a
 * requested area or parent cannot be found, and fills the form on the first request when editing.
 * SaveButton_Click checks the input, creates or updates the area and closes the dialog with
 * "true". Errors go to the status message and keep the dialog open.
 */
using System;
using System.Web.UI.WebControls;
using TunyNet.Web.UI;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 添加或编辑地区（ManageArea 的链接打开的对话窗口）：AreaID 编辑这个地区，ParentID 在它下面添加，
    /// 都没有时添加顶级地区；新地区的编号（如 GB/T 2260 的代码）由管理员填写
    /// Adds or edits an area, in the dialog that ManageArea's links open: AreaID edits that area,
    /// ParentID adds one under it, neither adds a top-level one; the administrator types a new
    /// area's number (such as its GB/T 2260 code).
    /// </summary>
    public class EditArea : ManageBaseControl
    {
        #region 字段 Fields

        private AreaStatistics area;
        private int parentID;
        private StatusMessage statusMessage;
        private Literal parentName;
        private TextBox areaID;
        private TextBox areaName;
        private TextBox displayOrder;
        private Button saveButton;
        private Button cancelButton;

        #endregion

        #region 重载 Overrides

        protected override void Authorize()
        {
            base.Authorize();
            if (!SBContext.Current.User.IsAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.AdminPermissionRequired);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Settings/Skin-EditArea.ascx";
            SBContext context = SBContext.Current;
            int id = context.GetIntFromQueryString("AreaID", 0);
            if (id > 0)
                area = Areas.GetAreaStatistics(id);
            // When editing, the stored ParentID wins over any ParentID in the query string; a zero
            // parent means top level.
            parentID = area != null ? area.ParentID : context.GetIntFromQueryString("ParentID", 0);
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            statusMessage = FindControl("StatusMessage") as StatusMessage;
            parentName = FindControl("ParentName") as Literal;
            areaID = FindControl("AreaID") as TextBox;
            areaName = FindControl("AreaName") as TextBox;
            displayOrder = FindControl("DisplayOrder") as TextBox;
            saveButton = FindControl("SaveButton") as Button;
            cancelButton = FindControl("CancelButton") as Button;
            saveButton.Click += new EventHandler(SaveButton_Click);
            cancelButton.Click += new EventHandler(CancelButton_Click);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
            SetPageTitle(area == null ? "添加地区" : "编辑地区");
            AreaStatistics parent = Areas.GetAreaStatistics(parentID);
            parentName.Text = parent == null ? "顶级地区" : parent.Name;
            // Example: AreaID=7 with no such area, or ParentID=3 with no area 3, disables Save.
            // ParentID=0 with no parent found is a top-level add and passes.
            if ((SBContext.Current.GetIntFromQueryString("AreaID", 0) > 0 && area == null) || (parentID != 0 && parent == null))
            {
                ShowError("地区不存在");
                saveButton.Enabled = false;
                return;
            }
            // Only a new area's number can be typed; an existing area keeps its ID.
            areaID.Enabled = area == null;
            if (!Page.IsPostBack && area != null)
            {
                areaID.Text = area.AreaID.ToString();
                areaName.Text = area.Name;
                displayOrder.Text = area.DisplayOrder.ToString();
            }
        }

        #endregion

        private void SaveButton_Click(object sender, EventArgs e)
        {
            int id, order;
            // The number is checked only when creating; when editing, the existing AreaID is kept.
            if (area == null && (!int.TryParse(areaID.Text.Trim(), out id) || id <= 0))
            {
                ShowError("地区编号必须是正整数");
                return;
            }
            // The display order may be any integer, negative included, but not empty.
            if (!int.TryParse(displayOrder.Text.Trim(), out order))
            {
                ShowError("排序必须是整数");
                return;
            }
            if (areaName.Text.Trim().Length == 0)
            {
                ShowError("请填写地区名称");
                return;
            }
            if (area == null)
            {
                AreaStatistics created = new AreaStatistics();
                // The same trimmed text has already parsed as a positive integer above.
                created.AreaID = int.Parse(areaID.Text.Trim());
                created.ParentID = parentID;
                created.Name = areaName.Text.Trim();
                created.DisplayOrder = order;
                // A false result from CreateArea is reported as the number being taken, and the
                // dialog stays open.
                if (!Areas.CreateArea(created))
                {
                    ShowError("这个编号已经有地区了");
                    return;
                }
            }
            else
            {
                // Only the name and display order are updated; the ID and parent stay as loaded.
                area.Name = areaName.Text.Trim();
                area.DisplayOrder = order;
                Areas.UpdateArea(area);
            }
            ModalHelper.ClosePage(Page, "true");
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(Page);
        }

        private void ShowError(string text)
        {
            // Shows the text as an error in the status message; callers return afterwards, so the
            // dialog stays open.
            statusMessage.Visible = true;
            statusMessage.MessageType = StatusMessageType.Error;
            statusMessage.Text = text;
        }
    }
}
