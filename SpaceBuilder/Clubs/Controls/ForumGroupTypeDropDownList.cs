/*
 * Builds the drop-down of forum group display options for a club: a prompt item worth
 * ForumGroupOption.None, then three fixed options valued by their enum integers. OnInit rebuilds
 * the items on every request. OnLoad selects SelectedItemValue on the first request only.
 */
namespace SpaceBuilder.Clubs.Controls
{
    using System;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Clubs.Components;

    public class ForumGroupTypeDropDownList : DropDownList
    {
        public ForumGroupTypeDropDownList()
        {
        }

        /// <summary>
        /// The items are cleared first so each init starts from the same four entries in the same
        /// order.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //清空子控件
            this.Items.Clear();

            //创建静态条目列
            ListItem listItemTopic = new ListItem();
            // Mended: was -1, which is no ForumGroupOption, so a club created without a choice
            // stored -1 and CreateClub's default None found no item; the unchosen item is None.
            listItemTopic.Value = Convert.ToString(Convert.ToInt32(ForumGroupOption.None));
            listItemTopic.Text = "--请 选 择--";
            this.Items.Add(listItemTopic);
            // The switch gives each index 0 to 2 one option, in the order only forum group, forum
            // and group, only group type.
            for (int i = 0; i < 3; i++)
            {
                ListItem listItem = new ListItem();
                switch (i)
                {
                    case 0:
                        listItem.Value = Convert.ToString(Convert.ToInt32(ForumGroupOption.OnlyForumGroup));
                        listItem.Text = "仅显示为圈子";
                        break;
                    case 1:
                        listItem.Value = Convert.ToString(Convert.ToInt32(ForumGroupOption.ForumAndForumGroup));
                        listItem.Text = "显示为圈子及版块组";
                        break;
                    case 2:
                        listItem.Value = Convert.ToString(Convert.ToInt32(ForumGroupOption.OnlyFroumGroupType));
                        listItem.Text = "仅显示为版块组";
                        break;
                    default:
                        break;

                }
                this.Items.Add(listItem);
            }
            base.OnInit(e);
        }

        private string selectedItemValue = string.Empty;
        /// <summary>
        /// Holds the option value to preselect, as the enum's integer in string form.
        /// </summary>
        public string SelectedItemValue
        {
            get { return selectedItemValue; }
            set { selectedItemValue = value; }
        }

        /// <summary>
        /// Only the first request applies the preset, and an empty string leaves the prompt
        /// selected. On postbacks the posted choice stands.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!this.Page.IsPostBack)
            {
                if (selectedItemValue != string.Empty)
                {
                    this.SelectedValue = selectedItemValue;
                }
            }
        }
    }
}
