using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 一个版块组（圈子）的论坛版块的下拉列表，下级版块缩进，值为 SectionID
    /// A drop-down list of the forum sections of a group (a club), lower ones indented; the value is
    /// the SectionID.
    /// </summary>
    public class ForumSectionDropDownList : DropDownList
    {
        /// <summary>
        /// 版块组（圈子）的ID，在首次加载前设置
        /// The group's (club's) ID, set before the page first loads.
        /// </summary>
        public int ForumGroupID
        {
            get { return ViewState["ForumGroupID"] == null ? -1 : (int)ViewState["ForumGroupID"]; }
            set { ViewState["ForumGroupID"] = value; }
        }

        private string selectedItemValue = string.Empty;
        /// <summary>
        /// 首次加载时选中的版块ID
        /// The ID of the section chosen when the page first loads.
        /// </summary>
        public string SelectedItemValue
        {
            get { return selectedItemValue; }
            set { selectedItemValue = value; }
        }

        /// <summary>
        /// 首次加载时列出版块（回发时列表取自视图状态）
        /// Lists the sections when the page first loads; on postbacks the list comes from the view
        /// state.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page.IsPostBack || ForumGroupID < 0)
                return;

            ForumQuery query = new ForumQuery();
            query.ClubID = ForumGroupID;
            query.ActiveStatus = ActiveStatus.All;
            query.OrganizeOption = ForumsOrganizeOption.Indented;
            Items.Clear();
            foreach (Forum forum in SpaceBuilder.Forums.Components.Forums.GetForumsByClubID(query, false))
                Items.Add(new ListItem(new string('　', forum.Depth) + forum.SectionName, forum.SectionID.ToString()));

            if (selectedItemValue != string.Empty && Items.FindByValue(selectedItemValue) != null)
                SelectedValue = selectedItemValue;
        }
    }
}
