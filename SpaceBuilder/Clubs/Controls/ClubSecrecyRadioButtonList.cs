using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 圈子公开程度的单选列表
    /// A radio button list of how open a club is.
    /// </summary>
    public class ClubSecrecyRadioButtonList : RadioButtonList
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Items.Add(new ListItem("公开", ((int)ClubSecrecyType.Public).ToString()));
            Items.Add(new ListItem("半公开（加入需要批准）", ((int)ClubSecrecyType.HalfOpen).ToString()));
            Items.Add(new ListItem("私密（只有成员可以浏览）", ((int)ClubSecrecyType.Private).ToString()));
        }

        /// <summary>
        /// 选中的公开程度，没有选中时为公开
        /// The chosen openness; public when none is chosen.
        /// </summary>
        public new ClubSecrecyType SelectedValue
        {
            get
            {
                int value;
                return int.TryParse(base.SelectedValue, out value) ? (ClubSecrecyType)value : ClubSecrecyType.Public;
            }
            set { base.SelectedValue = ((int)value).ToString(); }
        }
    }
}
