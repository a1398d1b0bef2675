using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 广告的所有者类型：全站（站点广告）或圈子
    /// Who owns an advertisement: the whole site (site ads) or a club.
    /// </summary>
    public enum AdvertisingOwnerType
    {
        /// <summary>全站的广告 The site's own advertisements</summary>
        General = 0,
        SiteAd = General,
        /// <summary>圈子的广告 A club's advertisements</summary>
        Club = 1
    }

    /// <summary>
    /// 广告的类型
    /// What an advertisement shows.
    /// </summary>
    public enum AdvertisingType
    {
        /// <summary>脚本（HTML 或 JavaScript） A script, HTML or JavaScript</summary>
        Script = 0,
        /// <summary>图片 A picture</summary>
        Image = 1,
        /// <summary>Flash 动画 A Flash movie</summary>
        Flash = 2
    }

    /// <summary>
    /// 广告
    /// An advertisement.
    /// </summary>
    [Serializable]
    public class Advertising
    {
        #region 属性 Properties

        private int advertisingID = 0;
        public int AdvertisingID
        {
            get { return advertisingID; }
            set { advertisingID = value; }
        }

        private AdvertisingOwnerType ownerType = AdvertisingOwnerType.General;
        public AdvertisingOwnerType OwnerType
        {
            get { return ownerType; }
            set { ownerType = value; }
        }

        private int ownerID = 0;
        /// <summary>
        /// 所有者的ID（圈子的广告为圈子ID，全站的为 0）
        /// The owner's ID: the club's for a club's advertisement, 0 for the site's.
        /// </summary>
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        private string advertisingName = string.Empty;
        public string AdvertisingName
        {
            get { return advertisingName; }
            set { advertisingName = value; }
        }

        private string description = string.Empty;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private AdvertisingType advertisingType = AdvertisingType.Script;
        public AdvertisingType AdvertisingType
        {
            get { return advertisingType; }
            set { advertisingType = value; }
        }

        private string script = string.Empty;
        public string Script
        {
            get { return script; }
            set { script = value; }
        }

        private string resourceURL = string.Empty;
        /// <summary>
        /// 图片或 Flash 的文件名（在 SBConfiguration.AdvertisingResourcePath 中）
        /// The picture's or Flash movie's file name, in SBConfiguration.AdvertisingResourcePath.
        /// </summary>
        public string ResourceURL
        {
            get { return resourceURL; }
            set { resourceURL = value; }
        }

        private string resourceRedirectURL = string.Empty;
        /// <summary>
        /// 点击图片时转到的地址
        /// Where a click on the picture leads.
        /// </summary>
        public string ResourceRedirectURL
        {
            get { return resourceRedirectURL; }
            set { resourceRedirectURL = value; }
        }

        private DateTime effectiveDateFrom = DateTime.Today;
        public DateTime EffectiveDateFrom
        {
            get { return effectiveDateFrom; }
            set { effectiveDateFrom = value; }
        }

        private DateTime effectiveDateTo = DateTime.Today.AddDays(30);
        public DateTime EffectiveDateTo
        {
            get { return effectiveDateTo; }
            set { effectiveDateTo = value; }
        }

        private int usedNumber = 0;
        /// <summary>
        /// 投放的广告位数
        /// How many positions show the advertisement.
        /// </summary>
        public int UsedNumber
        {
            get { return usedNumber; }
            set { usedNumber = value; }
        }

        #endregion
    }

    /// <summary>
    /// 广告查询条件
    /// The conditions of a list of advertisements.
    /// </summary>
    public class AdvertisingQuery
    {
        public AdvertisingOwnerType OwnerType = AdvertisingOwnerType.General;
        public int OwnerID = 0;
        public int PageIndex = 0;
        public int PageSize = 20;
    }

    /// <summary>
    /// 广告类型的名称
    /// The names of the kinds of advertisement.
    /// </summary>
    public static class AdvertisingTypeConvert
    {
        /// <summary>
        /// 显示的名称，如 “图片”
        /// The name shown, such as "图片".
        /// </summary>
        public static string ConvertNameToText(AdvertisingType advertisingType)
        {
            switch (advertisingType)
            {
                case AdvertisingType.Image:
                    return "图片";
                case AdvertisingType.Flash:
                    return "Flash";
                default:
                    return "脚本";
            }
        }

        /// <summary>
        /// 下拉列表中的值，如 “Image”
        /// The value in the lists of kinds, such as "Image".
        /// </summary>
        public static string ConvertValueToText(AdvertisingType advertisingType)
        {
            return advertisingType.ToString();
        }
    }
}
