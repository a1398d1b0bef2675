/*
 * Renders the event section's management submenu. Two links receive their target URLs, and the
 * link matching the selected item gets the "navSubCurrent" CSS class. The selection comes from the
 * request-wide Context.Items entry "SelectedManageSubMenu" when that entry exists, and otherwise
 * from whatever was assigned to SeletedMenu.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Controls;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class EventSubMenu : ManageBaseControl
    {

        private SBContext sbContext;
        private HyperLink manageEvents;
        private HyperLink manageEventCategories;

        /// <summary>
        /// An entry whose text parses as an integer is cast to the enum and also overwrites the
        /// backing field; text that fails to parse is ignored, and the previous value is returned.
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
                    catch { }
                }
                return seletedMenu;
            }
            set { seletedMenu = value; }
        }
        private ManageSubMenuItem? seletedMenu = null;

        protected override void Authorize()
        {
            // Does not call base.Authorize; it requires a signed-in user who is allowed to view
            // the control panel.
            if (!(SBContext.Current.User != null && SBContext.Current.User.AllowViewControlPanel))
                PermissionBase.RedirectOrExcpetion(SBExceptionType.InvalidPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Skin-EventSubMenu.ascx";
            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            manageEvents = FindControl("ManageEvents") as HyperLink;
            manageEventCategories = FindControl("ManageEventCategories") as HyperLink;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            manageEvents.NavigateUrl = ManagerUrls.Instance().EventSearchResult();
            manageEventCategories.NavigateUrl = ManagerUrls.Instance().ManageEventCategories();

            // Any value other than the two handled cases leaves both links without the
            // current-item class.
            if (SeletedMenu != null)
            {
                switch (SeletedMenu)
                {
                    case ManageSubMenuItem.ManageEvents:
                        manageEvents.Attributes["class"] = "navSubCurrent";
                        break;
                    case ManageSubMenuItem.ManageEventCategories:
                        manageEventCategories.Attributes["class"] = "navSubCurrent";
                        break;
                }
            }
        }    
    }
}
