/*
 * Shows the root club categories as a repeater of links, optionally trimmed to a fixed count with
 * a "more" link in the footer. OnLoad hides the whole control unless club categories are
 * configured at least three levels deep. Otherwise it reads an optional SortBy query value and
 * binds only on the first request. Bind fills the repeater, and the ItemDataBound handler gives
 * each row a category link carrying the sort order. It also passes the category ID to a nested
 * SecondLevelClubCategoryList.
 */
namespace SpaceBuilder.Clubs.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Drawing.Design;
    using System.Resources;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Xml.XPath;
    using SpaceBuilder.Clubs;
    using SpaceBuilder.Clubs.Components;
    using SpaceBuilder.Clubs.Configuration;
    using SpaceBuilder.Clubs.Controls;
    using SpaceBuilder.Clubs.Providers;
    using SpaceBuilder.Communications.Components;
    using SpaceBuilder.Configuration;
    using SpaceBuilder.Controls.BaseClasses;
    using SpaceBuilder.Controls.Utils;
    using SpaceBuilder.Files.Components;
    using SpaceBuilder.Forums.Components;
    using SpaceBuilder.Friends.Components;
    using SpaceBuilder.Galleries.Components;
    using SpaceBuilder.Posts.Components;
    using SpaceBuilder.Utils;
    using TunyNet.Data.Utils;
    using TunyNet.Web.UI;

    /// <summary>
    /// 一级圈子分类列表
    /// </summary>
    public class FirstLevelClubCategoryList : TemplatedWebControl
    {
        /// <summary>
        /// -1, or any value up to zero, means no limit. A positive value caps how many root
        /// categories are listed.
        /// </summary>
        private int displayItemCount = -1;

        private SpaceBuilder.Components.SBContext wlContext;

        /// <summary>
        /// categories is what gets bound. playCountCategories keeps the full root list so the
        /// footer can tell whether items were cut.
        /// </summary>
        private IList<ClubCategory> categories;
        private IList<ClubCategory> playCountCategories;


        /// <summary>
        /// 获取或设置显示记录简数
        /// 不作统计，只为优化速度
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        /// <summary>
        /// Used only to build the category link URLs, as its int value.
        /// </summary>
        private SpaceBuilder.Clubs.Components.SortClubsBy sortBy = SortClubsBy.AscendingClubCount;

        /// <summary>
        /// 圈子列表的排序方式
        /// </summary>
        public SpaceBuilder.Clubs.Components.SortClubsBy SortBy
        {
            get { return sortBy; }
            set { sortBy = value; }
        }


        protected override void OnInit(EventArgs e)
        {
            // An explicit SkinName is used as the external skin path; otherwise the default Clubs
            // skin path is used.
            if (SkinName == null)
                ExternalSkinFileName = @"Clubs/Skin-FirstLevelClubCategoryList.ascx";
            else
                ExternalSkinFileName = SkinName;

            wlContext = SpaceBuilder.Components.SBContext.Current;

            base.OnInit(e);
        }

        /// <summary>
        /// 控件装载事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            if (ClubDomainConfiguration.Instance().CategoryDepth < 3)
            {
                Visible = false;
            }
            else
            {
                base.OnLoad(e);

                EnsureChildControls();

                // A positive SortBy in the query string overrides the SortBy property and is cast
                // straight to SortClubsBy. A zero or missing value keeps the property's value.
                if(wlContext.GetIntFromQueryString("SortBy", 0) > 0)
                {
                    sortBy = (SortClubsBy)wlContext.GetIntFromQueryString("SortBy", 0);
                }

                // Bind is skipped on postbacks, so both category lists stay unset for that
                // request.
                if (!Page.IsPostBack)
                    Bind();
            }
        }

        private Repeater firstLevelClubCategoryList;

        protected override void AttachChildControls()
        {
            firstLevelClubCategoryList = FindControl("FirstLevelClubCategoryList") as Repeater;

            firstLevelClubCategoryList.ItemDataBound += new RepeaterItemEventHandler(firstLevelClubCategoryList_ItemDataBound);
        }

        /// <summary>
        /// 绑定
        /// </summary>
        private void Bind()
        {
            playCountCategories = SpaceBuilder.Clubs.Components.ClubCategories.GetRootCategories();

            // With DisplayItemCount 5 and 8 roots, the first 5 are copied into a new list. With 5
            // roots or fewer, or a non-positive limit, the full root list is bound as it is.
            if (displayItemCount > 0 && (playCountCategories.Count > displayItemCount))
            {
                int i;
                categories = new List<ClubCategory>();
                for (i = 0; i < displayItemCount; i++)
                {
                    categories.Add(playCountCategories[i]);
                }
            }
            else
            {
                categories = playCountCategories;
            }

            // An empty list leaves the repeater unbound, so neither items nor footer are bound by
            // this call.
            if (categories != null && categories.Count > 0)
            {
                firstLevelClubCategoryList.DataSource = categories;
                firstLevelClubCategoryList.DataBind();
            }
        }

        private void firstLevelClubCategoryList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ClubCategory category = (ClubCategory)e.Item.DataItem;
                if (category != null)
                {
                    HyperLink categoryName = e.Item.FindControl("CategoryName") as HyperLink;
                    if (categoryName != null)
                    {
                        categoryName.Text = category.CategoryName;
                        categoryName.ToolTip = string.Format("查看类别“{0}”下的所有圈子", category.CategoryName);
                        // The link carries the category ID and the current sort order, so
                        // following it keeps the sort in effect here.
                        categoryName.NavigateUrl = SpaceBuilder.Components.ChannelUrls.Instance().ClubShowCategory(category.CategoryID, (int)sortBy);
                    }

                    SecondLevelClubCategoryList childCategories = e.Item.FindControl("ChildCategories") as SecondLevelClubCategoryList;
                    if (childCategories != null)
                    {
                        childCategories.CategoryID = category.CategoryID;
                        // In limited mode each nested child list is capped at 3 entries; otherwise
                        // the child control keeps its own setting.
                        if (displayItemCount > 0)
                        {
                            childCategories.DisplayItemCount = 3;
                        }
                    }
                }
            }

            // The footer is bound after the items during the same DataBind call from Bind, so
            // playCountCategories is already filled here. More is shown only when the list was
            // actually trimmed, using the same test as Bind.
            if (e.Item.ItemType == ListItemType.Footer)
            {
                if (displayItemCount > 0 && (playCountCategories.Count > displayItemCount))
                {
                    HyperLink more = e.Item.FindControl("More") as HyperLink;
                    if (more != null)
                    {
                        more.Visible = true;
                        more.ToolTip = "查看更多类别";
                        more.NavigateUrl = SpaceBuilder.Components.ChannelUrls.Instance().ClubCategories();
                    }
                }
            }
        }
    }
}
