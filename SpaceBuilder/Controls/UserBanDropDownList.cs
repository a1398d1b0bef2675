/*
 * A drop-down of seven ban periods, from one day to forever, whose item values are the
 * UserBanPeriod members' integer values as text; the typed SelectedValue hides the base string one
 * and converts in both directions.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 封禁期限的下拉列表，值为 UserBanPeriod
    /// A drop-down list of ban periods, whose value is a UserBanPeriod.
    /// </summary>
    public class UserBanDropDownList : DropDownList
    {
        public UserBanDropDownList()
        {
            Items.Add(new ListItem("1天", ((int)UserBanPeriod.OneDay).ToString()));
            Items.Add(new ListItem("3天", ((int)UserBanPeriod.ThreeDays).ToString()));
            Items.Add(new ListItem("5天", ((int)UserBanPeriod.FiveDays).ToString()));
            Items.Add(new ListItem("1周", ((int)UserBanPeriod.OneWeek).ToString()));
            Items.Add(new ListItem("2周", ((int)UserBanPeriod.TwoWeeks).ToString()));
            Items.Add(new ListItem("1个月", ((int)UserBanPeriod.OneMonth).ToString()));
            Items.Add(new ListItem("永久", ((int)UserBanPeriod.Forever).ToString()));
        }

        public new UserBanPeriod SelectedValue
        {
            // Parses the number and casts it back; with no explicit choice the drop-down reports
            // its first item, so this reads OneDay.
            get { return (UserBanPeriod)int.Parse(base.SelectedValue); }
            set { base.SelectedValue = ((int)value).ToString(); }
        }
    }
}
