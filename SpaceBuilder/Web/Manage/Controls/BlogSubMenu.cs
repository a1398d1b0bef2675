/*
 * Renders the blog management sub-menu, with links to the blog threads page and the blog posts
 * management page and the current entry highlighted. Authorize turns away users who may not view
 * the control panel. On every load, including postbacks, OnLoad sets both link URLs. It then reads
 * the selected entry from the request's Context.Items through SeletedMenu and gives the matching
 * link the navSubCurrent class.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;
    
	
namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 博客管理二级菜单
    /// </summary>
    public class BlogSubMenu : ManageBaseControl
    {
        private SBContext sbContext;
        private HyperLink manageBlogThreads;
        private HyperLink manageBlogPosts;

        #region 权限检查

        protected override void Authorize()
        {
            // An anonymous user, or one without control-panel rights, is sent to the "cannot visit
            // this page" outcome.
            if (SBContext.Current.User == null || !SBContext.Current.User.AllowViewControlPanel)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.CustomMessage_CanNotVisitThePage);
        }

        #endregion

        #region 事例化

        protected override void OnInit(EventArgs e)
        {
            // Falls back to the default sub-menu skin when none is configured.
            if (this.SkinName == null)
                this.SkinName = "Skin-BlogSubMenu.ascx";

            this.sbContext = SBContext.Current;

            base.OnInit(e);
        }

        #endregion


        #region SetControlProperties

        protected override void AttachChildControls()
        {
            this.manageBlogThreads = this.FindControl("ManageBlogThreads") as HyperLink;
            this.manageBlogPosts = this.FindControl("ManageBlogPosts") as HyperLink;  
        }

        #endregion

        #region 进行数据绑定

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The links must be found from the skin before their URLs are set below.
            this.EnsureChildControls();

            
            this.manageBlogThreads.NavigateUrl = ManagerUrls.Instance().ManageBlogThreads();
            this.manageBlogPosts.NavigateUrl = ManagerUrls.Instance().ManageBlogPosts();

            if (this.SeletedMenu != null)
            {
                // ManageBlogThreads highlights the threads link and ManageBlogComments highlights
                // the posts link; any other value highlights nothing.
                switch (this.SeletedMenu.Value)
                {
                    case ManageSubMenuItem.ManageBlogThreads:
                        this.manageBlogThreads.Attributes["class"] = "navSubCurrent";
                        break;
                    case ManageSubMenuItem.ManageBlogComments:
                        this.manageBlogPosts.Attributes["class"] = "navSubCurrent";
                        break;
                }
            
            }
            
        }

        #endregion


        #region 活动菜单

        private ManageSubMenuItem? seletedMenu = null;
        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
                // Whenever the Context.Items entry is present it overrides the field, including
                // any value set through the setter. Its text is parsed as an int and cast to the
                // enum, so "3" becomes enum value 3. A parse failure is swallowed, and the earlier
                // field value, or null, is returned.
                if (this.Context.Items["SelectedManageSubMenu"] != null)
                {
                    try
                    {
                        this.seletedMenu = (ManageSubMenuItem)int.Parse(this.Context.Items["SelectedManageSubMenu"].ToString());
                    }
                    catch { }
                }

                return this.seletedMenu;
            }
            set { this.seletedMenu = value; }
        }

        #endregion
    }
}
