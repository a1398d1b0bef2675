/*
 * Builds the gallery sub-menu in the management area by pointing its two links at their pages and
 * marking one of them as the current item. Authorize denies access unless the current user is
 * present and allowed into the control panel. OnInit picks a default skin, AttachChildControls
 * takes both hyperlinks from the skin by ID, and OnLoad fills them in after EnsureChildControls.
 * The highlighted entry comes from SeletedMenu, which prefers a request-scoped Context.Items value
 * over its stored field.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class GallerySubMenu : ManageBaseControl
    {
        private SBContext sbContext;

        private HyperLink manageGalleryThreads;
        private HyperLink manageGalleryPosts;

        #region Authorize

        protected override void Authorize()
        {
            // A null User is denied here rather than dereferenced, so anonymous requests get the
            // access-denied path.
            if (!(SBContext.Current.User != null && SBContext.Current.User.AllowViewControlPanel))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);

        }

        #endregion

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            // A skin set from markup is kept; only a null SkinName gets this default.
            if (this.SkinName == null)
                this.SkinName = "Skin-GallerySubMenu.ascx";

            sbContext = SBContext.Current;

            base.OnInit(e);
        }

        #endregion

        #region Attach Child Controls

        protected override void AttachChildControls()
        {
            manageGalleryThreads = this.FindControl("ManageGalleryThreads") as HyperLink;
            manageGalleryPosts = this.FindControl("ManageGalleryPosts") as HyperLink;
        }

        #endregion

        #region OnLoad

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Forces AttachChildControls to have run so both link fields are assigned; the skin
            // has to supply both IDs, because the lines below use the fields without a null check.
            this.EnsureChildControls();

            manageGalleryThreads.NavigateUrl = ManagerUrls.Instance().ManageGalleryThreads();

            manageGalleryPosts.NavigateUrl = ManagerUrls.Instance().ManageGalleryPosts();

            switch (SeletedMenu)
            {
                // The comments item highlights the posts link; a null selection or any other value
                // leaves both links without the current-item class.
                case ManageSubMenuItem.ManageGalleryComments:
                    manageGalleryPosts.Attributes["class"] = "navSubCurrent";
                         break;
                case ManageSubMenuItem.ManageGalleryThreads:
                    manageGalleryThreads.Attributes["class"] = "navSubCurrent";
                    break;
            }

        }

        #endregion


        /// <summary>
        /// Null means no menu item is highlighted unless Context.Items supplies one.
        /// </summary>
        private ManageSubMenuItem? seletedMenu = null;
        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
                // A value stored in Context.Items for this request overrides the setter, e.g. "3"
                // parses to 3 and is cast to the enum member with that value; if parsing fails the
                // exception is swallowed and the previously stored field value is returned.
                if (this.Context.Items["SelectedManageSubMenu"] != null)
                {
                    try
                    {
                        seletedMenu = (ManageSubMenuItem)int.Parse(this.Context.Items["SelectedManageSubMenu"].ToString());
                    }
                    catch
                    {
                    }
                }

                return seletedMenu;
            }
            set { seletedMenu = value; }
        }

    }
}
