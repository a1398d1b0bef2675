/*
 * Renders the user management submenu for anyone allowed to view the control panel. OnLoad points
 * its four links at their manager pages and marks the current one with the navSubCurrent class.
 * The current item comes from SeletedMenu, which prefers a value placed in Context.Items under
 * SelectedManageSubMenu over one set through the property.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;



namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 用户管理菜单
    /// </summary>
    public class UserSubMenu : ManageBaseControl
    {
        //管理用户
        HyperLink managePersonUsers;

        //管理用户等级
        HyperLink manageUserRanks;

        //用户等级设置
        HyperLink userRankSettings;

        //用户积分设置
        HyperLink pointSettings;


        //当前选中菜单
        private ManageSubMenuItem? seletedMenu = null;

        /// <summary>
        /// Captured in OnInit.
        /// </summary>
        SpaceBuilder.Components.SBContext sbContext;

        /// <summary>
        /// 输出验证
        /// </summary>
        protected override void Authorize()
        {
            //允许所有后台管理人员访问
            if (SpaceBuilder.Components.SBContext.Current.User == null 
                || (!SpaceBuilder.Components.SBContext.Current.User.AllowViewControlPanel))          
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SpaceBuilder.Components.SBExceptionType.AdminPermissionRequired);
        }

        /// <summary>
        /// OnInit override
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Skin-UserSubMenu.ascx";

            sbContext = SpaceBuilder.Components.SBContext.Current;

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            managePersonUsers = FindControl("ManagePersonUsers") as HyperLink;
            manageUserRanks=FindControl("ManageUserRanks") as HyperLink;
            userRankSettings = FindControl("UserRankSettings") as HyperLink;
            pointSettings=FindControl("PointSettings") as HyperLink;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();


            // All four links must exist in the skin, since they are used without null checks.
            managePersonUsers.NavigateUrl = SpaceBuilder.Components.ManagerUrls.Instance().PersonUserSearchResult();
            manageUserRanks.NavigateUrl = SpaceBuilder.Components.ManagerUrls.Instance().ManageUserRanks();
            userRankSettings.NavigateUrl = SpaceBuilder.Components.ManagerUrls.Instance().ManageUserRankTypes();
            pointSettings.NavigateUrl = SpaceBuilder.Components.ManagerUrls.Instance().ManagePointItems(1);

            // Only the matching link gets the class; null or any other value leaves every link
            // unmarked.
            switch (SeletedMenu)
            {
                case ManageSubMenuItem.ManageUserRanks:
                    manageUserRanks.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManagePersonUsers:
                    managePersonUsers.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.UserRankSettings:
                    userRankSettings.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.UserPointSettings:
                    pointSettings.Attributes["class"] = "navSubCurrent";
                    break;
            }
        }

        /// <summary>
        /// 对应的菜单
        /// </summary>
        public ManageSubMenuItem? SeletedMenu
        {
            get{
                // A value in Context.Items replaces the stored field. Text that does not parse as
                // an integer is swallowed, and the earlier field value is returned. An integer
                // such as "3" is cast even if no enum member has that value, and then the switch
                // in OnLoad matches nothing.
                if (Context.Items["SelectedManageSubMenu"] != null)
                {
                    try
                    {
                        seletedMenu = (ManageSubMenuItem)int.Parse(Context.Items["SelectedManageSubMenu"].ToString());
                    }
                    catch
                    {

                    }
                }

                return seletedMenu;
                }
            // A value set here is overwritten on the next read whenever Context.Items holds a
            // parseable value.
            set { seletedMenu = value; }
        }
    
    }
}
