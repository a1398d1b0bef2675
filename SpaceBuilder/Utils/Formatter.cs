using System;
using System.Text.RegularExpressions;

namespace SpaceBuilder.Utils
{
    /// <summary>
    /// 内容的格式化
    /// Formatting of content.
    /// </summary>
    public static class Formatter
    {
        /// <summary>
        /// 把指向本站的完整地址（href 和 src 中）改为站内地址
        /// Turns full addresses of this site (in href and src) into local ones.
        /// </summary>
        public static string ConvertLocalUrls(string body, string hostPath)
        {
            if (string.IsNullOrEmpty(body) || string.IsNullOrEmpty(hostPath))
                return body;
            return Regex.Replace(body, "((?:href|src)\\s*=\\s*[\"']?)" + Regex.Escape(hostPath.TrimEnd('/')) + "(?=/)", "$1", RegexOptions.IgnoreCase);
        }
    }
}
