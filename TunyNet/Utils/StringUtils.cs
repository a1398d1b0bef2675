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
        /// 截取到最多 length 个字符，截断时以 "..." 结尾；length 不大于0时不截取
        /// The text cut to length characters at most, ending with "..." when cut; not cut when
        /// length is not above 0.
        /// </summary>
        public static string Trim(string text, int length)
        {
            if (text == null)
                return string.Empty;
            if (length <= 0 || text.Length <= length)
                return text;
            return text.Substring(0, length) + "...";
        }

        /// <summary>
        /// 截取到最多 length 个字符，截断时以 appendix 结尾；length 不大于0时不截取
        /// The text cut to length characters at most, ending with appendix when cut; not cut when
        /// length is not above 0.
        /// </summary>
        public static string Trim(string text, int length, string appendix)
        {
            if (text == null)
                return string.Empty;
            if (length <= 0 || text.Length <= length)
                return text;
            return text.Substring(0, length) + appendix;
        }
    }
}
