using System;
using System.Text.RegularExpressions;
using System.Web;

namespace TunyNet.Utils
{
    /// <summary>
    /// 处理HTML文本的辅助方法
    /// Helpers for HTML text.
    /// </summary>
    public static class HtmlUtils
    {
        private static readonly Regex tags = new Regex(@"<[^>]*>", RegexOptions.Singleline | RegexOptions.Compiled);
        private static readonly Regex spaces = new Regex(@"\s+", RegexOptions.Compiled);

        /// <summary>
        /// 预览用的纯文本：去掉标签和多余的空白，最多 300 个字符
        /// Plain text for a preview: the tags and extra white space gone, 300 characters at most.
        /// </summary>
        public static string StripForPreview(string html)
        {
            return TrimHtml(html, 300);
        }

        /// <summary>
        /// 去掉标签后截取到最多 maxLength 个字符，截断时以 "..." 结尾
        /// The text without its tags, cut to maxLength characters at most, ending with "..." when
        /// cut.
        /// </summary>
        public static string TrimHtml(string html, int maxLength)
        {
            string text = StripSpaceHtmlTags(html);
            if (text.Length > maxLength)
                text = text.Substring(0, maxLength) + "...";
            return text;
        }

        /// <summary>
        /// 去掉HTML标签，解码实体并合并空白
        /// Drops the HTML tags, decodes the entities and collapses the white space.
        /// </summary>
        public static string StripSpaceHtmlTags(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            string text = HttpUtility.HtmlDecode(tags.Replace(html, " "));
            return spaces.Replace(text, " ").Trim();
        }

        /// <summary>
        /// 去掉全部HTML标签，实体保持原样
        /// Drops all the HTML tags, leaving the entities as they are.
        /// </summary>
        public static string StripAllTags(string html)
        {
            return StripAllTags(html, false);
        }

        /// <summary>
        /// 去掉全部HTML标签；decode 为 true 时再解码实体，得到纯文本
        /// Drops all the HTML tags; with decode, the entities are decoded too, giving plain text.
        /// </summary>
        public static string StripAllTags(string html, bool decode)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            string text = tags.Replace(html, string.Empty);
            return decode ? HttpUtility.HtmlDecode(text) : text;
        }
    }
}
