/*
 * Renders the bookmark part of the management submenu for users allowed into the control panel.
 * OnLoad points the two links at their manage pages and gives the one matching SeletedMenu the
 * navSubCurrent class. SeletedMenu prefers the integer that SelectedManageSubMenu stores in the
 * request's Context.Items, so that control's OnLoad must run before this one's for the highlight
 * to follow it.
 */
namespace SpaceBuilder.Web.Manage.Controls
{
    using System;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Components;

    public class BookmarkSubMenu : ManageBaseControl
    {
        private SBContext sbContext;

        private HyperLink manageBookmarkComments;
        private HyperLink manageBookmarks;

        protected override void Authorize()
        {
            // A missing user counts as lacking control-panel access.
            if (!(SBContext.Current.User == null ? false : SBContext.Current.User.AllowViewControlPanel))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null) SkinName = "Skin-BookmarkSubMenu.ascx";
            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            manageBookmarkComments = this.FindControl("ManageBookmarkComments") as HyperLink;
            manageBookmarks = this.FindControl("ManageBookmarks") as HyperLink;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            manageBookmarkComments.NavigateUrl = ManagerUrls.Instance().ManageBookmarkComments();
            manageBookmarks.NavigateUrl = ManagerUrls.Instance().ManageBookmarks();
            // A selection that belongs to another submenu matches no case and leaves both links
            // unmarked.
            switch (SeletedMenu)
            {
                case ManageSubMenuItem.ManageBookmarkComments:
                    manageBookmarkComments.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManageBookmarks:
                    manageBookmarks.Attributes["class"] = "navSubCurrent";
                    break;
            }
        }

        private ManageSubMenuItem? seletedMenu = null;

        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
                // Each read parses the request value again. If that value is not a valid integer,
                // the exception is swallowed and the value already held is returned; this may be
                // the one set through the setter.
                if (Context.Items["SelectedManageSubMenu"] != null)
                {
                    try
                    {
                        seletedMenu = (ManageSubMenuItem)Int32.Parse(Context.Items["SelectedManageSubMenu"].ToString());
                    }
                    catch { }
                }

                return seletedMenu;
            }
            set { seletedMenu = value; }
        }
    }
}
