using System;

namespace SpaceBuilder.VCards.Utils
{
    /// <summary>
    /// Base64 编码和解码（VCard 中 ENCODING=B 的数据）
    /// Base64 encoding and decoding, for the vCard values sent with ENCODING=B.
    /// </summary>
    public class Base64
    {
        private Base64()
        {
        }

        /// <summary>
        /// 解码；数据中的空白被忽略
        /// Decodes the data; white space in it is skipped.
        /// </summary>
        public static sbyte[] Decode(sbyte[] data)
        {
            byte[] text = SupportClass.ToByteArray(EncodingUtility.RemoveWhiteSpace(data));
            return SupportClass.ToSByteArray(Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(text)));
        }

        public static sbyte[] Encode(sbyte[] data)
        {
            string text = Convert.ToBase64String(SupportClass.ToByteArray(data));
            return SupportClass.ToSByteArray(System.Text.Encoding.ASCII.GetBytes(text));
        }
    }
}
