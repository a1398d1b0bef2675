/*
 * Holds the events' settings, each starting from a built-in default that the matching attribute of
 * the configuration node replaces when it is there. Instance asks the base class for the object of
 * this type. ConfigSection names the node, and Initialize copies its attributes into the fields.
 * The properties have only getters, so nothing outside this class changes a setting after
 * Initialize.
 */
using System;
using System.Xml;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Events.Configuration
{
    /// <summary>
    /// 活动的设置，读取 TunyNet.config 中的 TunyNet/SpaceBuilder/Events 配置节
    /// The events' settings, read from TunyNet/SpaceBuilder/Events in TunyNet.config.
    /// </summary>
    [Serializable]
    public class EventConfiguration : ApplicationConfiguration
    {
        /// <summary>
        /// Passed to the base Instance so that it gives back an object of this class.
        /// </summary>
        private static readonly Type thisType = typeof(EventConfiguration);

        public static EventConfiguration Instance()
        {
            // The cast uses as, so a base result of another type comes back as null instead of
            // throwing.
            return ApplicationConfiguration.Instance(thisType, true) as EventConfiguration;
        }

        #region 设置 Settings

        /// <summary>
        /// By default, events need no approval until the node sets needApprove.
        /// </summary>
        private bool needApprove = false;
        /// <summary>
        /// 用户发起的活动是否需要管理员审核
        /// Whether events that users start need an administrator's approval.
        /// </summary>
        public bool NeedApprove
        {
            get { return needApprove; }
        }

        private int minimumUserRankForCreateEvent = 0;
        public int MinimumUserRankForCreateEvent
        {
            get { return minimumUserRankForCreateEvent; }
        }

        private int categoryDepth = 3;
        public int CategoryDepth
        {
            get { return categoryDepth; }
        }

        private int areaDepth = 3;
        public int AreaDepth
        {
            get { return areaDepth; }
        }

        /// <summary>
        /// EventAttachmentSettings appends file names straight onto this value and turns a leading
        /// "~/" into the application's path. A configured value should therefore keep the trailing
        /// "/"; for example, "~/Files/Events" would give "~/Files/Events12/..." for event 12.
        /// </summary>
        private string attachmentsPath = "~/Uploads/Events/";
        /// <summary>
        /// 活动附件（照片、标志）所在的目录（站点地址）
        /// The folder of the events' attachments (photos and logos), as a site address.
        /// </summary>
        public string AttachmentsPath
        {
            get { return attachmentsPath; }
        }

        #endregion

        #region 方法重载 Overrides

        protected override string ConfigSection
        {
            get { return "TunyNet/SpaceBuilder/Events"; }
        }

        protected override void Initialize(XmlNode node)
        {
            // With no node, every default stays as it is.
            if (node == null)
                return;
            XmlAttributeCollection attributes = node.Attributes;
            // An absent attribute keeps its default. bool.Parse accepts only "true" or "false" in
            // any case, and int.Parse accepts only whole numbers; any other value throws
            // FormatException.
            if (attributes["needApprove"] != null)
                needApprove = bool.Parse(attributes["needApprove"].Value);
            if (attributes["minimumUserRankForCreateEvent"] != null)
                minimumUserRankForCreateEvent = int.Parse(attributes["minimumUserRankForCreateEvent"].Value);
            if (attributes["categoryDepth"] != null)
                categoryDepth = int.Parse(attributes["categoryDepth"].Value);
            if (attributes["areaDepth"] != null)
                areaDepth = int.Parse(attributes["areaDepth"].Value);
            if (attributes["attachmentsPath"] != null)
                attachmentsPath = attributes["attachmentsPath"].Value;
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Unknown; }
        }

        #endregion
    }
}
