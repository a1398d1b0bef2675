using System;

namespace SpaceBuilder.VCards.Utils
{
    /// <summary>
    /// VCard 处理中字符串的辅助方法
    /// String helpers for the vCard handlers.
    /// </summary>
    public class StringUtil
    {
        private StringUtil()
        {
        }

        /// <summary>
        /// 按分隔符拆分，保留空的部分："a;;b" 得到 "a"、""、"b"；空字符串得到一个空的部分
        /// Splits at each separator and keeps the empty parts: "a;;b" gives "a", "" and "b"; an
        /// empty string gives one empty part.
        /// </summary>
        public static string[] Split(string value, string separator)
        {
            if (value == null)
                return new string[] { string.Empty };
            return value.Split(new string[] { separator }, StringSplitOptions.None);
        }

        /// <summary>
        /// 不为 null 且去掉空白后不为空
        /// True when the string is not null and holds more than white space.
        /// </summary>
        public static bool IsValidString(string value)
        {
            return value != null && value.Trim().Length > 0;
        }

        /// <summary>
        /// 数组不为 null 且至少有一项
        /// True when the array is not null and has at least one item.
        /// </summary>
        public static bool IsValidStringArray(string[] values)
        {
            return values != null && values.Length > 0;
        }
    }
}
