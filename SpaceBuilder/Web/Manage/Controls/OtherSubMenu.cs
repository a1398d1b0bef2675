/*
 * Builds the management sub-menu for advertisements, advertising positions, site links and site
 * link categories. On every request, OnLoad sets each link's URL from ManagerUrls. It then marks
 * the current link with the navSubCurrent CSS class, which it picks through SeletedMenu. Access
 * requires a signed-in user who is allowed to view the control panel.
 */
#region

using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;

#endregion

namespace SpaceBuilder.Web.Manage.Controls
{
    public class OtherSubMenu : ManageBaseControl
    {
        #region 字段

        private SBContext sbContext;
        private HyperLink advertising;
        private HyperLink advertisingPosition;
        private HyperLink HYSiteLinkManage;
        private HyperLink HYSiteLinkCategoryManage;
        private ManageSubMenuItem? seletedMenu;

        #endregion

        #region 属性

        /// <summary>
        /// An integer stored in Context.Items under SelectedManageSubMenu overrides the setter's
        /// value and is written back into the field. For example, an item holding "2" yields
        /// (ManageSubMenuItem)2. A non-integer item is swallowed by the empty catch, and the
        /// earlier field value is returned.
        /// </summary>
        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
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
            set { seletedMenu = value; }
        }

        #endregion

        #region 初始化与控件绑定

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
            {
                SkinName = "Skin-OtherSubMenu.ascx";
            }
            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            advertising = FindControl("Advertising") as HyperLink;
            advertisingPosition = FindControl("AdvertisingPosition") as HyperLink;
            HYSiteLinkManage = FindControl("HYSiteLinkManage") as HyperLink;
            HYSiteLinkCategoryManage = FindControl("HYSiteLinkCategoryManage") as HyperLink;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
            advertising.NavigateUrl = ManagerUrls.Instance().ManageAdvertisings();
            advertisingPosition.NavigateUrl = ManagerUrls.Instance().ManageAdvertisingPositions();
            HYSiteLinkManage.NavigateUrl = ManagerUrls.Instance().SiteLinkManage();
            HYSiteLinkCategoryManage.NavigateUrl = ManagerUrls.Instance().SiteLinkCategoryManage();
            // A null selection, or any item not listed here, matches no case, so no link is
            // highlighted.
            switch (SeletedMenu)
            {
                case ManageSubMenuItem.ManageAdvertisings:
                    advertising.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManageAdvertisingPositions:
                    advertisingPosition.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManageSiteLinks:
                    HYSiteLinkManage.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManageSiteLinkCategories:
                    HYSiteLinkCategoryManage.Attributes["class"] = "navSubCurrent";
                    break;
            }
        }

        #endregion

        #region 验证

        protected override void Authorize()
        {
            // base.Authorize is not called here. The null user is tested first, so
            // AllowViewControlPanel is never read on a null user.
            if (SBContext.Current.User == null || (!SBContext.Current.User.AllowViewControlPanel))
            {
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NotAllowViewManageControlPanel);
            }
        }

        #endregion
    }
}
