/*
 * Shows the file-gallery submenu in the control panel with links to the file and file-comment
 * management pages, and marks the current one. The selected item comes from a request-scoped item
 * when one is present, falling back to a value set on the property. OnLoad fills both links and
 * then applies the highlight. Users without control-panel access are redirected.
 */
#region

using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

#endregion

namespace SpaceBuilder.Web.Manage.Controls
{
    public class FileGallerySubMenu : ManageBaseControl
    {
        private SBContext sbContext;
        private HyperLink manageFileComments, manageFiles;

        protected override void Authorize()
        {
            // A null user or one without control-panel access falls through to the redirect.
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
                SkinName = "Skin-FileGallerySubMenu.ascx";
            }

            this.sbContext = SBContext.Current;


            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            this.manageFileComments = this.FindControl("manageFileComments") as HyperLink;
            this.manageFiles = this.FindControl("manageFiles") as HyperLink;
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            this.manageFileComments.NavigateUrl = ManagerUrls.Instance().ManageFileComments();
            this.manageFiles.NavigateUrl = ManagerUrls.Instance().ManageFiles();
            // A null selection matches no case, so neither link is highlighted.
            switch (this.SeletedMenu)
            {
                case ManageSubMenuItem.ManageFileComments:
                    this.manageFileComments.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.ManageFiles:
                    this.manageFiles.Attributes["class"] = "navSubCurrent";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fallback used when the request item is absent or cannot be parsed.
        /// </summary>
        private ManageSubMenuItem? seletedMenu = null;
        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
                if (this.Context.Items["SelectedManageSubMenu"] != null)
                {
                    try
                    {
                        // The request item is read as text and parsed as the enum's integer, e.g.
                        // "3" becomes the member with value 3; it overrides any value set through
                        // the setter.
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
