using System;
using System.Collections.Specialized;
using System.Xml;

namespace TunyNet.Configuration
{
    /// <summary>
    /// 配置文件中 providers 节点下的一个提供者
    /// One provider entry of the providers section: its name, its type and its other attributes.
    /// </summary>
    public class Provider
    {
        private string name;
        private string providerType;
        private NameValueCollection attributes = new NameValueCollection();

        public Provider(XmlAttributeCollection attributes)
        {
            foreach (XmlAttribute attribute in attributes)
            {
                if (attribute.Name == "name")
                    this.name = attribute.Value;
                else if (attribute.Name == "type")
                    this.providerType = attribute.Value;
                else
                    this.attributes.Add(attribute.Name, attribute.Value);
            }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// 类型全名，格式为 "类名, 程序集"
        /// The type name as "class, assembly".
        /// </summary>
        public string Type
        {
            get { return providerType; }
        }

        public NameValueCollection Attributes
        {
            get { return attributes; }
        }
    }
}
