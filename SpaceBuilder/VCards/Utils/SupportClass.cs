using System;
using System.Text;

namespace SpaceBuilder.VCards.Utils
{
    /// <summary>
    /// 有符号字节（sbyte）数组和字节、字符串之间的转换，以及无符号右移
    /// Conversions between signed byte (sbyte) arrays, byte arrays and strings (UTF-8), and the
    /// unsigned right shift.
    /// </summary>
    public class SupportClass
    {
        public static sbyte[] ToSByteArray(byte[] data)
        {
            sbyte[] result = new sbyte[data.Length];
            Buffer.BlockCopy(data, 0, result, 0, data.Length);
            return result;
        }

        public static byte[] ToByteArray(sbyte[] data)
        {
            byte[] result = new byte[data.Length];
            Buffer.BlockCopy(data, 0, result, 0, data.Length);
            return result;
        }

        public static byte[] ToByteArray(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        public static char[] ToCharArray(byte[] data)
        {
            return Encoding.UTF8.GetChars(data);
        }

        /// <summary>
        /// 无符号右移（高位补零）
        /// Shifts right, filling the high bits with zeros.
        /// </summary>
        public static long URShift(long number, int bits)
        {
            return (long)((ulong)number >> bits);
        }
    }
}
