/*
 * A drop-down list that offers five account statuses, each shown with text from ResourceManager
 * and stored as the status's integer value; SelectedValue converts between that string and
 * UserAccountStatus.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 帐号状态的下拉列表，值为 UserAccountStatus
    /// A drop-down list of account statuses, whose value is a UserAccountStatus.
    /// </summary>
    public class AccountStatusDropDownList : DropDownList
    {
        public AccountStatusDropDownList()
        {
            // Items appear in this order, and Normal is shown with the AccountStatus_Approved
            // text.
            Add(UserAccountStatus.Normal, "AccountStatus_Approved");
            Add(UserAccountStatus.ApprovalPending, "AccountStatus_ApprovalPending");
            Add(UserAccountStatus.Disapproved, "AccountStatus_Disapproved");
            Add(UserAccountStatus.Banned, "AccountStatus_Banned");
            Add(UserAccountStatus.NotActive, "AccountStatus_NotActive");
        }

        private void Add(UserAccountStatus status, string resourceName)
        {
            // The item's value is the enum's number as text, which is what SelectedValue parses
            // back.
            Items.Add(new ListItem(ResourceManager.GetString(resourceName), ((int)status).ToString()));
        }

        public new UserAccountStatus SelectedValue
        {
            get { return (UserAccountStatus)int.Parse(base.SelectedValue); }
            set { base.SelectedValue = ((int)value).ToString(); }
        }
    }
}
