using System;
using System.Text.RegularExpressions;

namespace TunyNet.Utils
{
    /// <summary>
    /// 字符串的辅助方法
    /// String helpers.
    /// </summary>
    public static class StringUtils
    {
        private static readonly Regex sqlInjection = new Regex(@"('|--|;|/\*|\*/|\b(exec|execute|insert|delete|update|drop|alter|create|truncate|union|select)\b)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// 去掉可以拼成SQL语句的字符和关键字（用于拼进查询的关键词）
        /// Strips what could turn a keyword that goes into a query into SQL: quotes, comments,
        /// statement separators and statement keywords.
        /// </summary>
        public static string StripSQLInjection(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return sqlInjection.Replace(text, string.Empty).Trim();
        }
    }
}
