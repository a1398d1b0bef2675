using System;
using System.Collections.Generic;
using System.IO;
using TunyNet.Common;
using TunyNet.Data.Utils;
using SpaceBuilder.Clubs.Providers;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子友情链接的业务逻辑；只能修改和删除本圈子的链接
    /// A club's links; only the club's own links are changed or deleted.
    /// </summary>
    public static class ClubLinks
    {
        /// <summary>
        /// 一页圈子的链接，按类别和排序
        /// A page of the club's links, by category and sort order.
        /// </summary>
        public static PagingDataSet<ClubLink> GetClubLinks(ClubLinkQuery query)
        {
            return ClubDataProvider.Instance().GetClubLinks(query);
        }

        /// <summary>
        /// 圈子某类别中启用的链接
        /// The club's enabled links in the category.
        /// </summary>
        public static List<ClubLink> GetClubLinksByClubIDCategoryID(int clubID, int categoryID)
        {
            ClubLinkQuery query = new ClubLinkQuery();
            query.ClubID = clubID;
            query.PageSize = int.MaxValue;
            return GetClubLinks(query).Records.FindAll(delegate(ClubLink link) { return link.CategoryID == categoryID && link.IsEnabled; });
        }

        public static ClubLink GetClubLink(int linkID)
        {
            return ClubDataProvider.Instance().GetClubLink(linkID);
        }

        /// <summary>
        /// 圈子的链接，不属于这个圈子时为null
        /// The club's link; null when the link is not the club's.
        /// </summary>
        public static ClubLink GetClubLinkByClubID(int linkID, int clubID)
        {
            ClubLink link = GetClubLink(linkID);
            return link != null && link.ClubID == clubID ? link : null;
        }

        /// <summary>
        /// 创建链接，新的ID写入 link.LinkID
        /// Creates the link; its new ID goes to link.LinkID.
        /// </summary>
        public static void CreateClubLink(ClubLink link)
        {
            link.LinkID = ClubDataProvider.Instance().CreateUpdateDeleteClubLink(link, DataProviderAction.Create);
        }

        /// <summary>
        /// 更新圈子的链接，不属于这个圈子时不更新
        /// Updates the club's link; one that is not the club's is left alone.
        /// </summary>
        public static void UpdateClubLink(ClubLink link, int clubID)
        {
            if (GetClubLinkByClubID(link.LinkID, clubID) == null)
                return;
            link.ClubID = clubID;
            ClubDataProvider.Instance().CreateUpdateDeleteClubLink(link, DataProviderAction.Update);
        }

        /// <summary>
        /// 删除圈子的这些链接
        /// Deletes those of the links that are the club's.
        /// </summary>
        public static void DeleteLinks(int clubID, int[] linkIDs)
        {
            foreach (int linkID in linkIDs)
            {
                ClubLink link = GetClubLinkByClubID(linkID, clubID);
                if (link != null)
                    ClubDataProvider.Instance().CreateUpdateDeleteClubLink(link, DataProviderAction.Delete);
            }
        }

        /// <summary>
        /// 把上传的图片存为链接的图片（PNG，在 SBConfiguration.LinkImagesPath 中），返回文件名
        /// Stores the uploaded picture as the link's picture, a PNG in
        /// SBConfiguration.LinkImagesPath, and returns its file name.
        /// </summary>
        public static string UploadImage(int linkID, Stream stream)
        {
            return SpaceBuilder.Components.SiteLinks.SaveLinkImage(string.Format("ClubLink_{0}.png", linkID), stream);
        }
    }

    /// <summary>
    /// 圈子友情链接类别的业务逻辑；只能修改和删除本圈子的类别
    /// The categories of a club's links; only the club's own categories are changed or deleted.
    /// </summary>
    public static class ClubLinkCategories
    {
        /// <summary>
        /// 圈子的链接类别，按排序
        /// The club's link categories in their sort order.
        /// </summary>
        public static List<ClubLinkCategory> GetClubLinkCategoriesByClubID(int clubID)
        {
            return ClubDataProvider.Instance().GetClubLinkCategories(clubID);
        }

        /// <summary>
        /// 圈子的链接类别，不属于这个圈子时为null
        /// The club's link category; null when it is not the club's.
        /// </summary>
        public static ClubLinkCategory GetClubLinkCategoryByClubID(int categoryID, int clubID)
        {
            return GetClubLinkCategoriesByClubID(clubID).Find(delegate(ClubLinkCategory category) { return category.CategoryID == categoryID; });
        }

        public static void CreateClubLinkCategory(ClubLinkCategory category)
        {
            category.CategoryID = ClubDataProvider.Instance().CreateUpdateDeleteClubLinkCategory(category, DataProviderAction.Create);
        }

        /// <summary>
        /// 更新圈子的类别，不属于这个圈子时不更新
        /// Updates the club's category; one that is not the club's is left alone.
        /// </summary>
        public static void UpdateCategory(ClubLinkCategory category, int clubID)
        {
            if (GetClubLinkCategoryByClubID(category.CategoryID, clubID) == null)
                return;
            category.ClubID = clubID;
            ClubDataProvider.Instance().CreateUpdateDeleteClubLinkCategory(category, DataProviderAction.Update);
        }

        /// <summary>
        /// 删除圈子的这些类别和其中的链接
        /// Deletes those of the categories that are the club's, with their links.
        /// </summary>
        public static void DeleteCategories(int clubID, int[] categoryIDs)
        {
            foreach (int categoryID in categoryIDs)
            {
                ClubLinkCategory category = GetClubLinkCategoryByClubID(categoryID, clubID);
                if (category != null)
                    ClubDataProvider.Instance().CreateUpdateDeleteClubLinkCategory(category, DataProviderAction.Delete);
            }
        }
    }
}
