using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 站点资讯类别的下拉列表，值为类别（论坛版块）的ID；没有类别时列表为空
    /// A drop-down list of the site's news categories, whose value is the category's (forum's)
    /// ID; empty when there are none.
    /// </summary>
    public class SiteNewsCategoryDropDownList : DropDownList
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            foreach (Forum forum in SiteNewsCategoryRepeater.GetNewsCategories())
                Items.Add(new ListItem(forum.SectionName, forum.SectionID.ToString()));
        }

        /// <summary>
        /// 选中的类别ID，没有选中时为 -1
        /// The chosen category's ID, or -1 when none is.
        /// </summary>
        public new int SelectedValue
        {
            get { int id; return int.TryParse(base.SelectedValue, out id) ? id : -1; }
            set { base.SelectedValue = value.ToString(); }
        }
    }
}
