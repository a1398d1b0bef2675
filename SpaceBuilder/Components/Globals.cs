using System;
using System.IO;
using System.Web;
using TunyNet.Utils;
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
        /// 附件的文件类型图标，按扩展名
        /// The file type icon of an attachment, by its extension; fullPath adds scheme and host.
        /// </summary>
        public static string GetPreviewImageUrl(string fileName, FileThumbnailSize size, bool fullPath)
        {
            string extension = Path.GetExtension(fileName ?? string.Empty).TrimStart('.').ToLower();
            string url = GlobalUrls.Instance().FileTypeIcon(size, extension.Length == 0 ? "unknown" : extension);
            return fullPath ? WebUtils.FullPath(url) : url;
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

        /// <summary>
        /// 主站的完整地址（带协议和主机）
        /// The full address on the main site, with scheme and host.
        /// </summary>
        public static string FullPathForMainSite(string url)
        {
            return WebUtils.FullPath(url);
        }

        /// <summary>
        /// 搜索页面的完整地址（搜索在主站上）
        /// The full address of a search page; the search is on the main site.
        /// </summary>
        public static string FullPathForSearchSite(string url)
        {
            return FullPathForMainSite(url);
        }
    }
}
