using System;
using System.Text.RegularExpressions;
using System.Web;

namespace SpaceBuilder.Utils
{
    /// <summary>
    /// 用户输入的文本在存储形式（可直接输出到网页的HTML）和编辑形式（纯文本）之间的转换
    /// Turns what users type into its stored form (HTML that pages write as it is) and back into
    /// plain text for editing.
    /// </summary>
    public static class Transforms
    {
        /// <summary>
        /// 纯文本转换成存储形式：HTML编码；null 得到空字符串
        /// Plain text in its stored form: HTML encoded; null gives an empty string.
        /// </summary>
        public static string ConvertPlainTextForStorage(string text)
        {
            return ConvertPlainTextForStorage(text, false, false);
        }

        /// <summary>
        /// 纯文本转换成存储形式：HTML编码，并可把换行转换成 &lt;br /&gt;、把连续空格转换成 &amp;nbsp;
        /// Plain text in its stored form: HTML encoded; line breaks may become &lt;br /&gt; and
        /// runs of spaces &amp;nbsp;, so that several lines show as typed.
        /// </summary>
        public static string ConvertPlainTextForStorage(string text, bool convertLineBreaks, bool convertSpaces)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            text = HttpUtility.HtmlEncode(text);
            if (convertSpaces)
                text = text.Replace("  ", "&nbsp; ");
            if (convertLineBreaks)
                text = Regex.Replace(text, "\r\n|\r|\n", "<br />");
            return text;
        }

        /// <summary>
        /// 存储形式转换回编辑用的纯文本
        /// The stored form back into plain text for editing.
        /// </summary>
        public static string ConvertPlainTextForEdit(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            text = Regex.Replace(text, "<br />", Environment.NewLine, RegexOptions.IgnoreCase);
            return HttpUtility.HtmlDecode(text.Replace("&nbsp;", " "));
        }
    }
}
