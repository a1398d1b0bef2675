/*
 * Keeps a derived object's extra string values in one name-value collection, read and written by
 * name, with typed reads for derived classes; the whole collection turns into a SerializerData
 * pair for storage and is rebuilt from one.
 */
using System;
using System.Collections.Specialized;
using TunyNet.Serialization;

namespace TunyNet.Common
{
    /// <summary>
    /// 带扩展属性的对象的基类：没有单独列的属性按名称保存，和对象一起序列化存储
    /// Base of the objects with extended attributes: values with no column of their own, kept by
    /// name and stored with the object as SerializerData.
    /// </summary>
    [Serializable]
    public abstract class ExtendedAttributes
    {
        protected NameValueCollection extendedAttributes = new NameValueCollection();

        /// <summary>
        /// 扩展属性的值，没有时返回空字符串
        /// An extended attribute's value, or an empty string.
        /// </summary>
        public string GetExtendedAttribute(string name)
        {
            return extendedAttributes[name] ?? string.Empty;
        }

        public void SetExtendedAttribute(string name, string value)
        {
            // A null or empty value removes the name, so no empty attribute is ever stored and
            // GetExtendedAttribute still returns an empty string for it.
            if (value == null || value.Length == 0)
                extendedAttributes.Remove(name);
            else
                extendedAttributes[name] = value;
        }

        public int ExtendedAttributesCount
        {
            get { return extendedAttributes.Count; }
        }

        #region 类型化读取 Typed reads

        protected string GetString(string name, string defaultValue)
        {
            string value = extendedAttributes[name];
            return value == null ? defaultValue : value;
        }

        protected bool GetBool(string name, bool defaultValue)
        {
            bool value;
            // A missing or unparsable value falls back to the default: "True" or "false" parse
            // because bool.TryParse ignores case, but "1" gives defaultValue.
            return bool.TryParse(extendedAttributes[name], out value) ? value : defaultValue;
        }

        protected int GetInt(string name, int defaultValue)
        {
            int value;
            return int.TryParse(extendedAttributes[name], out value) ? value : defaultValue;
        }

        #endregion

        #region 序列化 Serialization

        public SerializerData GetSerializerData()
        {
            return SerializerData.Serialize(extendedAttributes);
        }

        public void SetSerializerData(SerializerData data)
        {
            // With null data the current attributes stay; otherwise the collection is replaced
            // whole, not merged.
            if (data != null)
                extendedAttributes = data.Deserialize();
        }

        #endregion
    }
}
