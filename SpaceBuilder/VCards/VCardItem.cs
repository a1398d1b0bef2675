using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards
{
    /// <summary>
    /// VCard 中的一项（一个逻辑行）：名称、参数和值，例如 TEL;TYPE=HOME,VOICE:123
    /// One item (logical line) of a vCard: its name, its parameters and its value, as in
    /// "TEL;TYPE=HOME,VOICE:123". Parameters without a name (vCard 2.1 "TEL;HOME:") are kept
    /// under VCardToken.DEFAULT.
    /// </summary>
    public class VCardItem
    {
        private string name;
        private string itemValue;
        private Dictionary<string, List<string>> parameters = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public VCardItem(string name)
            : this(name, string.Empty)
        {
        }

        public VCardItem(string name, string value)
        {
            this.name = name;
            this.itemValue = value;
        }

        /// <summary>
        /// 名称（大写，不含组名）
        /// The item's name, in upper case, without its group.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// 值，保持文件中的编码
        /// The value, as encoded in the file.
        /// </summary>
        public string Value
        {
            get { return itemValue; }
            set { itemValue = value; }
        }

        /// <summary>
        /// 解码后的值：按 ENCODING 参数解 QUOTED-PRINTABLE 或 BASE64，按 CHARSET 参数（默认 UTF-8）转换成文本；
        /// 没有编码的值是逐字节读入的（VCardHelper 按 ISO-8859-1 读取），同样按 CHARSET 转换
        /// The value decoded as its ENCODING parameter says (QUOTED-PRINTABLE or BASE64), read in
        /// its CHARSET (UTF-8 by default). A value without one was read a byte a character
        /// (VCardHelper reads the file as ISO-8859-1) and is read in its CHARSET the same way; one
        /// that is text already (a file with a byte order mark) is kept.
        /// </summary>
        public string DecodedValue
        {
            get
            {
                string value = itemValue ?? string.Empty;
                string[] encoding = GetParameter(VCardToken.ENCODING);
                Encoding latin1 = Encoding.GetEncoding("iso-8859-1");

                byte[] data;
                if (encoding != null && encoding[0].Equals(VCardToken.ENCODING_QUOTEDPRINTABLE, StringComparison.OrdinalIgnoreCase))
                    data = latin1.GetBytes(EncodingUtility.DecodeQP(value));
                else if (encoding != null && (encoding[0].Equals(VCardToken.ENCODING_B, StringComparison.OrdinalIgnoreCase)
                        || encoding[0].Equals(VCardToken.ENCODING_BASE64, StringComparison.OrdinalIgnoreCase)))
                    data = SupportClass.ToByteArray(EncodingUtility.DecodeBase64(value));
                else if (value.Any(c => c > '\u00ff'))
                    return value;
                else
                    data = latin1.GetBytes(value);

                string[] charset = GetParameter("CHARSET");
                return Encoding.GetEncoding(charset == null ? "utf-8" : charset[0]).GetString(data);
            }
        }

        /// <summary>
        /// 参数的值，没有该参数时返回 null
        /// The values of a parameter; null when the item has none.
        /// </summary>
        public string[] GetParameter(string key)
        {
            List<string> values;
            return parameters.TryGetValue(key, out values) ? values.ToArray() : null;
        }

        public void AddParameter(string key, string value)
        {
            List<string> values;
            if (!parameters.TryGetValue(key, out values))
            {
                values = new List<string>();
                parameters[key] = values;
            }
            values.Add(value);
        }

        /// <summary>
        /// 解析一个逻辑行；没有冒号或名称的行返回 null
        /// Reads one logical line; a line without a colon or a name gives null.
        /// </summary>
        public static VCardItem Parse(string line)
        {
            int colon = -1;
            bool quoted = false;
            for (int i = 0; i < line.Length && colon < 0; i++)
            {
                if (line[i] == '"')
                    quoted = !quoted;
                else if (line[i] == ':' && !quoted)
                    colon = i;
            }
            if (colon <= 0)
                return null;

            string[] parts = line.Substring(0, colon).Split(';');
            string name = parts[0].Trim();
            name = name.Substring(name.LastIndexOf('.') + 1).ToUpperInvariant();
            if (name.Length == 0)
                return null;

            VCardItem item = new VCardItem(name, line.Substring(colon + 1));
            for (int i = 1; i < parts.Length; i++)
            {
                int equal = parts[i].IndexOf('=');
                string key = equal < 0 ? VCardToken.DEFAULT : parts[i].Substring(0, equal).Trim().ToUpperInvariant();
                foreach (string value in parts[i].Substring(equal + 1).Split(','))
                {
                    if (value.Trim().Length > 0)
                        item.AddParameter(key, value.Trim().Trim('"'));
                }
            }
            return item;
        }
    }
}
