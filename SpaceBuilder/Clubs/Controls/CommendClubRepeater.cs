/*
 * Specializes the recommended-item repeater for clubs. Before binding it narrows the query to club
 * recommendations. For each bound item it loads the club by the item's ID and fills the club's
 * logo and a shortened, linked name.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

using TunyNet.Utils;

using SpaceBuilder.Components;

using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Controls.BaseClasses;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 显示推荐部落的控件
    /// </summary>
    public class CommendClubRepeater : CommendItemRepeater
    {
        /// <summary>
        /// 在绑定之前设置查询类型属性
        /// </summary>
        protected override void QuerySetInBind(CommendedItemQuery query)
        {
            // The club CommendType and a fixed TypeID are set on the query before binding uses it.
            query.CommendType = CommendType.Club;
            query.TypeID = 10101;
        }

        /// <summary>
        /// 设置推荐部落列表绑定
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        protected override void CommendItemRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
                return;

            // DataItem is cast directly, so every bound data item must be a CommendedItem.
            CommendedItem commendedItem = (CommendedItem)e.Item.DataItem;

            if (commendedItem != null)
            {
                // Recommended items whose club cannot be loaded are left unfilled.
                Club club = SpaceBuilder.Clubs.Components.Clubs.GetClub(commendedItem.ItemID);
                if (club != null)
                {
                    //显示部落图标
                    ClubLogo logo = e.Item.FindControl("ClubLogo") as ClubLogo;
                    if (logo != null)
                    {
                        logo.Club = club;
                    }

                    HyperLink clubName = e.Item.FindControl("ClubName") as HyperLink;

                    if (clubName != null)
                    {
                        // The name is cut with StringUtils.Trim at a limit of 5 and then
                        // HTML-encoded; the tooltip keeps the full name, and the link goes to the
                        // club's home by ClubID.
                        clubName.Text = HttpUtility.HtmlEncode(StringUtils.Trim(club.ClubName, 5));
                        clubName.ToolTip = club.ClubName;
                        clubName.NavigateUrl = ClubUrls.Instance().ClubDomainHome(club.ClubID);
                    }
                }
            }
        }
    }
}
