using System.Web.UI;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;

namespace SpaceBuilder.Web.Manage.Controls
{
    using SpaceBuilder.Controls.BaseClasses;
    
    public abstract class ManageBaseControl : TemplatedWebControl
    {
        public ManageBaseControl()
        {
            Authorize();
        }

        /// <summary>
        /// 后台管理权限验证。默认为要求登录并且是管理员才可访问。
        /// 如果需要特殊权限的，请在具体控制项中重写此方法。
        /// Manages permission authorize process.
        /// by default only users in admin group can log into manage area.
        /// If you wanna redesign anthenciation process, just rewrite this method.
        /// </summary>
        protected virtual void Authorize()
        {
            VerifyAdminStatus();
        }

        /// <summary>
        /// 验证是否管理员登录
        /// verify admin login status if invalidate direct url to manage login page
        /// </summary>
        protected virtual void VerifyAdminStatus()
        {
            bool hasLogin = (SBContext.Current.User != null) && !SBContext.Current.User.IsAnonymous;
            if (!hasLogin)
            {
                SBContext.Current.Context.Response.Redirect(ManagerUrls.Instance().ManageLogin());
            }
            else
            {
                // 是否有管理Cookie
                // 有管理Cookie说明管理员已经登录了，否则重定向到登录页面
                System.Web.HttpCookie cookie = System.Web.HttpContext.Current.Request.Cookies["SpaceBuilderAdminCookie"];
                if (cookie == null)
                {
                    SBContext.Current.Context.Response.Redirect(ManagerUrls.Instance().ManageLogin() + "?ReturnUrl=" + SBContext.Current.RawUrl);
                }
                // 不是管理员（含各项内容的管理员）的不能进入后台 Only the administrators may enter
                else if (!SBContext.Current.User.AllowViewControlPanel)
                {
                    SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.ManagementAccessDenied);
                }
            }
        }

        /// <summary>
        /// set page title
        /// 设置页面的Title
        /// </summary>
        /// <param name="text"></param>
        protected virtual void SetPageTitle(string text)
        {
            if (TunyNet.Utils.ValueHelper.IsNullOrEmpty(text))
                SpaceBuilder.Controls.Header.AddTitle(Globals.SiteName + "后台管理", Context);
            else
                SpaceBuilder.Controls.Header.AddTitle(string.Format("{0}{2}{1}", text, Globals.SiteName + "后台管理", Globals.BrowserTitleSeparator), Context);
        }

        protected override string ExternalSkinFileName
        {
            get
            {
                string skinName = TunyNet.Utils.ValueHelper.IsNullOrEmpty(base.SkinName) ? "Skin-" + base.GetType().Name + ".ascx" : base.SkinName;
                return string.Format("Skins/{0}", skinName);
            }
        }

        /// <summary>
        /// load themed control from path ~/Themes/Manages/ManageTheme/Skins/
        /// the control's id is "_"
        /// </summary>
        /// <returns></returns>
        protected override bool LoadThemedControl()
        {
            if (this.Page != null)
            {
                string folder = string.Format("~/Themes/Manages/{0}/{1}", SiteSettingsManager.GetSiteSettings().ManageTheme, ExternalSkinFileName);
                Control c = this.Page.LoadControl(folder);
                c.ID = "_";
                this.Controls.Add(c);
                return true;
            }
            return false;
        }

        /// <summary>
        /// By default, no default theme is loaded.
        /// </summary>
        /// <returns></returns>
        protected override bool LoadDefaultThemedControl()
        {
            return false;
        }
    }
}
