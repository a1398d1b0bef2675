using System;
using System.Web;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 全站通用的值和方法
    /// Site-wide values and helpers.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// 保存验证码的Cookie名称
        /// The cookie that keeps the verify code.
        /// </summary>
        public static readonly string VerifyCodeCookieName = "VerifyCode";

        /// <summary>
        /// 浏览器标题中各部分的分隔符
        /// The separator between the parts of a browser title.
        /// </summary>
        public static readonly string BrowserTitleSeparator = " - ";

        /// <summary>
        /// 站点名称
        /// The site's name.
        /// </summary>
        public static string SiteName
        {
            get { return SiteSettingsManager.GetSiteSettings().SiteName; }
        }

        /// <summary>
        /// 从Cookie中读取验证码图片上的验证码，没有时返回空字符串
        /// The code drawn on the last verify code image, read from its cookie; empty when none.
        /// </summary>
        public static string GetVerifyCodeFromCookie(HttpContext context)
        {
            HttpCookie cookie = context.Request.Cookies[VerifyCodeCookieName];
            return cookie == null ? string.Empty : cookie.Value;
        }
    }
}
