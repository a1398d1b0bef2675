/*
 * Sub-menu for the news management pages, shown to any user allowed to view the control panel. On
 * every load it points the four links at the news and news category create and manage pages. It
 * then marks the link for the selected menu item with the navSubCurrent CSS class. The selection
 * comes from the request's Context.Items entry SelectedManageSubMenu when present, otherwise from
 * the value set through SeletedMenu.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class NewsSubMenu : ManageBaseControl
    {
        SBContext sbContext;
        HyperLink NewsEdit;
        HyperLink NewsManage;
        HyperLink NewsCategoryEdit;
        HyperLink NewsCategoryManage;

        /// <summary>
        /// Only this check is made here: a user must exist and have AllowViewControlPanel,
        /// otherwise the no-permission handling runs.
        /// </summary>
        protected override void Authorize()
        {
            if ( !( SBContext.Current.User != null && SBContext.Current.User.AllowViewControlPanel) )
                PermissionBase.RedirectOrExcpetion( SBExceptionType.NoPermission );
        }

        private ManageSubMenuItem? seletedMenu = null;

        /// <summary>
        /// The getter gives the Context.Items value precedence over anything set through the
        /// setter: a stored value is parsed as an integer, cast to ManageSubMenuItem and written
        /// over the field. A value that does not parse is swallowed by the empty catch, and the
        /// field's current value is returned.
        /// </summary>
        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
                if ( Context.Items[ "SelectedManageSubMenu" ] != null )
                {
                    try
                    {
                        seletedMenu = (ManageSubMenuItem)int.Parse( Context.Items[ "SelectedManageSubMenu" ].ToString() );
                    }
                    catch { }
                }

                return seletedMenu;
            }
            set { seletedMenu = value; }
        }

        protected override void OnInit( EventArgs e )
        {
            if ( SkinName == null )
                SkinName = "Skin-NewsSubMenu.ascx";

            sbContext = SBContext.Current;
            base.OnInit( e );
        }

        protected override void AttachChildControls()
        {
            NewsCategoryEdit = this.FindControl("NewsCategoryEdit") as HyperLink;
            NewsCategoryManage = this.FindControl("NewsCategoryManage") as HyperLink;
            NewsManage = this.FindControl("NewsManage") as HyperLink;
            NewsEdit = this.FindControl("NewsEdit") as HyperLink;
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            EnsureChildControls();

                // The links are set on every request, postbacks included, so they never depend on
                // view state.
                NewsCategoryEdit.NavigateUrl = ManagerUrls.Instance().NewsCategoryEdit(0);
                NewsCategoryManage.NavigateUrl = ManagerUrls.Instance().NewsCategoryManage();
                NewsEdit.NavigateUrl = ManagerUrls.Instance().NewsEdit(0);
                NewsManage.NavigateUrl = ManagerUrls.Instance().NewsManage();

            // A null or unmatched selection leaves every link without the highlight class.
            switch ( SeletedMenu )
            {
                case ManageSubMenuItem.ManageNewss:
                    NewsManage.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.CreateNews:
                    NewsEdit.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManageNewsCategories:
                    NewsCategoryManage.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.CreateNewsCategory:
                    NewsCategoryEdit.Attributes["class"] = "navSubCurrent";
                    break;

            }
        }
    }
}
