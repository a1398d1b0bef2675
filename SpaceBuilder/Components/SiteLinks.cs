using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点友情链接的业务逻辑
    /// The site's links.
    /// </summary>
    public static class SiteLinks
    {
        /// <summary>
        /// 一页友情链接；IgnorePaging 时取前 MaxRecords 条
        /// A page of the site's links; with IgnorePaging the first MaxRecords.
        /// </summary>
        public static PagingDataSet<SiteLink> GetSiteLinks(SiteLinkQuery query)
        {
            if (query.IgnorePaging)
            {
                query.PageIndex = 0;
                query.PageSize = query.MaxRecords;
            }
            return CommonDataProvider.Instance().GetSiteLinks(query);
        }

        public static SiteLink GetSiteLink(int linkID)
        {
            return CommonDataProvider.Instance().GetSiteLink(linkID);
        }

        /// <summary>
        /// 友情链接；cacheable、flush 为缓存的读写（友情链接不缓存）
        /// The link; cacheable and flush ask for the cache, which links skip.
        /// </summary>
        public static SiteLink GetSiteLink(int linkID, bool cacheable, bool flush)
        {
            return GetSiteLink(linkID);
        }

        /// <summary>
        /// 创建链接，新的ID写入 link.LinkID
        /// Creates the link; its new ID goes to link.LinkID.
        /// </summary>
        public static void CreateSiteLink(SiteLink link)
        {
            link.LinkID = CommonDataProvider.Instance().CreateUpdateDeleteSiteLink(link, DataProviderAction.Create);
        }

        public static void UpdateSiteLink(SiteLink link)
        {
            CommonDataProvider.Instance().CreateUpdateDeleteSiteLink(link, DataProviderAction.Update);
        }

        public static void DeleteLinks(int[] linkIDs)
        {
            foreach (int linkID in linkIDs)
            {
                SiteLink link = new SiteLink();
                link.LinkID = linkID;
                CommonDataProvider.Instance().CreateUpdateDeleteSiteLink(link, DataProviderAction.Delete);
            }
        }

        /// <summary>
        /// 把上传的图片存为链接的图片（PNG，在 SBConfiguration.LinkImagesPath 中），返回文件名
        /// Stores the uploaded picture as the link's picture, a PNG in
        /// SBConfiguration.LinkImagesPath, and returns its file name.
        /// </summary>
        public static string UploadImage(int linkID, Stream stream)
        {
            return SaveLinkImage(string.Format("SiteLink_{0}.png", linkID), stream);
        }

        /// <summary>
        /// 把图片存为 SBConfiguration.LinkImagesPath 中的 PNG 文件 fileName（站点和圈子的链接）
        /// Stores the picture as the PNG file fileName in SBConfiguration.LinkImagesPath; the
        /// site's and the clubs' links.
        /// </summary>
        internal static string SaveLinkImage(string fileName, Stream stream)
        {
            string folder = Path.Combine(GlobalConfig.ConfigFolder, SBConfiguration.Instance().LinkImagesPath.TrimStart('~', '/'));
            Directory.CreateDirectory(folder);
            using (Image image = Image.FromStream(stream))
                image.Save(Path.Combine(folder, fileName), ImageFormat.Png);
            return fileName;
        }
    }

    /// <summary>
    /// 站点友情链接类别的业务逻辑
    /// The categories of the site's links.
    /// </summary>
    public static class SiteLinkCategories
    {
        /// <summary>
        /// 一页链接类别，按排序
        /// A page of the link categories in their sort order.
        /// </summary>
        public static PagingDataSet<SiteLinkCategory> GetSiteLinkCategories(SiteLinkCategoryQuery query)
        {
            return CommonDataProvider.Instance().GetSiteLinkCategories(query);
        }

        /// <summary>
        /// 链接类别，没有时返回null
        /// The link category, or null.
        /// </summary>
        public static SiteLinkCategory GetSiteLinkCategory(int categoryID)
        {
            return GetSiteLinkCategories(new SiteLinkCategoryQuery()).Records.Find(delegate(SiteLinkCategory category) { return category.CategoryID == categoryID; });
        }

        /// <summary>
        /// 站点的链接类别（即 GetSiteLinkCategory）
        /// The site's link category, as GetSiteLinkCategory.
        /// </summary>
        public static SiteLinkCategory GetSiteLinkCategoryBySiteID(int categoryID)
        {
            return GetSiteLinkCategory(categoryID);
        }

        public static void CreateSiteLinkCategory(SiteLinkCategory category)
        {
            category.CategoryID = CommonDataProvider.Instance().CreateUpdateDeleteSiteLinkCategory(category, DataProviderAction.Create);
        }

        public static void UpdateSiteLinkCategory(SiteLinkCategory category)
        {
            CommonDataProvider.Instance().CreateUpdateDeleteSiteLinkCategory(category, DataProviderAction.Update);
        }

        /// <summary>
        /// 删除这些类别和其中的链接
        /// Deletes the categories with their links.
        /// </summary>
        public static void DeleteSiteLinkCategories(int[] categoryIDs)
        {
            foreach (int categoryID in categoryIDs)
            {
                SiteLinkCategory category = new SiteLinkCategory();
                category.CategoryID = categoryID;
                CommonDataProvider.Instance().CreateUpdateDeleteSiteLinkCategory(category, DataProviderAction.Delete);
            }
        }
    }
}
