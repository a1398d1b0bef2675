using System;
using System.Text.RegularExpressions;
using System.Web;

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

        private static readonly Regex ircMe = new Regex(@"(^|\n|<br\s*/?>|<p>)/me\s+([^\r\n<]*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// 转换聊天命令：行首的 "/me 动作" 成为 "* 作者 动作"
        /// Formats the chat commands: "/me action" at the start of a line becomes "* author action".
        /// </summary>
        public static string FormatIrcCommands(string body, string author)
        {
            if (string.IsNullOrEmpty(body))
                return body;
            string name = HttpUtility.HtmlEncode(author ?? string.Empty).Replace("$", "$$");
            return ircMe.Replace(body, "$1<span class=\"IrcMe\">* " + name + " $2</span>");
        }
    }
}
