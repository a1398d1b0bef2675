/*
 * Renders the commendation part of the management submenu, with links for commended users,
 * commended items and the type lists of each. Access requires a user whose AllowViewControlPanel
 * is set. OnLoad sets each link's URL, then highlights at most one by comparing SeletedMenu with
 * the four commendation entries. SeletedMenu reads the integer that SelectedManageSubMenu placed
 * in Context.Items earlier in the request, and falls back to the value set on this control.
 */
namespace SpaceBuilder.Web.Manage.Controls
{
    using System;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Components;

    public class CommendSubMenu : ManageBaseControl
    {
        private SBContext sbContext;

        private HyperLink manageCommendedUsers;
        private HyperLink manageCommendedUserTypes;
        private HyperLink manageCommendedItems;
        private HyperLink manageCommendedItemTypes;

        protected override void Authorize()
        {
            // No current user is handled the same as a user without control-panel rights.
            if (!(SBContext.Current.User == null ? false : SBContext.Current.User.AllowViewControlPanel))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null) SkinName = "Skin-CommendSubMenu.ascx";
            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            manageCommendedUsers = this.FindControl("ManageCommendedUsers") as HyperLink;
            manageCommendedUserTypes = this.FindControl("ManageCommendedUserTypes") as HyperLink;
            manageCommendedItems = this.FindControl("ManageCommendedItems") as HyperLink;
            manageCommendedItemTypes = this.FindControl("ManageCommendedItemTypes") as HyperLink;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The links come from the skin and are found in AttachChildControls, so child controls
            // must exist before the URLs are assigned.
            this.EnsureChildControls();

            manageCommendedUsers.NavigateUrl = ManagerUrls.Instance().ManageCommendedUsers();
            manageCommendedUserTypes.NavigateUrl = ManagerUrls.Instance().ManageCommendedUserTypes();
            manageCommendedItems.NavigateUrl = ManagerUrls.Instance().ManageCommendedItems();
            manageCommendedItemTypes.NavigateUrl = ManagerUrls.Instance().ManageCommendedItemTypes();
            // A null selection, or one for another submenu, falls through every case, so no link
            // gets the navSubCurrent class.
            switch (SeletedMenu)
            {
                case ManageSubMenuItem.ManageCommendedUsers:
                    manageCommendedUsers.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManageCommendedUserTypes:
                    manageCommendedUserTypes.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManageCommendedItems:
                    manageCommendedItems.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManageCommendedItemTypes:
                    manageCommendedItemTypes.Attributes["class"] = "navSubCurrent";
                    break;
            }
        }

        private ManageSubMenuItem? seletedMenu = null;

        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
                // Example: if SelectedManageSubMenu stored the integer of ManageCommendedItems,
                // the parse casts it back and the third link is highlighted. A non-numeric item is
                // ignored by the empty catch, and the earlier field value is kept.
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
