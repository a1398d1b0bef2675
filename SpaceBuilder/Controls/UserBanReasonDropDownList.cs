/*
 * A drop-down of four ban reasons, Spam first and Other last, storing each UserBanReason's integer
 * value as text and reading it back through a typed SelectedValue.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 封禁理由的下拉列表，值为 UserBanReason
    /// A drop-down list of ban reasons, whose value is a UserBanReason.
    /// </summary>
    public class UserBanReasonDropDownList : DropDownList
    {
        public UserBanReasonDropDownList()
        {
            Items.Add(new ListItem("发布垃圾广告", ((int)UserBanReason.Spam).ToString()));
            Items.Add(new ListItem("发布违规内容", ((int)UserBanReason.Inappropriate).ToString()));
            Items.Add(new ListItem("人身攻击", ((int)UserBanReason.Abuse).ToString()));
            Items.Add(new ListItem("其他", ((int)UserBanReason.Other).ToString()));
        }

        public new UserBanReason SelectedValue
        {
            // int.Parse and then the cast; with no explicit choice the first item, Spam, is
            // reported.
            get { return (UserBanReason)int.Parse(base.SelectedValue); }
            set { base.SelectedValue = ((int)value).ToString(); }
        }
    }
}
