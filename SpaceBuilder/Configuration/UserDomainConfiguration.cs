using System;
using System.Xml;
using SpaceBuilder.Components;

namespace SpaceBuilder.Configuration
{
    /// <summary>
    /// 用户空间的设置，读取 TunyNet.config 中的 TunyNet/SpaceBuilder/UserDomains 配置节
    /// The users' domains' settings, read from TunyNet/SpaceBuilder/UserDomains in TunyNet.config.
    /// </summary>
    [Serializable]
    public class UserDomainConfiguration : ApplicationConfiguration
    {
        private static readonly Type thisType = typeof(UserDomainConfiguration);

        public static UserDomainConfiguration Instance()
        {
            return ApplicationConfiguration.Instance(thisType, true) as UserDomainConfiguration;
        }

        #region 设置 Settings

        private int maxLengthPerReply = 500;
        /// <summary>
        /// 一条回复（留言）最多的字数，不计HTML标签
        /// The most characters of one reply or message, its HTML tags not counted.
        /// </summary>
        public int MaxLengthPerReply
        {
            get { return maxLengthPerReply; }
        }

        #endregion

        #region 方法重载 Overrides

        protected override string ConfigSection
        {
            get { return "TunyNet/SpaceBuilder/UserDomains"; }
        }

        protected override void Initialize(XmlNode node)
        {
            if (node == null)
                return;
            XmlAttribute attr = node.Attributes["maxLengthPerReply"];
            if (attr != null)
                maxLengthPerReply = int.Parse(attr.Value);
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Unknown; }
        }

        #endregion
    }
}
