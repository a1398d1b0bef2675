using System;
using System.Text.RegularExpressions;

namespace TunyNet.Utils
{
    /// <summary>
    /// 把 BBCode 标记转换成HTML
    /// Turns BBCode markup into HTML.
    /// </summary>
    public static class BBCodeTransforms
    {
        private static readonly RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled;

        #region 引用 Quotes

        private static readonly Regex quote = new Regex(@"\[quote\](((?!\[quote).)*?)\[/quote\]", options);
        private static readonly Regex namedQuote = new Regex(@"\[quote=([^\]""<>]+)\](((?!\[quote).)*?)\[/quote\]", options);

        /// <summary>
        /// [quote]...[/quote] 和 [quote=作者]...[/quote] 转换成 blockquote，由内向外处理嵌套的引用
        /// Turns [quote]...[/quote] and [quote=author]...[/quote] into blockquotes, the inner
        /// ones of nested quotes first.
        /// </summary>
        public static string BBQuoteCodeToHtml(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            string last;
            do
            {
                last = text;
                text = namedQuote.Replace(text, "<blockquote><strong>$1:</strong> $2</blockquote>");
                text = quote.Replace(text, "<blockquote>$1</blockquote>");
            }
            while (text != last);
            return text;
        }

        #endregion

        #region 格式 Formatting

        private static readonly Regex[] patterns = new Regex[]
        {
            new Regex(@"\[(b|i|u|s)\](.*?)\[/\1\]", options),
            new Regex(@"\[url\]([^\[\]""<>]+)\[/url\]", options),
            new Regex(@"\[url=([^\[\]""<>]+)\](.*?)\[/url\]", options),
            new Regex(@"\[img\]([^\[\]""<>]+)\[/img\]", options),
            new Regex(@"\[color=(#?\w+)\](.*?)\[/color\]", options),
            new Regex(@"\[size=(\d{1,2})\](.*?)\[/size\]", options)
        };

        private static readonly string[] replacements = new string[]
        {
            "<$1>$2</$1>",
            "<a href=\"$1\" target=\"_blank\">$1</a>",
            "<a href=\"$1\" target=\"_blank\">$2</a>",
            "<img src=\"$1\" alt=\"\" />",
            "<span style=\"color:$1\">$2</span>",
            "<span style=\"font-size:$1pt\">$2</span>"
        };

        /// <summary>
        /// 转换 [b]、[i]、[u]、[s]、[url]、[img]、[color] 和 [size]，由内向外处理嵌套的标记
        /// Turns [b], [i], [u], [s], [url], [img], [color] and [size] into HTML, the inner tags of
        /// nested ones first.
        /// </summary>
        public static string BBcodeToHtml(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            string last;
            do
            {
                last = text;
                for (int i = 0; i < patterns.Length; i++)
                    text = patterns[i].Replace(text, replacements[i]);
            }
            while (text != last);
            return text;
        }

        #endregion
    }
}
