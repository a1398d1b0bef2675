/*
 * Runs the dialog that edits one point item's description and its basic, report, credit and trade
 * points. OnInit loads the item from the ItemID query value, read as a UserPointItemEnum. OnLoad
 * disables saving when no item is found and fills the form only on the first request. Numbers are
 * written and read with the invariant culture, so a value round-trips the same way whatever the
 * server's culture. SaveButton_Click accepts the change only when all four boxes parse; it then
 * stores the item and closes the dialog with "true".
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using TunyNet.Web.UI;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 编辑积分项（ManagePointItems 的编辑链接打开的对话窗口）：四种积分和说明
    /// Edits a point item, in the dialog that ManagePointItems' edit links open: its four kinds of
    /// points and its description.
    /// </summary>
    public class EditPointItem : ManageBaseControl
    {
        #region 字段 Fields

        private UserPointItem item;
        private StatusMessage statusMessage;
        private Literal itemName;
        private TextBox description;
        private TextBox basicPoint;
        private TextBox reportPoint;
        private TextBox creditPoint;
        private TextBox tradePoint;
        private Button saveButton;
        private Button cancelButton;

        #endregion

        #region 重载 Overrides

        protected override void Authorize()
        {
            base.Authorize();
            // Only blog administrators pass this check.
            if (!SBContext.Current.User.IsBlogAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoAccessPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Points/Skin-EditPointItem.ascx";
            // A missing ItemID reads as 0 and is cast to the enum unchecked; OnLoad deals with a
            // null result.
            item = Points.GetUserPointItem((UserPointItemEnum)SBContext.Current.GetIntFromQueryString("ItemID", 0));
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            statusMessage = FindControl("StatusMessage") as StatusMessage;
            itemName = FindControl("ItemName") as Literal;
            description = FindControl("Description") as TextBox;
            basicPoint = FindControl("BasicPoint") as TextBox;
            reportPoint = FindControl("ReportPoint") as TextBox;
            creditPoint = FindControl("CreditPoint") as TextBox;
            tradePoint = FindControl("TradePoint") as TextBox;
            saveButton = FindControl("SaveButton") as Button;
            cancelButton = FindControl("CancelButton") as Button;
            saveButton.Click += new EventHandler(SaveButton_Click);
            cancelButton.Click += new EventHandler(CancelButton_Click);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
            if (item == null)
            {
                ShowError("积分项不存在");
                // With no item, disabling Save keeps SaveButton_Click from being reached with a
                // null item.
                saveButton.Enabled = false;
                return;
            }
            if (!Page.IsPostBack)
            {
                itemName.Text = item.ItemName;
                description.Text = item.Description;
                // Example: 2.5 is shown as "2.5", never "2,5", so it parses back through TryParse
                // below.
                basicPoint.Text = item.BasicPoints.ToString(CultureInfo.InvariantCulture);
                reportPoint.Text = item.ReportPoints.ToString(CultureInfo.InvariantCulture);
                creditPoint.Text = item.CreditPoints.ToString(CultureInfo.InvariantCulture);
                tradePoint.Text = item.TradePoints.ToString(CultureInfo.InvariantCulture);
            }
            // The title is set on every load, post-backs included.
            SetPageTitle("编辑积分项");
        }

        #endregion

        private void SaveButton_Click(object sender, EventArgs e)
        {
            float basic, report, credit, trade;
            // The checks stop at the first box that fails, and nothing on the item changes until
            // all four have parsed.
            if (!TryParse(basicPoint, out basic) || !TryParse(reportPoint, out report)
                || !TryParse(creditPoint, out credit) || !TryParse(tradePoint, out trade))
            {
                ShowError("积分必须是数字");
                return;
            }
            // The item name is shown read-only and is not saved.
            item.Description = description.Text.Trim();
            item.BasicPoints = basic;
            item.ReportPoints = report;
            item.CreditPoints = credit;
            item.TradePoints = trade;
            Points.UpdateUserPointItem(item);
            ModalHelper.ClosePage(Page, "true");
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(Page);
        }

        private static bool TryParse(TextBox box, out float value)
        {
            // NumberStyles.Float allows surrounding white space, a sign, a decimal point and an
            // exponent, but not group separators: "1e2" gives 100, "-0.5" gives -0.5, and "1,000"
            // fails.
            return float.TryParse(box.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private void ShowError(string text)
        {
            // Shows the text as an error; the caller returns, so the dialog stays open.
            statusMessage.Visible = true;
            statusMessage.MessageType = StatusMessageType.Error;
            statusMessage.Text = text;
        }
    }
}
