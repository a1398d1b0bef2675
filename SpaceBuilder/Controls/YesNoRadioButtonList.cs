using System;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 是/否单选列表，值为布尔
    /// A yes or no choice whose value is a bool.
    /// </summary>
    public class YesNoRadioButtonList : RadioButtonList
    {
        public YesNoRadioButtonList()
        {
            RepeatDirection = RepeatDirection.Horizontal;
            Items.Add(new ListItem("是", "True"));
            Items.Add(new ListItem("否", "False"));
        }

        public new bool SelectedValue
        {
            get { return base.SelectedValue == "True"; }
            set { base.SelectedValue = value.ToString(); }
        }
    }
}
