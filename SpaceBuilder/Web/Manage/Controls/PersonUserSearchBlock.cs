/*
 * Builds a user search form for member administrators and turns it into a query string for the
 * search results page. On the first request, OnLoad fills the sort and role lists. It then
 * restores earlier criteria by parsing the current query string into a PersonUserQuery. The search
 * button builds a new query from the form and redirects with it serialized, so the criteria
 * round-trip through the URL.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TunyNet.Utils;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 个人用户搜索控件
    /// </summary>
    public class PersonUserSearchBlock : ManageBaseControl
    {
        //用户名输入
        TextBox userName;

        //邮箱查找输入
        TextBox email;

        //真实姓名输入
        TextBox commonName;

        //昵称输入
        TextBox nickName;

        //角色选择
        DropDownList roles;

        //账户状态选择
        SpaceBuilder.Controls.AccountStatusDropDownList accountStatus;

        //排序方式
        DropDownList sortBy;

        //排序规则
        SpaceBuilder.Controls.SortOrderDropDownList sortOrder;

        //查找按钮
        LinkButton searchButton;

        SpaceBuilder.Components.SBContext sbContext;

        /// <summary>
        /// 输出验证
        /// </summary>
        protected override void Authorize()
        {
            // This control can only be used by the administrators
            base.Authorize();

            // Member administrators pass this check, which runs after the base authorization.
            if (!SpaceBuilder.Components.SBContext.Current.User.IsMemberAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SpaceBuilder.Components.SBExceptionType.AdminPermissionRequired);
        }


        /// <summary>
        /// OnInit override
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Users/Skin-PersonUserSearchBlock.ascx";

            sbContext = SpaceBuilder.Components.SBContext.Current;

            base.OnInit(e);
        }

        /// <summary>
        /// AttachChildControls override
        /// </summary>
        protected override void AttachChildControls()
        {
            userName = FindControl("UserName") as TextBox;
            email = FindControl("Email") as TextBox;
            commonName = FindControl("CommonName") as TextBox;
            nickName = FindControl("NickName") as TextBox;
            roles = FindControl("Roles") as DropDownList;
            accountStatus = FindControl("AccountStatus") as SpaceBuilder.Controls.AccountStatusDropDownList;
            sortBy = FindControl("SortBy") as DropDownList;
            sortOrder = FindControl("SortOrder") as SpaceBuilder.Controls.SortOrderDropDownList;
            searchButton = FindControl("SearchButton") as LinkButton;

            searchButton.Click += new EventHandler(SearchButton_Click);
        }

        /// <summary>
        /// OnLoad override, setup the UI to display the user
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();            


            if (!Page.IsPostBack)
            {
                // Each item's value is the enum's integer as text; both the restore code below and
                // the search handler parse it back.
                sortBy.Items.Add(new ListItem("注册日期", ((int)SpaceBuilder.Components.SortPersonUsersBy.RegDate).ToString()));
                sortBy.Items.Add(new ListItem("上次登录", ((int)SpaceBuilder.Components.SortPersonUsersBy.RecentlyVisit).ToString()));
                sortBy.Items.Add(new ListItem("用户名", ((int)SpaceBuilder.Components.SortPersonUsersBy.UserName).ToString()));
                sortBy.Items.Add(new ListItem("电子信箱", ((int)SpaceBuilder.Components.SortPersonUsersBy.Email).ToString()));
                sortBy.Items.Add(new ListItem("浏览次数", ((int)SpaceBuilder.Components.SortPersonUsersBy.Views).ToString()));
                sortBy.Items.Add(new ListItem("本周浏览", ((int)SpaceBuilder.Components.SortPersonUsersBy.WeekViews).ToString()));
                sortBy.Items.Add(new ListItem("用户积分", ((int)SpaceBuilder.Components.SortPersonUsersBy.UserPoint).ToString()));
                sortBy.Items.Add(new ListItem("用户级别", ((int)SpaceBuilder.Components.SortPersonUsersBy.UserRank).ToString()));
                sortBy.Items.Add(new ListItem("朋友数量", ((int)SpaceBuilder.Components.SortPersonUsersBy.FriendCount).ToString()));


                List<SpaceBuilder.Components.Role> roleForSelect = SpaceBuilder.Components.Roles.GetRolesCanConnectToUser();

                // The empty value stands for all roles; the search handler sets RoleID only when a
                // value is present.
                roles.Items.Add(new ListItem("所有角色", ""));

                foreach (SpaceBuilder.Components.Role r in roleForSelect)
                {
                    roles.Items.Add(new ListItem(r.FriendlyRoleName, r.RoleID.ToString()));
                }

                SpaceBuilder.Components.PersonUserQuery query = new SpaceBuilder.Components.PersonUserQuery();

                // Filling the query from the current URL lets the form come back pre-filled when
                // the results page links here with the same query string.
                query.ConvertFromQueryString();

                //绑定查询数据
                userName.Text = query.UserNameFilter;
                email.Text = query.EmailFilter;
                commonName.Text = query.CommonNameFilter;
                nickName.Text = query.NickNameFilter;

                // Restored selections are matched by value; a value with no matching item leaves
                // the list's default selection.
                ListItem item = sortBy.Items.FindByValue(((int)query.SortBy).ToString());
                if (item != null)
                {
                    item.Selected = true;
                }

                // A role is restored only for positive IDs.
                if (query.RoleID > 0)
                {
                    ListItem roleItem = roles.Items.FindByValue(query.RoleID.ToString());
                    if (roleItem != null) roleItem.Selected = true;
                }
                sortOrder.SelectedValue = query.SortOrder;

                ListItem statusItem = accountStatus.Items.FindByValue(((int)query.AccountStatus).ToString());
                if (statusItem != null)
                {
                    statusItem.Selected = true;
                }
            }
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            SpaceBuilder.Components.PersonUserQuery query = new SpaceBuilder.Components.PersonUserQuery();

            // 9999 is written first and stays unless the status dropdown returns a different
            // value.
            query.AccountStatus = (SpaceBuilder.Components.UserAccountStatus)9999;
            query.IncludeHiddenUsers = true;

            query.UserNameFilter = userName.Text.Trim();
            query.EmailFilter = email.Text.Trim();
            query.CommonNameFilter = commonName.Text.Trim();
            query.NickNameFilter = nickName.Text.Trim();

            // int.Parse throws on non-numeric text, so role item values must be the IDs added in
            // OnLoad.
            if (!ValueHelper.IsNullOrEmpty(roles.SelectedValue))
                query.RoleID = int.Parse(roles.SelectedValue);

            if ((int)accountStatus.SelectedValue != 9999)
                query.AccountStatus = accountStatus.SelectedValue;

                // The same parse rule applies to sort-by, whose values come from the items added
                // on the first load.
                query.SortBy = (SpaceBuilder.Components.SortPersonUsersBy)int.Parse(sortBy.SelectedValue);
            query.SortOrder = sortOrder.SelectedValue;

            // Redirect ends this request; the results page reads the criteria from the appended
            // query string.
            Page.Response.Redirect(SpaceBuilder.Components.ManagerUrls.Instance().PersonUserSearchResult() + "?" + query.ConvertToQueryString());
        }
    }
}
