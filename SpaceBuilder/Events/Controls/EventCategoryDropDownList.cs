using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Events.Components;

namespace SpaceBuilder.Events.Controls
{
    /// <summary>
    /// 活动分类的下拉列表，下级分类缩进
    /// A drop-down list of the event categories, lower ones indented.
    /// </summary>
    public class EventCategoryDropDownList : DropDownList
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            foreach (EventCategory category in EventCategories.GetAllCategories())
                Items.Add(new ListItem(new string('　', category.Depth - 1) + category.CategoryName, category.CategoryID.ToString()));
        }
    }
}
