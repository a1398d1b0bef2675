using System;
using System.Text.RegularExpressions;

namespace TunyNet.Utils
{
    /// <summary>
    /// 字符串的辅助方法
    /// Helpers for strings.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// 去掉可能用于SQL注入的语句分隔符和注释符号（; -- /* */）；null 返回空字符串
        /// Takes out what could end or comment out SQL text (; -- /* */); null gives an empty
        /// string. Callers still double the quotes of values they put in SQL literals.
        /// </summary>
        public static string StripSQLInjection(string text)
        {
            if (text == null)
                return string.Empty;
            return Regex.Replace(text, @";|--|/\*|\*/", string.Empty);
        }

        /// <summary>
        /// 截取前 length 个字符，截去部分时加 "..."；null 返回空字符串
        /// The first length characters, with "..." when some were cut; null gives an empty string.
        /// </summary>
        public static string Trim(string text, int length)
        {
            if (text == null)
                return string.Empty;
            return text.Length <= length ? text : text.Substring(0, length) + "...";
        }
    }
}
