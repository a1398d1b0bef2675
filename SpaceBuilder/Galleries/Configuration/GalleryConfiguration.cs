using System;
using System.Collections.Generic;
using System.Xml;
using TunyNet.Serialization;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Galleries.Components;

namespace SpaceBuilder.Galleries.Configuration
{
    /// <summary>
    /// 相册设置，读取 TunyNet.config 中的 TunyNet/SpaceBuilder/Galleries 配置节
    /// The photo galleries' settings, read from TunyNet/SpaceBuilder/Galleries in TunyNet.config.
    /// </summary>
    [Serializable]
    public class GalleryConfiguration : ApplicationKeyApplicationConfiguration
    {
        private static readonly Type thisType = typeof(GalleryConfiguration);

        public static GalleryConfiguration Instance()
        {
            return Instance(true);
        }

        public static GalleryConfiguration Instance(bool useCache)
        {
            return ApplicationConfiguration.Instance(thisType, useCache) as GalleryConfiguration;
        }

        #region 设置 Settings

        private GalleryAttachmentSettings attachmentSettings = new GalleryAttachmentSettings();
        /// <summary>
        /// 图片的存储设置
        /// Where and how pictures are stored.
        /// </summary>
        [ReadFromConfigurationFileOnly]
        public GalleryAttachmentSettings AttachmentSettings
        {
            get { return attachmentSettings; }
            set { if (value != null) attachmentSettings = value; }
        }

        private GalleryCacheSettings cacheSettings = new GalleryCacheSettings();
        /// <summary>
        /// 缩放后的图片（缩略图等）的存储设置
        /// Where the scaled pictures (thumbnails and the like) are kept.
        /// </summary>
        [ReadFromConfigurationFileOnly]
        public GalleryCacheSettings CacheSettings
        {
            get { return cacheSettings; }
            set { if (value != null) cacheSettings = value; }
        }

        private bool autoCreateGallery = true;
        /// <summary>
        /// 新用户是否自动创建相册
        /// Whether a new user gets a photo gallery.
        /// </summary>
        public bool AutoCreateGallery
        {
            get { return autoCreateGallery; }
            set { autoCreateGallery = value; }
        }

        private int maxX = 0;
        /// <summary>
        /// 上传图片的最大宽度，0 为不限
        /// The largest width of an uploaded picture; 0 for no limit.
        /// </summary>
        public int MaxX
        {
            get { return maxX; }
            set { maxX = value; }
        }

        public bool HasMaxX
        {
            get { return maxX > 0; }
        }

        private int maxY = 0;
        public int MaxY
        {
            get { return maxY; }
            set { maxY = value; }
        }

        public bool HasMaxY
        {
            get { return maxY > 0; }
        }

        private int quality = 85;
        /// <summary>
        /// 缩放后的图片的 JPEG 质量（0 到 100）
        /// The JPEG quality of scaled pictures, 0 to 100.
        /// </summary>
        public int Quality
        {
            get { return quality; }
            set { quality = value; }
        }

        private GalleryQuotaType quotaType = GalleryQuotaType.Image;
        /// <summary>
        /// 配额按图片数还是按磁盘空间计算
        /// Whether quotas count pictures or disk space.
        /// </summary>
        public GalleryQuotaType QuotaType
        {
            get { return quotaType; }
            set { quotaType = value; }
        }

        private List<GalleryRoleQuota> roleQuotas = new List<GalleryRoleQuota>();
        /// <summary>
        /// 各角色的配额（相册本身没有配额时适用）
        /// Each role's quota, for galleries that have none of their own.
        /// </summary>
        [ReadFromConfigurationFileOnly]
        public List<GalleryRoleQuota> RoleQuotas
        {
            get { return roleQuotas; }
        }

        /// <summary>
        /// 属于这些角色的用户的配额：设置了配额的角色中最大的一个；都没有设置时为 -1（不限）
        /// The quota of a user in these roles: the largest that any of them sets; -1 (no limit)
        /// when none does.
        /// </summary>
        public int GetRoleQuota(string[] roleNames, GalleryQuotaType quotaType)
        {
            int quota = -1;
            foreach (GalleryRoleQuota roleQuota in roleQuotas)
            {
                if (Array.Exists(roleNames, r => string.Equals(r, roleQuota.Name, StringComparison.OrdinalIgnoreCase)))
                    quota = Math.Max(quota, quotaType == GalleryQuotaType.Image ? roleQuota.ImageQuota : roleQuota.DiskQuota);
            }
            return quota;
        }

        #endregion

        #region 方法重载 Overrides

        protected override string ConfigSection
        {
            get { return "TunyNet/SpaceBuilder/Galleries"; }
        }

        protected override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            if (node == null)
                return;

            AttachmentSettings = Serializer.ConvertToObject(node.SelectSingleNode("AttachmentSettings"), typeof(GalleryAttachmentSettings)) as GalleryAttachmentSettings;
            CacheSettings = Serializer.ConvertToObject(node.SelectSingleNode("CacheSettings"), typeof(GalleryCacheSettings)) as GalleryCacheSettings;

            XmlAttributeCollection attrs = node.Attributes;
            if (attrs["autoCreateGallery"] != null)
                autoCreateGallery = bool.Parse(attrs["autoCreateGallery"].Value);
            if (attrs["maxX"] != null)
                maxX = int.Parse(attrs["maxX"].Value);
            if (attrs["maxY"] != null)
                maxY = int.Parse(attrs["maxY"].Value);
            if (attrs["quality"] != null)
                quality = int.Parse(attrs["quality"].Value);
            if (attrs["quotaType"] != null)
                quotaType = (GalleryQuotaType)Enum.Parse(typeof(GalleryQuotaType), attrs["quotaType"].Value, true);
            InitializeImageSizes(attrs);

            // 角色按名称给出：<add role="RegisteredUsers" imageQuota="500" diskQuota="102400" />（diskQuota 以 KB 计）
            // Roles are given by name; diskQuota counts KB.
            foreach (XmlNode add in node.SelectNodes("RoleQuotas/add"))
            {
                Role role = Roles.GetRoles().Find(r => string.Equals(r.RoleName, add.Attributes["role"].Value, StringComparison.OrdinalIgnoreCase));
                if (role == null)
                    continue;
                GalleryRoleQuota roleQuota = new GalleryRoleQuota(role.RoleID);
                if (add.Attributes["imageQuota"] != null)
                    roleQuota.ImageQuota = int.Parse(add.Attributes["imageQuota"].Value);
                if (add.Attributes["diskQuota"] != null)
                    roleQuota.DiskQuota = int.Parse(add.Attributes["diskQuota"].Value);
                roleQuotas.Add(roleQuota);
            }
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Gallery; }
        }

        #endregion

        #region 图片的尺寸 Picture sizes

        private int thumbnailX = 100;
        /// <summary>
        /// 缩略图的边长（像素）
        /// The thumbnail's side, in pixels.
        /// </summary>
        public int ThumbnailX
        {
            get { return thumbnailX; }
        }

        private int secondaryThumbnailX = 200;
        /// <summary>
        /// 小型图的边长（像素）
        /// The small picture's side, in pixels.
        /// </summary>
        public int SecondaryThumbnailX
        {
            get { return secondaryThumbnailX; }
        }

        private int pictureDetailsX = 500;
        /// <summary>
        /// 中型图（图片详细显示）的最大边长（像素）
        /// The longest side of the middle-sized picture shown with the details, in pixels.
        /// </summary>
        public int PictureDetailsX
        {
            get { return pictureDetailsX; }
        }

        private int largeX = 800;
        /// <summary>
        /// 大型图的最大边长（像素）
        /// The longest side of the large picture, in pixels.
        /// </summary>
        public int LargeX
        {
            get { return largeX; }
        }

        /// <summary>
        /// 中型图的缩放设置（保持比例）
        /// How the middle-sized picture is scaled, keeping its ratio.
        /// </summary>
        public GalleryImageSettings GetPictureDetailsSettings()
        {
            return new GalleryImageSettings(pictureDetailsX, pictureDetailsX, quality, true);
        }

        /// <summary>
        /// 大型图的缩放设置（保持比例）
        /// How the large picture is scaled, keeping its ratio.
        /// </summary>
        public GalleryImageSettings GetLargeSettings()
        {
            return new GalleryImageSettings(largeX, largeX, quality, true);
        }

        private void InitializeImageSizes(XmlAttributeCollection attrs)
        {
            if (attrs["thumbnailX"] != null)
                thumbnailX = int.Parse(attrs["thumbnailX"].Value);
            if (attrs["secondaryThumbnailX"] != null)
                secondaryThumbnailX = int.Parse(attrs["secondaryThumbnailX"].Value);
            if (attrs["pictureDetailsX"] != null)
                pictureDetailsX = int.Parse(attrs["pictureDetailsX"].Value);
            if (attrs["largeX"] != null)
                largeX = int.Parse(attrs["largeX"].Value);
        }

        #endregion
    }
}
