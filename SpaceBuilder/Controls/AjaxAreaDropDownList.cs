using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 地区选择：按地区树列出全部地区，下级地区缩进
    /// The choice of an area: every area in tree order, lower areas indented.
    /// </summary>
    public class AjaxAreaDropDownList : DropDownList
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Items.Add(new ListItem("- 请选择 -", "0"));
            foreach (AreaStatistics area in Areas.GetAllAreas())
                Items.Add(new ListItem(new string('　', area.Depth) + area.Name, area.AreaID.ToString()));
        }

        /// <summary>
        /// 选中的地区ID，没有选择时为0
        /// The chosen area's ID; 0 when none is chosen.
        /// </summary>
        public new int SelectedValue
        {
            get { int id; return int.TryParse(base.SelectedValue, out id) ? id : 0; }
            set { if (Items.FindByValue(value.ToString()) != null) base.SelectedValue = value.ToString(); }
        }
    }
}
