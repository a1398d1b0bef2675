using System;
using System.Web;

namespace TunyNet.Utils
{
    /// <summary>
    /// 网页相关的辅助方法
    /// Web helpers.
    /// </summary>
    public static class WebUtils
    {
        public static string HtmlEncode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }

        /// <summary>
        /// 站点内地址的完整形式（含协议和主机），不在请求中时原样返回
        /// A site address in full, with scheme and host; as given outside a request.
        /// </summary>
        public static string FullPath(string local)
        {
            HttpContext context = HttpContext.Current;
            if (context == null || local == null || local.StartsWith("http://") || local.StartsWith("https://"))
                return local;
            return context.Request.Url.GetLeftPart(UriPartial.Authority) + local;
        }

        /// <summary>
        /// 编码后用于地址中（UTF-8）
        /// Encodes text, as UTF-8, for use in a URL.
        /// </summary>
        public static string UrlEncode(string text)
        {
            return HttpUtility.UrlEncode(text);
        }

        /// <summary>
        /// 站点的虚拟路径，不以 "/" 结尾（站点在根目录时为空字符串）
        /// The site's virtual path without a trailing "/"; empty for a site at the root.
        /// </summary>
        public static string ApplicationPath
        {
            get { return (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/'); }
        }
    }
}
