/*
 * Renders the control panel's top menu: links to each management area, the current user's display
 * name, a site home link and a logout button, with the active area marked. Authorize admits only a
 * signed-in user allowed to view the control panel. OnLoad attaches the skin's controls, sets
 * every link URL and then gives the link for SeletedMenu the navCurrent CSS class. SeletedMenu
 * lives in HttpContext.Items under SelectedManageMainMenu, so a page or another control can choose
 * the highlighted item earlier in the same request.
 */
using System;
using System.Web.Security;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageMainMenu : ManageBaseControl
    {
        private SBContext sbContext;

        private HyperLink manageHomeLink;
        private Literal currentUserDisplayName;
        private HyperLink siteHomeLink;
        private LinkButton logoutButton;

        private HyperLink messageLink, newsLink, commendLink,
                          userLink, eventLink, clubLink , forumLink, 
                          blogLink, galleryLink, fileGalleryLink, bookmarkLink,
                          otherLink, settingsLink;

        /// <summary>
        /// Does not call base.Authorize; the null test comes first so an anonymous request is
        /// redirected instead of reading AllowViewControlPanel on a null user.
        /// </summary>
        protected override void Authorize()
        {
            if (!(SBContext.Current.User != null && SBContext.Current.User.AllowViewControlPanel))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion();
        }

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Skin-ManageMainMenu.ascx";
            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            manageHomeLink = this.FindControl("ManageHomeLink") as HyperLink;
            currentUserDisplayName = this.FindControl("CurrentUserDisplayName") as Literal;
            siteHomeLink = this.FindControl("SiteHomeLink") as HyperLink;
            logoutButton = this.FindControl("LogoutButton") as LinkButton;
            // The logout button, home links and name literal may be left out of the skin, but the
            // area links below are used in InitMenu and MenuApplyStyleSheet without null checks,
            // so the skin must contain all of them.
            if (logoutButton != null)
                logoutButton.Click += new EventHandler(LogoutButton_Click);

            messageLink = this.FindControl("MessageLink") as HyperLink;
            newsLink = this.FindControl("NewsLink") as HyperLink;
            commendLink = this.FindControl("CommendLink") as HyperLink;
            userLink = this.FindControl("UserLink") as HyperLink;
            eventLink = this.FindControl("EventLink") as HyperLink;
            clubLink = this.FindControl("ClubLink") as HyperLink;
            forumLink = this.FindControl("ForumLink") as HyperLink;
            blogLink = this.FindControl("BlogLink") as HyperLink;
            galleryLink = this.FindControl("GalleryLink") as HyperLink;
            fileGalleryLink = this.FindControl("FileGalleryLink") as HyperLink;
            bookmarkLink = this.FindControl("BookmarkLink") as HyperLink;
            otherLink = this.FindControl("OtherLink") as HyperLink;
            settingsLink = this.FindControl("SettingsLink") as HyperLink;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Child controls are attached first so the fields are set before InitMenu and
            // MenuApplyStyleSheet use them; both run on every request, postbacks included.
            this.EnsureChildControls();
            InitMenu();
            MenuApplyStyleSheet();
        }

        private void InitMenu()
        {
            if (manageHomeLink != null)
                manageHomeLink.NavigateUrl = ManagerUrls.Instance().ManageHome();

            if (currentUserDisplayName != null)
                currentUserDisplayName.Text = sbContext.User.DisplayName;

            if (siteHomeLink != null)
                siteHomeLink.NavigateUrl = GlobalUrls.Instance().Home;

            messageLink.NavigateUrl = ManagerUrls.Instance().MessageInbox();
            newsLink.NavigateUrl = ManagerUrls.Instance().NewsManage();
            commendLink.NavigateUrl = ManagerUrls.Instance().ManageCommendedUsers();
            userLink.NavigateUrl = ManagerUrls.Instance().PersonUserSearchResult();
            eventLink.NavigateUrl = ManagerUrls.Instance().EventSearchResult();
            clubLink.NavigateUrl = ManagerUrls.Instance().ClubSearchResult();
            forumLink.NavigateUrl = ForumUrls.Instance().Manage_ManageForumSections();
            blogLink.NavigateUrl = ManagerUrls.Instance().ManageBlogThreads();
            galleryLink.NavigateUrl = ManagerUrls.Instance().ManageGalleryThreads();
            fileGalleryLink.NavigateUrl = ManagerUrls.Instance().ManageFiles();
            bookmarkLink.NavigateUrl = ManagerUrls.Instance().ManageBookmarks();
            otherLink.NavigateUrl = ManagerUrls.Instance().ManageAdvertisings();
            settingsLink.NavigateUrl = ManagerUrls.Instance().SiteSettingAdmin();
        }

        private void MenuApplyStyleSheet()
        {
            // A null selection, or a value matching no case, falls to default and no link is
            // highlighted.
            switch (SeletedMenu)
            {
                case ManageMainMenuItem.Message:
                    messageLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.News:
                    newsLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.Commend:
                    commendLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.User:
                    userLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.Event:
                    eventLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.Club:
                    clubLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.Forum:
                    forumLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.Blog:
                    blogLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.Gallery:
                    galleryLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.FileGallery:
                    fileGalleryLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.Bookmark:
                    bookmarkLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.Other:
                    otherLink.CssClass = "navCurrent";
                    break;
                case ManageMainMenuItem.Settings:
                    settingsLink.CssClass = "navCurrent";
                    break;
                default:
                    break;
            }
        }

        private void LogoutButton_Click(object sender, EventArgs e)
        {
            // SignOut removes the forms-authentication ticket; passing true ends the response at
            // the redirect, so the rest of the page is not processed.
            FormsAuthentication.SignOut();
            this.Context.Response.Redirect(GlobalUrls.Instance().Home,true);
        }

        /// <summary>
        /// Backing value, null until set; it also keeps its last value when the context entry
        /// cannot be parsed.
        /// </summary>
        ManageMainMenuItem? seletedMenu = new ManageMainMenuItem?() ;

        public ManageMainMenuItem? SeletedMenu
        {
            get {
                // The context entry takes priority over the field and is read through ToString and
                // int.Parse, so the int 2 or the text "2" both become the enumeration member with
                // value 2. Text that fails to parse is dropped by the catch and the field's
                // previous value is returned; a number with no matching member is still cast and
                // then matches no case.
                if (this.Context.Items["SelectedManageMainMenu"] != null)
                {
                    try
                    {
                        seletedMenu = (ManageMainMenuItem)int.Parse(this.Context.Items["SelectedManageMainMenu"].ToString());
                    }
                    catch
                    { }
                }

                return seletedMenu;
            }
            set {
                // Writes the field and stores the value as an int in the context entry, so a later
                // read in this request returns the same item.
                seletedMenu = value;
                this.Context.Items["SelectedManageMainMenu"] = (int)value;
            }
        }
    }
}
