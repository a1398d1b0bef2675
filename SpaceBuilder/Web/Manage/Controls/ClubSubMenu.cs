/*
 * Renders the club section's sub-menu in the management area. It turns away users who may not view
 * the control panel, then finds the skin's two links and points them at the club search and club
 * category pages. It marks as current the link that the request names under
 * "SelectedManageSubMenu", so a page must store that value before this control loads for a link to
 * be highlighted.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Web.UI;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ClubSubMenu : ManageBaseControl
    {
        SpaceBuilder.Components.SBContext sbContext;

        HyperLink manageClubs;
        HyperLink manageClubCategories;

        protected override void Authorize()
        {
            if (SpaceBuilder.Components.SBContext.Current.User == null || (!SpaceBuilder.Components.SBContext.Current.User.AllowViewControlPanel))
            {
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(Components.SBExceptionType.ManagementAccessDenied);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Skin-ClubSubMenu.ascx";

            sbContext = Components.SBContext.Current;

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            manageClubs = this.FindControl("ManageClubs") as HyperLink;
            manageClubCategories = this.FindControl("ManageClubCategories") as HyperLink;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Builds the child controls if they are not built yet, so the skin's links exist
            // before their URLs are set.
            this.EnsureChildControls();

            manageClubs.NavigateUrl = SpaceBuilder.Components.ManagerUrls.Instance().ClubSearchResult();
            manageClubCategories.NavigateUrl = SpaceBuilder.Components.ManagerUrls.Instance().ManageClubCategories();


            ManageSubMenuItem? selectedItem = SeletedMenu;

            if (selectedItem != null)
            {
                // A value matching neither handled member, such as one meant for another sub-menu,
                // leaves both links unmarked.
                switch (selectedItem.Value)
                {
                    case ManageSubMenuItem.ManageClubs:
                        manageClubs.Attributes["class"] = "navSubCurrent";
                        break;
                    case ManageSubMenuItem.ManageClubCategories:
                        manageClubCategories.Attributes["class"] = "navSubCurrent";
                        break;
                }

            }


        }

        ManageSubMenuItem? seletedMenu = null;
        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
                // The item's text is parsed as an integer and cast to the enum. If the item is
                // missing or not numeric, the field keeps its previous value, so a value given
                // through the setter is returned unless the request item overrides it.
                if (Context.Items["SelectedManageSubMenu"] != null)
                {
                    try
                    {
                        seletedMenu = (ManageSubMenuItem)Int32.Parse(Context.Items["SelectedManageSubMenu"].ToString());
                    }
                    catch
                    {
                    }
                }
                return seletedMenu;
            }
            set
            {
                seletedMenu = value;
            }
        }


    }
}
