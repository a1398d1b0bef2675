using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 站点资讯类别的列表：资讯类别是不属于圈子（ClubID 为0）的公告（Announcement）论坛版块
    /// The list of the site's news categories: the announcement forums that belong to no club (ClubID 0).
    /// </summary>
    public class SiteNewsCategoryRepeater : Repeater
    {
        /// <summary>
        /// 全部资讯类别
        /// All the news categories.
        /// </summary>
        public static IList<Forum> GetNewsCategories()
        {
            ForumQuery query = new ForumQuery();
            query.ClubID = 0;
            query.ForumType = ForumType.Announcement;
            query.OnlyTopLevel = false;
            return Forums.Components.Forums.GetForumsByClubID(query);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack)
            {
                DataSource = GetNewsCategories();
                DataBind();
            }
        }
    }
}
