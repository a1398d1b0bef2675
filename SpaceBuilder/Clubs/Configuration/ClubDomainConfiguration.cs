using System;
using System.IO;
using System.Xml;
using TunyNet.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Clubs.Configuration
{
    /// <summary>
    /// 圈子的设置，读取 TunyNet.config 中的 TunyNet/SpaceBuilder/Clubs 配置节
    /// The clubs' settings, read from TunyNet/SpaceBuilder/Clubs in TunyNet.config.
    /// </summary>
    [Serializable]
    public class ClubDomainConfiguration : ThemedApplicationKeyApplicationConfiguration
    {
        private static readonly Type thisType = typeof(ClubDomainConfiguration);

        public static ClubDomainConfiguration Instance()
        {
            return Instance(true);
        }

        public static ClubDomainConfiguration Instance(bool useCache)
        {
            return ApplicationConfiguration.Instance(thisType, useCache) as ClubDomainConfiguration;
        }

        #region 设置 Settings

        private bool needApprove = false;
        /// <summary>
        /// 用户创建的圈子是否需要管理员批准
        /// Whether clubs that users create need an administrator's approval.
        /// </summary>
        public bool NeedApprove
        {
            get { return needApprove; }
        }

        private int minimumUserRankForCreateClub = 0;
        /// <summary>
        /// 创建圈子需要的最低用户等级
        /// The lowest user rank that may create a club.
        /// </summary>
        public int MinimumUserRankForCreateClub
        {
            get { return minimumUserRankForCreateClub; }
        }

        private int categoryDepth = 3;
        /// <summary>
        /// 圈子类别的层数
        /// How many levels the club categories have.
        /// </summary>
        public int CategoryDepth
        {
            get { return categoryDepth; }
        }

        private int areaDepth = 3;
        public int AreaDepth
        {
            get { return areaDepth; }
        }

        private bool useFriendlyUrl = false;
        /// <summary>
        /// 圈子网址是否用 FriendlyUrlPattern 的形式
        /// Whether club addresses take the form of FriendlyUrlPattern.
        /// </summary>
        public bool UseFriendlyUrl
        {
            get { return useFriendlyUrl; }
        }

        private string friendlyUrlPattern = string.Empty;
        /// <summary>
        /// 圈子网址的形式，{0} 为个性域名，例如 "http://{0}.example.com"
        /// The form of club addresses, {0} standing for the domain name.
        /// </summary>
        public string FriendlyUrlPattern
        {
            get { return friendlyUrlPattern; }
        }

        private string clubPhotosPath = "~/Uploads/Clubs/";
        /// <summary>
        /// 圈子图片所在的目录（站点地址）
        /// The folder of the clubs' pictures, as a site address.
        /// </summary>
        public string ClubPhotosPath
        {
            get { return clubPhotosPath; }
        }

        /// <summary>
        /// 圈子图片所在目录的物理路径
        /// The physical path of the clubs' pictures' folder.
        /// </summary>
        public string ClubPhotosPhysicalPath
        {
            get { return Path.Combine(GlobalConfig.ConfigFolder, clubPhotosPath.TrimStart('~', '/')); }
        }

        private int clubLogoHeight = 80;
        public int ClubLogoHeight
        {
            get { return clubLogoHeight; }
        }

        private int clubCustomizedPhotoWidth = 200;
        public int ClubCustomizedPhotoWidth
        {
            get { return clubCustomizedPhotoWidth; }
        }

        #endregion

        #region 方法重载 Overrides

        protected override string ConfigSection
        {
            get { return "TunyNet/SpaceBuilder/Clubs"; }
        }

        protected override string ThemeLocationDefault()
        {
            return "~/Themes/Clubs/";
        }

        protected override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            if (node == null)
                return;
            XmlAttributeCollection attributes = node.Attributes;
            if (attributes["needApprove"] != null)
                needApprove = bool.Parse(attributes["needApprove"].Value);
            if (attributes["minimumUserRankForCreateClub"] != null)
                minimumUserRankForCreateClub = int.Parse(attributes["minimumUserRankForCreateClub"].Value);
            if (attributes["categoryDepth"] != null)
                categoryDepth = int.Parse(attributes["categoryDepth"].Value);
            if (attributes["areaDepth"] != null)
                areaDepth = int.Parse(attributes["areaDepth"].Value);
            if (attributes["useFriendlyUrl"] != null)
                useFriendlyUrl = bool.Parse(attributes["useFriendlyUrl"].Value);
            if (attributes["friendlyUrlPattern"] != null)
                friendlyUrlPattern = attributes["friendlyUrlPattern"].Value;
            if (attributes["clubPhotosPath"] != null)
                clubPhotosPath = attributes["clubPhotosPath"].Value;
            if (attributes["clubLogoHeight"] != null)
                clubLogoHeight = int.Parse(attributes["clubLogoHeight"].Value);
            if (attributes["clubCustomizedPhotoWidth"] != null)
                clubCustomizedPhotoWidth = int.Parse(attributes["clubCustomizedPhotoWidth"].Value);
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Unknown; }
        }

        #endregion
    }
}
