/*
 * Shows the forum submenu in the control panel with a single link to forum section management,
 * highlighted when the request marks it as the selected item. Selection is resolved as in the
 * other submenus: a parsable request item overrides the stored field.
 */
#region

using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

#endregion

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ForumSubMenu : ManageBaseControl
    {
        private SBContext sbContext;
        private HyperLink manageForums;

        protected override void Authorize()
        {
            // Only users with control-panel access return early; everyone else, including a null
            // user, is redirected.
            if (SBContext.Current.User != null && SBContext.Current.User.AllowViewControlPanel)
            {
                return;
            }

            SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AuthenticationException);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
            {
                SkinName = "Skin-ForumSubMenu.ascx";
            }

            this.sbContext = SBContext.Current;


            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            this.manageForums = this.FindControl("ManageForums") as HyperLink;
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            this.manageForums.NavigateUrl = Forums.Components.ForumUrls.Instance().Manage_ManageForumSections();
            // Only ManageForumSections highlights the link; any other item or null leaves it
            // plain.
            switch (this.SeletedMenu)
            {
                case ManageSubMenuItem.ManageForumSections:
                    this.manageForums.Attributes["class"] = "navSubCurrent";
                    break;
                default:
                    break;
            }
        }

        private ManageSubMenuItem? seletedMenu = null;
        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
                if (this.Context.Items["SelectedManageSubMenu"] != null)
                {
                    try
                    {
                        // A non-numeric request item is ignored by the empty catch, leaving the
                        // previous selection, which starts as null.
                        this.seletedMenu = (ManageSubMenuItem)int.Parse(this.Context.Items["SelectedManageSubMenu"].ToString());
                    }
                    catch
                    {
                    }
                }
                return this.seletedMenu;
            }
            set { this.seletedMenu = value; }
        }
    }
}
