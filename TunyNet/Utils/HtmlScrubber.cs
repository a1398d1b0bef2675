using System;
using System.Text.RegularExpressions;

namespace TunyNet.Utils
{
    /// <summary>
    /// 清理用户输入的HTML：去掉脚本、样式、框架和插件，去掉事件属性和脚本地址
    /// Cleans HTML that users typed: drops scripts, styles, frames and plug-ins, event attributes
    /// and script URLs.
    /// </summary>
    public static class HtmlScrubber
    {
        private static readonly RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled;
        private static readonly Regex blockTags = new Regex(@"<(script|style|iframe|frame|frameset|object|embed|applet|noscript)\b.*?(</\1\s*>|$)", options);
        private static readonly Regex unsafeTags = new Regex(@"</?(script|style|iframe|frame|frameset|object|embed|applet|noscript|meta|link|base|form|input|button|textarea|select)\b[^>]*>", options);
        private static readonly Regex eventAttributes = new Regex(@"\s+on\w+\s*=\s*(""[^""]*""|'[^']*'|[^\s>]+)", options);
        private static readonly Regex scriptUrls = new Regex(@"(href|src|action|background|dynsrc|lowsrc)\s*=\s*([""']?)\s*(javascript|vbscript|data)\s*:", options);
        private static readonly Regex allTags = new Regex(@"<[^>]*>", options);

        /// <summary>
        /// 清理HTML
        /// Cleans the HTML: with textOnly every tag goes, with removeUnsafe what can run scripts
        /// goes and the rest of the markup stays.
        /// </summary>
        public static string Clean(string html, bool textOnly, bool removeUnsafe)
        {
            if (string.IsNullOrEmpty(html))
                return html;
            if (textOnly || removeUnsafe)
            {
                html = blockTags.Replace(html, string.Empty);
                html = unsafeTags.Replace(html, string.Empty);
            }
            if (textOnly)
                return allTags.Replace(html, string.Empty);
            if (removeUnsafe)
            {
                html = eventAttributes.Replace(html, string.Empty);
                html = scriptUrls.Replace(html, "$1=$2#");
            }
            return html;
        }
    }
}
