/*
 * Weblog settings loaded through the shared ApplicationConfiguration machinery. Instance asks the
 * base for this type, with or without its cache. Initialize fills the settings from the
 * TunyNet/SpaceBuilder/Weblogs XML node after the base has read its own part. Attachment storage
 * and ping service addresses are marked to come from the configuration file only.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TunyNet.Serialization;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Blogs.Configuration
{
    /// <summary>
    /// 博客设置，读取 TunyNet.config 中的 TunyNet/SpaceBuilder/Weblogs 配置节
    /// The weblogs' settings, read from TunyNet/SpaceBuilder/Weblogs in TunyNet.config.
    /// </summary>
    [Serializable]
    public class WeblogConfiguration : ApplicationKeyApplicationConfiguration
    {
        private static readonly Type thisType = typeof(WeblogConfiguration);

        public static WeblogConfiguration Instance()
        {
            return Instance(true);
        }

        /// <summary>
        /// The "as" cast yields null rather than throwing if the base returns something other than
        /// a WeblogConfiguration.
        /// </summary>
        public static WeblogConfiguration Instance(bool useCache)
        {
            return ApplicationConfiguration.Instance(thisType, useCache) as WeblogConfiguration;
        }

        #region 设置 Settings

        private WeblogAttachmentSettings attachmentSettings = new WeblogAttachmentSettings();
        /// <summary>
        /// 附件设置
        /// The attachment settings.
        /// </summary>
        [ReadFromConfigurationFileOnly]
        public WeblogAttachmentSettings AttachmentSettings
        {
            get { return attachmentSettings; }
            // A null assignment is ignored, so AttachmentSettings keeps its constructed default
            // when conversion in Initialize gives null.
            set { if (value != null) attachmentSettings = value; }
        }

        private bool enableAutoCreate = true;
        /// <summary>
        /// 新用户是否自动创建博客
        /// Whether a new user gets a weblog.
        /// </summary>
        public bool EnableAutoCreate
        {
            get { return enableAutoCreate; }
            set { enableAutoCreate = value; }
        }

        private List<string> pingServices = new List<string>();
        /// <summary>
        /// 发表文章后通知的更新服务（XML-RPC weblogUpdates.ping）地址
        /// The update services (XML-RPC weblogUpdates.ping) told when an article is published.
        /// </summary>
        [ReadFromConfigurationFileOnly]
        public List<string> PingServices
        {
            // Getter only: Initialize adds to this same list, and XmlRpcPings takes a ToArray copy
            // before sending.
            get { return pingServices; }
        }

        #endregion

        #region 方法重载 Overrides

        protected override string ConfigSection
        {
            get { return "TunyNet/SpaceBuilder/Weblogs"; }
        }

        protected override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            // Without a node the field defaults stand: default attachment settings, auto-create on
            // and no ping services.
            if (node == null)
                return;

            AttachmentSettings = Serializer.ConvertToObject(node.SelectSingleNode("AttachmentSettings"), typeof(WeblogAttachmentSettings)) as WeblogAttachmentSettings;

            XmlAttribute attr = node.Attributes["enableAutoCreate"];
            if (attr != null)
                enableAutoCreate = bool.Parse(attr.Value);

            // Each PingServices/add element contributes its url attribute in document order; a
            // repeated url is added twice.
            foreach (XmlNode service in node.SelectNodes("PingServices/add"))
                pingServices.Add(service.Attributes["url"].Value);
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Weblog; }
        }

        #endregion
    }
}
