using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using SpaceBuilder.Components;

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

        #region 地区 Areas

        /// <summary>
        /// 地区的名称：isFull 为 true 时是从顶级地区到它的全部名称，否则只是它自己的名称
        /// An area's name: with isFull, the names from the top area down to it, else its own
        /// name alone.
        /// </summary>
        public static string FormatArea(int areaID, bool isFull)
        {
            return FormatArea(areaID, 0, isFull ? 0 : 1);
        }

        /// <summary>
        /// 地区的名称：从地区往上取 levels 级（不大于0时取全部），不含 topAreaID 及其上级，
        /// 由上到下连在一起，例如 "北京市海淀区"；地区不存在时为空字符串
        /// An area's name: levels levels up from the area (all when not above 0), leaving out
        /// topAreaID and those above it, joined from the top down, such as "北京市海淀区"; an
        /// empty string when there is no such area.
        /// </summary>
        public static string FormatArea(int areaID, int topAreaID, int levels)
        {
            string name = string.Empty;
            AreaStatistics area = Areas.GetAreaStatistics(areaID);
            for (int level = 0; area != null && area.AreaID != topAreaID && (levels <= 0 || level < levels); level++)
            {
                name = area.Name + name;
                area = Areas.GetAreaStatistics(area.ParentID);
            }
            return name;
        }

        #endregion

        #region 日期和用户名 Dates and user names

        /// <summary>
        /// 日期，例如 "2008-05-01"
        /// A date, such as "2008-05-01".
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
            return date.ToString(showTime ? "yyyy-MM-dd HH:mm" : "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 友好的时间：今天和昨天的写作 "今天 14:30"、"昨天 14:30"，其他的写作 "2008-05-01 14:30"
        /// A friendly time: today's and yesterday's as "今天 14:30" and "昨天 14:30", others as
        /// "2008-05-01 14:30".
        /// </summary>
        public static string FormatFriendlyDate(DateTime date)
        {
            string time = date.ToString("HH:mm", CultureInfo.InvariantCulture);
            if (date.Date == DateTime.Today)
                return "今天 " + time;
            if (date.Date == DateTime.Today.AddDays(-1))
                return "昨天 " + time;
            return FormatDate(date) + " " + time;
        }

        /// <summary>
        /// 显示的用户名（已做HTML编码）：匿名用户或没有名字时为 "匿名用户"
        /// The user name to show, HTML-encoded; "匿名用户" for the anonymous user or an empty
        /// name.
        /// </summary>
        public static string FormatUsername(int userID, string userName)
        {
            if (userID <= 0 || string.IsNullOrEmpty(userName))
                return "匿名用户";
            return HttpUtility.HtmlEncode(userName);
        }

        /// <summary>
        /// 空白：spaces 个空格，之后 lineBreaks 个换行；nonBreaking 时空格为 &amp;nbsp;，
        /// asHtml 时换行为 &lt;br /&gt;
        /// White space: spaces spaces, then lineBreaks line breaks; with nonBreaking the spaces are
        /// &amp;nbsp;, with asHtml the breaks are &lt;br /&gt;.
        /// </summary>
        public static string Whitespace(int spaces, int lineBreaks, bool nonBreaking, bool asHtml)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < spaces; i++)
                text.Append(nonBreaking ? "&nbsp;" : " ");
            for (int i = 0; i < lineBreaks; i++)
                text.Append(asHtml ? "<br />" : "\n");
            return text.ToString();
        }

        #endregion

        #region 地区的格式 Area formats

        /// <summary>
        /// 地区名称的格式
        /// How an area's name is written.
        /// </summary>
        public enum AreaFormatType
        {
            /// <summary>从顶级地区到它的全部名称 The names from the top area down to it</summary>
            Full = 0
        }

        /// <summary>
        /// 地区的名称，按 formatType 的格式，不含 topAreaID 及其上级
        /// An area's name in the given format, leaving out topAreaID and those above it.
        /// </summary>
        public static string FormatArea(int areaID, int topAreaID, AreaFormatType formatType)
        {
            return FormatArea(areaID, topAreaID, (int)formatType);
        }

        #endregion
    }
}
