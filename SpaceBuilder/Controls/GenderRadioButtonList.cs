/*
 * A horizontal radio list of three genders whose item values are Gender names, read and written as
 * a typed Gender through a SelectedValue that hides the base string one.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 性别的单选列表；没有选择时 SelectedValue 为 Gender.NotSet
    /// A choice of gender; SelectedValue is Gender.NotSet when nothing is chosen.
    /// </summary>
    public class GenderRadioButtonList : RadioButtonList
    {
        public GenderRadioButtonList()
        {
            RepeatDirection = RepeatDirection.Horizontal;
            Items.Add(new ListItem("男", Gender.Male.ToString()));
            Items.Add(new ListItem("女", Gender.Female.ToString()));
            Items.Add(new ListItem("保密", Gender.Private.ToString()));
        }

        public new Gender SelectedValue
        {
            // A radio list can have no choice, so SelectedIndex is -1 and NotSet comes back
            // without parsing; otherwise a value such as "Female" is parsed to its member.
            get { return SelectedIndex < 0 ? Gender.NotSet : (Gender)Enum.Parse(typeof(Gender), base.SelectedValue); }
            set
            {
                // Clearing first lets NotSet, which has no item, leave nothing chosen.
                ClearSelection();
                ListItem item = Items.FindByValue(value.ToString());
                if (item != null)
                    item.Selected = true;
            }
        }
    }
}
