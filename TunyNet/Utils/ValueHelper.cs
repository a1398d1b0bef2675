using System;
using System.Collections;

namespace TunyNet.Utils
{
    /// <summary>
    /// 值的辅助方法
    /// Helpers for plain values.
    /// </summary>
    public static class ValueHelper
    {
        /// <summary>
        /// 字符串为null或者去掉空白后为空时返回true
        /// True when the string is null, empty or only white space.
        /// </summary>
        public static bool IsNullOrEmpty(string value)
        {
            return value == null || value.Trim().Length == 0;
        }

        private static readonly DateTime SqlMinDate = new DateTime(1753, 1, 1);
        private static readonly DateTime SqlMaxDate = new DateTime(9999, 12, 31, 23, 59, 59);

        /// <summary>
        /// 限制在 SQL Server datetime 的范围内（1753-01-01 到 9999-12-31）
        /// The date kept inside SQL Server's datetime range, 1753-01-01 to 9999-12-31.
        /// </summary>
        public static DateTime GetSafeSqlDateTime(DateTime date)
        {
            if (date < SqlMinDate)
                return SqlMinDate;
            if (date > SqlMaxDate)
                return SqlMaxDate;
            return date;
        }

        /// <summary>
        /// 把数值限制在数据库 int 的范围内
        /// The value kept within the database's int range.
        /// </summary>
        public static int GetSafeSqlInt(long value)
        {
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
        }

        /// <summary>
        /// 词表中编号对应的名称，没有时返回 defaultValue
        /// The name that the word list holds for the ID, or defaultValue when it holds none.
        /// </summary>
        public static string SafeWordValue(this Hashtable wordbook, int key, string defaultValue)
        {
            string value = wordbook == null ? null : wordbook[key] as string;
            return value ?? defaultValue;
        }
    }
}
