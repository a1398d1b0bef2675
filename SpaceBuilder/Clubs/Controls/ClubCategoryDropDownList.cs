using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 圈子类别的下拉列表，下级类别缩进
    /// A drop-down list of the club categories, lower ones indented.
    /// </summary>
    public class ClubCategoryDropDownList : DropDownList
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            foreach (ClubCategory category in ClubCategories.GetAllCategories())
                Items.Add(new ListItem(new string('　', category.Depth - 1) + category.CategoryName, category.CategoryID.ToString()));
        }

        private string selectedItemValue = string.Empty;
        /// <summary>
        /// 首次加载时选中的类别ID
        /// The ID of the category chosen when the page first loads.
        /// </summary>
        public string SelectedItemValue
        {
            get { return selectedItemValue; }
            set { selectedItemValue = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack && selectedItemValue != string.Empty && Items.FindByValue(selectedItemValue) != null)
                SelectedValue = selectedItemValue;
        }
    }
}
