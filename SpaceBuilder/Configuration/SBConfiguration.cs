using System;
using System.Xml;
using TunyNet.Configuration;
using SpaceBuilder.Components;

namespace SpaceBuilder.Configuration
{
    /// <summary>
    /// 站点的总设置：启用哪些应用，读取 TunyNet.config 中的 TunyNet/SpaceBuilder/Core 配置节
    /// The site-wide settings, such as which applications are on, read from
    /// TunyNet/SpaceBuilder/Core in TunyNet.config.
    /// </summary>
    [Serializable]
    public class SBConfiguration : ApplicationConfiguration
    {
        private static readonly Type thisType = typeof(SBConfiguration);

        /// <summary>
        /// 配置在缓存中的键：配置文件改变时该项被移除，依赖它的缓存项（如事件管理器）随之重建
        /// The configuration's cache key: the entry goes when the file changes, and the cached
        /// objects that depend on it (the event managers) are built again.
        /// </summary>
        public static readonly string CacheKey = GlobalConfig.CacheKey;

        public static SBConfiguration Instance()
        {
            return ApplicationConfiguration.Instance(thisType, true) as SBConfiguration;
        }

        #region 设置 Settings

        private bool enableClub = true;
        /// <summary>
        /// 是否启用圈子
        /// Whether the clubs are on.
        /// </summary>
        public bool EnableClub
        {
            get { return enableClub; }
        }

        private bool enableForum = true;
        /// <summary>
        /// 是否启用论坛
        /// Whether the forums are on.
        /// </summary>
        public bool EnableForum
        {
            get { return enableForum; }
        }

        #endregion

        #region 方法重载 Overrides

        protected override string ConfigSection
        {
            get { return "TunyNet/SpaceBuilder/Core"; }
        }

        protected override void Initialize(XmlNode node)
        {
            if (node == null)
                return;
            XmlAttribute attr = node.Attributes["enableClub"];
            if (attr != null)
                enableClub = bool.Parse(attr.Value);
            attr = node.Attributes["enableForum"];
            if (attr != null)
                enableForum = bool.Parse(attr.Value);
            attr = node.Attributes["enableEvent"];
            if (attr != null)
                enableEvent = bool.Parse(attr.Value);
            attr = node.Attributes["enableSNS"];
            if (attr != null)
                enableSNS = bool.Parse(attr.Value);
            InitializeApplications(node);
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Unknown; }
        }

        #endregion

        #region 活动和交友 Events and friends

        private bool enableEvent = true;
        /// <summary>
        /// 是否启用活动
        /// Whether the events are on.
        /// </summary>
        public bool EnableEvent
        {
            get { return enableEvent; }
        }

        private bool enableSNS = true;
        /// <summary>
        /// 是否启用交友（好友、邀请）
        /// Whether the social parts (friends, invitations) are on.
        /// </summary>
        public bool EnableSNS
        {
            get { return enableSNS; }
        }

        #endregion

        #region 上传的图片 Uploaded pictures

        /// <summary>
        /// 友情链接的图片所在的目录
        /// The folder of the links' pictures.
        /// </summary>
        public string LinkImagesPath
        {
            get { return "~/Uploads/Links/"; }
        }

        /// <summary>
        /// 广告的图片和 Flash 所在的目录
        /// The folder of the advertisements' pictures and Flash movies.
        /// </summary>
        public string AdvertisingResourcePath
        {
            get { return "~/Uploads/Advertisings/"; }
        }

        #endregion

        #region 其他应用和地区 Other applications and areas

        private bool enableBlog = true;
        /// <summary>
        /// 是否启用博客
        /// Whether the weblogs are on.
        /// </summary>
        public bool EnableBlog
        {
            get { return enableBlog; }
        }

        private bool enableGallery = true;
        /// <summary>
        /// 是否启用相册
        /// Whether the photo galleries are on.
        /// </summary>
        public bool EnableGallery
        {
            get { return enableGallery; }
        }

        private bool enableFileGallery = true;
        /// <summary>
        /// 是否启用文件库
        /// Whether the file galleries are on.
        /// </summary>
        public bool EnableFileGallery
        {
            get { return enableFileGallery; }
        }

        private bool enableBookmark = true;
        /// <summary>
        /// 是否启用网摘
        /// Whether the bookmarks are on.
        /// </summary>
        public bool EnableBookmark
        {
            get { return enableBookmark; }
        }

        private bool enableNews = true;
        /// <summary>
        /// 是否启用站点资讯
        /// Whether the site news is on.
        /// </summary>
        public bool EnableNews
        {
            get { return enableNews; }
        }

        private int areaDepthInUserProfile = 2;
        /// <summary>
        /// 用户资料中地区的层数（选择地区时须选到这一层）
        /// How many levels the area in a user's profile has; a picked area must be that deep.
        /// </summary>
        public int AreaDepthInUserProfile
        {
            get { return areaDepthInUserProfile; }
        }

        private void InitializeApplications(XmlNode node)
        {
            XmlAttribute attr = node.Attributes["enableBlog"];
            if (attr != null)
                enableBlog = bool.Parse(attr.Value);
            attr = node.Attributes["enableGallery"];
            if (attr != null)
                enableGallery = bool.Parse(attr.Value);
            attr = node.Attributes["enableFileGallery"];
            if (attr != null)
                enableFileGallery = bool.Parse(attr.Value);
            attr = node.Attributes["enableBookmark"];
            if (attr != null)
                enableBookmark = bool.Parse(attr.Value);
            attr = node.Attributes["enableNews"];
            if (attr != null)
                enableNews = bool.Parse(attr.Value);
            attr = node.Attributes["areaDepthInUserProfile"];
            if (attr != null)
                areaDepthInUserProfile = int.Parse(attr.Value);
        }

        #endregion

        #region 版本和密码加密 Version and password encryption

        /// <summary>
        /// 程序的版本（SpaceBuilder 程序集的版本）
        /// The program's version: the SpaceBuilder assembly's.
        /// </summary>
        public Version SpaceBuilderVersion
        {
            get { return thisType.Assembly.GetName().Version; }
        }

        /// <summary>
        /// 站点自己加密密码（UserPasswordFormat.EncryptedFromSpaceBuilder）用的 AES 密钥：
        /// TunyNet/SpaceBuilder/Core 的 passwordEncryptionKey 属性（Base64），没有时为null
        /// The AES key with which the site encrypts passwords itself
        /// (UserPasswordFormat.EncryptedFromSpaceBuilder): the passwordEncryptionKey attribute of
        /// TunyNet/SpaceBuilder/Core, in Base64; null when there is none.
        /// </summary>
        public byte[] PasswordEncryptionKey
        {
            get
            {
                XmlNode node = GlobalConfig.GetConfig().GetConfigSection(ConfigSection);
                XmlAttribute attr = node == null ? null : node.Attributes["passwordEncryptionKey"];
                return attr == null ? null : Convert.FromBase64String(attr.Value);
            }
        }

        #endregion
    }
}
