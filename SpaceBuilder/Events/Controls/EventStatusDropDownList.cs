using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Events.Components;

namespace SpaceBuilder.Events.Controls
{
    /// <summary>
    /// 活动状态的下拉列表，值为 EventStatus 的整数值
    /// A drop-down list of the events' statuses, valued as the integers of EventStatus.
    /// </summary>
    public class EventStatusDropDownList : DropDownList
    {
        public EventStatusDropDownList()
        {
            Items.Add(new ListItem("待审核", ((int)EventStatus.Unapprove).ToString()));
            Items.Add(new ListItem("进行中", ((int)EventStatus.Published).ToString()));
            Items.Add(new ListItem("已取消", ((int)EventStatus.Canceled).ToString()));
            Items.Add(new ListItem("已结束", ((int)EventStatus.Finished).ToString()));
        }

        /// <summary>
        /// 选中项的值；设为列表中没有的值时不改变选择
        /// The chosen item's value; a value not in the list leaves the choice as it is.
        /// </summary>
        public string SelectedItemValue
        {
            get { return SelectedValue; }
            set
            {
                if (Items.FindByValue(value) != null)
                    SelectedValue = value;
            }
        }
    }
}
