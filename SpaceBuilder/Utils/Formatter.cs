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

        /// <summary>
        /// 日期，例如 2009-03-01
        /// A date, such as 2009-03-01.
        /// </summary>
        public static string FormatDate(DateTime date)
        {
            return FormatDate(date, false);
        }

        /// <summary>
        /// 日期，showTime 时带时间，例如 2009-03-01 08:30
        /// A date, with the time when showTime, such as 2009-03-01 08:30.
        /// </summary>
        public static string FormatDate(DateTime date, bool showTime)
        {
            return date.ToString(showTime ? "yyyy-MM-dd HH:mm" : "yyyy-MM-dd");
        }

        /// <summary>
        /// 友好的日期：一小时内为“n分钟前”，今天为“今天 08:30”，否则为日期和时间
        /// A friendly date: "n minutes ago" within the hour, "today 08:30" today, else the date
        /// and time.
        /// </summary>
        public static string FormatFriendlyDate(DateTime date)
        {
            TimeSpan span = DateTime.Now - date;
            if (span.TotalMinutes >= 0 && span.TotalMinutes < 60)
                return string.Format("{0}分钟前", (int)span.TotalMinutes);
            if (date.Date == DateTime.Today)
                return "今天 " + date.ToString("HH:mm");
            return FormatDate(date, true);
        }
    }
}
