/*
 * Renders a club search form for the management panel and turns the chosen criteria into a
 * redirect to the club search results page. On the first request, OnLoad fills the secrecy, status
 * and sort lists. It then reads a ClubQuery from the current query string and pre-selects the
 * matching entries. The search button builds a new ClubQuery from the controls and redirects with
 * it serialized into the URL, so the results page reopens the form with those same criteria. Only
 * club administrators pass Authorize.
 */
#region

using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Posts.Permissions;

#endregion

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ClubSearchBlock : ManageBaseControl
    {
        private SBContext wlContext;

        #region 控件字段

        private TextBox clubName;
        private AjaxAreaDropDownList ajaxAreaList;
        private ClubCategoryDropDownList clubCategory;
        private DropDownList secrecyType;
        private DropDownList status;
        private DropDownList sortBy;
        private SortOrderDropDownList sortOrder;
        private LinkButton searchButton;

        #endregion

        #region 初始化与控件绑定

        protected override void OnInit(EventArgs e)
        {
            // A skin set before init is kept; the club search skin is used only when none was
            // given.
            if (SkinName == null)
            {
                SkinName = "Clubs/Skin-ClubSearchBlock.ascx";
            }
            wlContext = SBContext.Current;
            base.OnInit(e);
        }

        /// <summary>
        /// Each control is looked up by ID in the loaded skin. The skin must hold a LinkButton with
        /// ID SearchButton, because the click handler is attached to it without a null check.
        /// </summary>
        protected override void AttachChildControls()
        {
            clubName = FindControl("ClubName") as TextBox;
            ajaxAreaList = FindControl("AjaxAreaList") as AjaxAreaDropDownList;
            clubCategory = FindControl("ClubCategory") as ClubCategoryDropDownList;
            secrecyType = FindControl("SecrecyType") as DropDownList;
            status = FindControl("Status") as DropDownList;
            sortBy = FindControl("SortBy") as DropDownList;
            sortOrder = FindControl("SortOrder") as SortOrderDropDownList;
            searchButton = FindControl("SearchButton") as LinkButton;
            searchButton.Click += SearchButton_Click;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
            // Lists are filled and pre-selected only on the first request. On postback, view state
            // restores their items and the user's choices, so filling them again would duplicate
            // every item.
            if (!Page.IsPostBack)
            {
                //绑定圈子类型
                secrecyType.Items.Add(new ListItem("所有", ((int)-1).ToString()));
                secrecyType.Items.Add(new ListItem("公开", ((int)ClubSecrecyType.Open).ToString()));
                secrecyType.Items.Add(new ListItem("私有", ((int)ClubSecrecyType.Private).ToString()));
                secrecyType.Items.Add(new ListItem("半公开",
                                                   ((int)ClubSecrecyType.HalfOpen).ToString()));

                //绑定圈子状态
                status.Items.Add(new ListItem("所有状态", ((int)-1).ToString()));
                status.Items.Add(new ListItem("待处理", ((int)ClubStatus.Requested).ToString()));
                status.Items.Add(new ListItem("已批准", ((int)ClubStatus.Approved).ToString()));
                status.Items.Add(new ListItem("未批准", ((int)ClubStatus.Unapproved).ToString()));
                status.Items.Add(new ListItem("封禁", ((int)ClubStatus.Locked).ToString()));

                //绑定排列方式
                sortBy.Items.Add(new ListItem("创建日期", ((int)SortClubsBy.CreatedDate).ToString()));
                sortBy.Items.Add(new ListItem("圈子积分", ((int)SortClubsBy.Credits).ToString()));
                sortBy.Items.Add(new ListItem("成员数量",
                                              ((int)SortClubsBy.MemberCount).ToString()));
                sortBy.Items.Add(new ListItem("浏览次数",
                                              ((int)SortClubsBy.TotalViews).ToString()));
                sortBy.Items.Add(new ListItem("本周浏览",
                                              ((int)SortClubsBy.WeeklyViews).ToString()));
                // Criteria come from the current URL, which is how SearchButton_Click passes them
                // back after its redirect.
                var arg = new ClubQuery();
                arg.ConvertFromQueryString();
                clubName.Text = arg.ClubNameFilter;
                // Area and category IDs of zero or less mean no filter, so those controls keep
                // their defaults.
                if (arg.AreaID > 0)
                    ajaxAreaList.SelectedValue = arg.AreaID;
                if (arg.CategoryID > 0)
                    ((ListControl)clubCategory).SelectedValue = arg.CategoryID.ToString();
                // -1 is the value of the "all" items added above, so an unfiltered query leaves
                // that first item selected. A value with no matching item is skipped by the null
                // check.
                if ((int)arg.SecrecyType != -1)
                {
                    ListItem item = secrecyType.Items.FindByValue(((int)arg.SecrecyType).ToString());
                    if (item != null)
                        item.Selected = true;
                }
                if ((int)arg.Status != -1)
                {
                    ListItem item = status.Items.FindByValue(((int)arg.Status).ToString());
                    if (item != null)
                        item.Selected = true;
                }
                // The sort field is always looked up; an unknown value leaves the first item,
                // creation date, selected.
                ListItem item2 = sortBy.Items.FindByValue(((int)arg.SortBy).ToString());
                if (item2 != null)
                    item2.Selected = true;
                sortOrder.SelectedValue = arg.SortOrder;
            }
        }

        #endregion

        #region 按钮事件

        /// <summary>
        /// Builds the query from the current control values rather than the URL. A list left at
        /// "all" posts -1, which OnLoad's -1 checks recognise after the redirect.
        /// </summary>
        private void SearchButton_Click(object sender, EventArgs e)
        {
            var query = new ClubQuery();
            query.ClubNameFilter = clubName.Text.Trim();
            // The area is set only when one is chosen; otherwise the new query keeps its own
            // default.
            if (ajaxAreaList.SelectedValue > 0)
                query.AreaID = ajaxAreaList.SelectedValue;
            // int.Parse throws if the category list's selected value is not an integer.
            query.CategoryID = int.Parse(((ListControl)clubCategory).SelectedValue);
            query.SecrecyType = (ClubSecrecyType)(int.Parse(secrecyType.SelectedValue));
            query.Status = (ClubStatus)(int.Parse(status.SelectedValue));
            query.SortBy = (SortClubsBy)(int.Parse(sortBy.SelectedValue));
            query.SortOrder = sortOrder.SelectedValue;
            // Passing true ends the response, so nothing after the redirect runs on this request.
            Page.Response.Redirect(ManagerUrls.Instance().ClubSearchResult() + "?" + query.ConvertToQueryString(), true);
        }
        #endregion

        #region 验证
        protected override void Authorize()
        {
            base.Authorize();
            // Base checks run first; after that, only club administrators get through, and others
            // are redirected or get an exception.
            if (!SBContext.Current.User.IsClubAdministrator)
            {
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NotAllowViewManageControlPanel);
            }
        }
        #endregion

    }
}
