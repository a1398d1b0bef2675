using System;
using System.Collections.Specialized;
using System.Text;

namespace TunyNet.Serialization
{
    /// <summary>
    /// 名称和值的集合序列化成两个字符串，分别存入数据库的 PropertyNames 和 PropertyValues 列。
    /// Keys 的每一项为 "名称:S:起始位置:长度:"，位置指向 Values。
    /// A set of names and values kept as two strings, in the PropertyNames and PropertyValues
    /// columns: Keys holds "name:S:start:length:" for each entry, pointing into Values.
    /// </summary>
    [Serializable]
    public class SerializerData
    {
        public string Keys;
        public string Values;

        public SerializerData()
        {
        }

        public SerializerData(string keys, string values)
        {
            this.Keys = keys;
            this.Values = values;
        }

        /// <summary>
        /// 序列化
        /// Serializes the names and values.
        /// </summary>
        public static SerializerData Serialize(NameValueCollection attributes)
        {
            StringBuilder keys = new StringBuilder();
            StringBuilder values = new StringBuilder();
            foreach (string name in attributes.AllKeys)
            {
                string value = attributes[name] ?? string.Empty;
                keys.AppendFormat("{0}:S:{1}:{2}:", name, values.Length, value.Length);
                values.Append(value);
            }
            return new SerializerData(keys.ToString(), values.ToString());
        }

        /// <summary>
        /// 反序列化；格式不对的项被忽略
        /// Deserializes the names and values; entries that are not well formed are skipped.
        /// </summary>
        public NameValueCollection Deserialize()
        {
            NameValueCollection attributes = new NameValueCollection();
            if (string.IsNullOrEmpty(Keys) || Values == null)
                return attributes;

            string[] parts = Keys.Split(':');
            for (int i = 0; i + 3 < parts.Length; i += 4)
            {
                int start, length;
                if (parts[i + 1] == "S" && int.TryParse(parts[i + 2], out start) && int.TryParse(parts[i + 3], out length)
                        && start >= 0 && length >= 0 && start + length <= Values.Length)
                    attributes[parts[i]] = Values.Substring(start, length);
            }
            return attributes;
        }
    }
}
