using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TunyNet.Serialization
{
    /// <summary>
    /// XML 序列化的辅助方法
    /// XML serialization helpers.
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// 把配置节点反序列化成对象，节点为null时返回null
        /// Deserializes a configuration node into an object; null when the node is null.
        /// </summary>
        public static object ConvertToObject(XmlNode node, Type objectType)
        {
            if (node == null)
                return null;
            using (StringReader reader = new StringReader(node.OuterXml))
                return new XmlSerializer(objectType).Deserialize(reader);
        }
    }
}
