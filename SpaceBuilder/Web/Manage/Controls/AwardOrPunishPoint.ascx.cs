/*
 * Lets an administrator award or deduct points for one user, whose ID comes from the UserID query
 * string, in a modal page. On first load, Bind checks the award or punish radio button according
 * to ItemType and sets the four point boxes to zero. On save, the checked button resets ItemType
 * and the matching point item is fetched. Its four point values are replaced by the text box
 * values, and one UserPointRecord is built for each category the item reports as having points.
 * All records are saved in one batch call, then the modal closes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using SpaceBuilder.Components;
using TunyNet.Web.UI;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Controls;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class AwardOrPunishPoint : ManageBaseControl
    {
        RadioButton award;
        RadioButton punish;
        TextBox basicPoint;
        TextBox reportPoint;
        TextBox creditPoint;
        TextBox tradePoint;
        LinkButton saveButton;
        LinkButton cancelButton;

        /// <summary>
        /// Defaults to ManualAward, so Bind checks the award button unless a caller sets another
        /// value first; saveButton_Click always overwrites it from the radio buttons.
        /// </summary>
        UserPointItemEnum itemType = UserPointItemEnum.ManualAward;
        public UserPointItemEnum ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }

        int userID = -1;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Points/Skin-AwardOrPunishPoint.ascx";

            base.OnInit(e);
        }

        protected override void Authorize()
        {
            base.Authorize();
            // Only users whose IsBlogAdministrator flag is set get past this check; anyone else is
            // handed to RedirectOrExcpetion with NoPermission.
            if (!SBContext.Current.User.IsBlogAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A missing UserID yields -1, and any negative ID returns before the child controls
            // are ensured, the form is bound or the page title is set.
            this.UserID = SBContext.Current.GetIntFromQueryString("UserID", -1);
            if (this.UserID < 0)
                return;

            EnsureChildControls();

            // Binding only on the first request keeps the numbers the admin typed from being reset
            // to zero on the save postback.
            if (!Page.IsPostBack)
            {
                Bind();
                
            }

            this.SetPageTitle("奖励或处罚积分");
        }

        protected override void AttachChildControls()
        {
            award = this.FindControl("Award") as RadioButton;
            punish = this.FindControl("Punish") as RadioButton;

            basicPoint = this.FindControl("BasicPoint") as TextBox;
            reportPoint = this.FindControl("ReportPoint") as TextBox;
            creditPoint = this.FindControl("CreditPoint") as TextBox;
            tradePoint = this.FindControl("TradePoint") as TextBox;
            saveButton = this.FindControl("SaveButton") as LinkButton;
            cancelButton = this.FindControl("CancelButton") as LinkButton;

            // Both buttons are used without null checks, so the skin must contain SaveButton and
            // CancelButton as LinkButtons.
            saveButton.Click += new EventHandler(saveButton_Click);
            cancelButton.Click += new EventHandler(cancelButton_Click);
        }

        public void Bind()
        {

            // Any ItemType other than ManualAward checks the punish button.
            if (ItemType == UserPointItemEnum.ManualAward)
                award.Checked = true;
            else
                punish.Checked = true;

            basicPoint.Text = Convert.ToString(0);
            reportPoint.Text = Convert.ToString(0);
            creditPoint.Text = Convert.ToString(0);
            tradePoint.Text = Convert.ToString(0);
        }

        private void saveButton_Click(object sender, EventArgs e)
        { 
            string descri=string.Empty;
            List<UserPointRecord> records = new List<UserPointRecord>();

            if (award.Checked)
            {
                descri = "奖励积分";
                ItemType = UserPointItemEnum.ManualAward; 
            }
            else
            {
                descri = "处罚积分";
                ItemType = UserPointItemEnum.ManualDeduct;
            }
            // The point values the item came back with are replaced below by the form input, so
            // the saved amounts are the admin's numbers.
            UserPointItem item = Points.GetUserPointItem(ItemType);

            // Empty or whitespace-only input counts as 0; other text goes through
            // Convert.ToSingle, so "2.5" gives 2.5 and non-numeric text throws FormatException.
            if (!string.IsNullOrEmpty(basicPoint.Text.Trim()))
                item.BasicPoints = Convert.ToSingle(basicPoint.Text);
            else
                item.BasicPoints = 0;

            if (!string.IsNullOrEmpty(reportPoint.Text.Trim()))
                item.ReportPoints = Convert.ToSingle(reportPoint.Text);
            else
                item.ReportPoints = 0;
            if (!string.IsNullOrEmpty(creditPoint.Text.Trim()))
                item.CreditPoints = Convert.ToSingle(creditPoint.Text);
            else
                item.CreditPoints = 0;
            if (!string.IsNullOrEmpty(tradePoint.Text.Trim()))
                item.TradePoints = Convert.ToSingle(tradePoint.Text);
            else
                item.TradePoints = 0;

            // A category adds a record only when the item's matching Has flag is true; all records
            // share the description, item ID and user ID and differ only in category and points.
            if (item != null)
            {
                if (item.HasBasicPoints)
                {
                    UserPointRecord record = new UserPointRecord();
                    record.Description = descri;
                    record.PointCategory = UserPointCategory.Basic;
                    record.PointItem = item.ItemID;
                    record.Points = item.BasicPoints;
                    record.UserID = this.UserID;
                    records.Add(record);
                }
                if (item.HasReportPoints)
                {
                    UserPointRecord record = new UserPointRecord();
                    record.Description = descri;
                    record.PointCategory = UserPointCategory.Report;
                    record.PointItem = item.ItemID;
                    record.Points = item.ReportPoints;
                    record.UserID = this.UserID;
                    records.Add(record);
                }
                if (item.HasCreditPoints)
                {
                    UserPointRecord record = new UserPointRecord();
                    record.Description = descri;
                    record.PointCategory = UserPointCategory.Credit;
                    record.PointItem = item.ItemID;
                    record.Points = item.CreditPoints;
                    record.UserID = this.UserID;
                    records.Add(record);
                }
                if (item.HasTradePoints)
                {
                    UserPointRecord record = new UserPointRecord();
                    record.Description = descri;
                    record.PointCategory = UserPointCategory.Trade;
                    record.PointItem = item.ItemID;
                    record.Points = item.TradePoints;
                    record.UserID = this.UserID;
                    records.Add(record);
                }
            }
            // All collected records go to Points in a single call, including when the list is
            // empty.
            Points.CreateUserPointRecords(records);
            // Passing "true" to ClosePage marks this as a save; the cancel handler closes without
            // that argument.
            ModalHelper.ClosePage(this.Page, "true");

        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(this.Page);
        }
    }
}
