using System;
using System.Text.RegularExpressions;
using System.Web;

namespace TunyNet.Utils
{
    /// <summary>
    /// 帖子中的代码块
    /// Code blocks in posts.
    /// </summary>
    public static class SourceCodeTransforms
    {
        private static readonly Regex codeBlock = new Regex(@"\[code(?:\s+language=""?([\w#+]+)""?)?\](.*?)\[/code\]", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
        private static readonly Regex lineBreak = new Regex(@"<br\s*/?>\r?\n?", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// [code]...[/code]（可带 language=语言）转换成 pre 元素：其中的文本编码一次（已编码的不再编码），换行保留，方括号编码以免再被当作标记
        /// Turns [code]...[/code], optionally with language=..., into a pre element: its text is
        /// HTML-encoded once (text already encoded is not encoded again), its line breaks are kept
        /// and its brackets are encoded so no later markup pass reads them.
        /// </summary>
        public static string EncodeCodeBlocks(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return codeBlock.Replace(text, delegate(Match m)
            {
                string code = lineBreak.Replace(m.Groups[2].Value, "\n");
                code = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(code)).Replace("[", "&#91;").Replace("]", "&#93;");
                string language = m.Groups[1].Success ? m.Groups[1].Value.ToLower() : "text";
                return "<pre class=\"code " + language + "\">" + code + "</pre>";
            });
        }
    }
}
