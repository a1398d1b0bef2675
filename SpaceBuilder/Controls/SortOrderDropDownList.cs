/*
 * A two-item drop-down, descending first, whose values are SortOrder names, with a typed
 * SelectedValue that hides the base string one.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 排序方向的下拉列表
    /// A drop-down list of sort directions.
    /// </summary>
    public class SortOrderDropDownList : DropDownList
    {
        public SortOrderDropDownList()
        {
            Items.Add(new ListItem("降序", SortOrder.Descending.ToString()));
            Items.Add(new ListItem("升序", SortOrder.Ascending.ToString()));
        }

        public new SortOrder SelectedValue
        {
            // With no explicit choice a DropDownList reports its first item, so this reads
            // Descending.
            get { return (SortOrder)Enum.Parse(typeof(SortOrder), base.SelectedValue); }
            set { base.SelectedValue = value.ToString(); }
        }
    }
}
