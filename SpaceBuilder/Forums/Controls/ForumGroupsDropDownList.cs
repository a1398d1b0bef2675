using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 论坛版块组（显示为版块组的圈子）的下拉列表，值为 ClubID
    /// A drop-down list of the forum groups, the clubs shown as groups of forum sections; the value
    /// is the ClubID.
    /// </summary>
    public class ForumGroupsDropDownList : DropDownList
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            foreach (Club group in SpaceBuilder.Clubs.Components.Clubs.GetForumGroups(true, false))
                Items.Add(new ListItem(group.ClubName, group.ClubID.ToString()));
        }

        private string selectedItemValue = string.Empty;
        /// <summary>
        /// 首次加载时选中的版块组ID
        /// The ID of the group chosen when the page first loads.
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
