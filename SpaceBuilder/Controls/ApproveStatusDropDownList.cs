using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 审核状态的下拉列表：全部、已通过审核、未通过审核
    /// A drop-down list of approval states: all, approved, not approved.
    /// </summary>
    public class ApproveStatusDropDownList : DropDownList
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Items.Add(new ListItem("全部", string.Empty));
            Items.Add(new ListItem("已通过审核", ((int)ApprovalStatus.Approved).ToString()));
            Items.Add(new ListItem("未通过审核", ((int)ApprovalStatus.Disapproved).ToString()));
        }

        /// <summary>
        /// 选中的审核状态，全部时为null
        /// The chosen approval status, or null for all.
        /// </summary>
        public new ApprovalStatus? SelectedValue
        {
            get
            {
                if (string.IsNullOrEmpty(base.SelectedValue))
                    return null;
                return (ApprovalStatus)int.Parse(base.SelectedValue);
            }
            set { base.SelectedValue = value.HasValue ? ((int)value.Value).ToString() : string.Empty; }
        }
    }
}
