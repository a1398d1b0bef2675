using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 用户创建的圈子的下拉列表，第一项 "- 请选择 -" 的值为空；值为 ClubID
    /// A drop-down list of the clubs that the user created, valued by ClubID; the first item,
    /// "- 请选择 -", has an empty value.
    /// </summary>
    public class MyClubsDropDownList : DropDownList
    {
        /// <summary>
        /// 圈子创建者的用户ID
        /// The UserID of the clubs' creator.
        /// </summary>
        public int UserID
        {
            get { object o = ViewState["UserID"]; return o == null ? 0 : (int)o; }
            set { ViewState["UserID"] = value; }
        }

        /// <summary>
        /// 列出 UserID 创建的圈子
        /// Lists the clubs that UserID created.
        /// </summary>
        public void Bind()
        {
            Items.Clear();
            Items.Add(new ListItem("- 请选择 -", string.Empty));

            ClubQuery query = new ClubQuery();
            query.SponsorUserID = this.UserID;
            query.PageSize = 1000;
            foreach (Club club in SpaceBuilder.Clubs.Components.Clubs.GetClubs(query).Records)
                Items.Add(new ListItem(club.ClubName, club.ClubID.ToString()));
        }
    }
}
