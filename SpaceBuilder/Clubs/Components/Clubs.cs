using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TunyNet.Caching;
using TunyNet.Common;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Configuration;
using SpaceBuilder.Clubs.Providers;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子的业务逻辑：创建、更新、删除、读取和列出圈子，上传圈子的图片
    /// The clubs: creating, updating, deleting, reading and listing them, and uploading their
    /// pictures.
    /// </summary>
    public static class Clubs
    {
        #region Cache keys

        private static readonly string CacheKey_ClubByID = "Club:ClubID:{0}";
        private static readonly string CacheKey_ClubByDomainName = "Club:DomainName:{0}";
        private static readonly string CacheKey_ForumGroups = "Clubs:ForumGroups:{0}";

        #endregion

        #region 创建、更新、删除 Create, update, delete

        /// <summary>
        /// 创建圈子，创建者成为圈主；返回圈子ID，个性域名已被使用时返回 -1
        /// Creates a club whose creator becomes its owner; returns its ID, or -1 when its domain
        /// name is taken.
        /// </summary>
        public static int CreateClub(User user, Club club)
        {
            club.ClubID = ClubDataProvider.Instance().CreateUpdateDeleteClub(club, DataProviderAction.Create, user.UserID);
            if (club.ClubID > 0)
            {
                ClubMembers.RemoveCache(club.ClubID);
                RemoveCache(club);
            }
            return club.ClubID;
        }

        public static void UpdateClub(Club club)
        {
            Club old = GetClub(club.ClubID, false);
            ClubDataProvider.Instance().CreateUpdateDeleteClub(club, DataProviderAction.Update, 0);
            if (old != null)
                RemoveCache(old);
            RemoveCache(club);
        }

        /// <summary>
        /// 删除圈子和它的成员（圈子的论坛版块由调用者先删除）
        /// Deletes a club and its members; the caller deletes the club's forums first.
        /// </summary>
        public static void DeleteClub(int clubID)
        {
            Club club = GetClub(clubID, false);
            if (club == null)
                return;
            ClubDataProvider.Instance().CreateUpdateDeleteClub(club, DataProviderAction.Delete, 0);
            ClubMembers.RemoveCache(clubID);
            RemoveCache(club);
        }

        #endregion

        #region 读取 Reading

        public static Club GetClub(int clubID)
        {
            return GetClub(clubID, true);
        }

        /// <summary>
        /// 按ID获取圈子，没有时返回null
        /// The club with this ID, or null.
        /// </summary>
        public static Club GetClub(int clubID, bool cacheable)
        {
            string cacheKey = string.Format(CacheKey_ClubByID, clubID);
            Club club = cacheable ? WebCache.Get(cacheKey) as Club : null;
            if (club == null)
            {
                club = ClubDataProvider.Instance().GetClub(clubID, null);
                if (cacheable)
                    WebCache.Insert(cacheKey, club, WebCache.MinuteFactor * 3);
            }
            return club;
        }

        /// <summary>
        /// 按个性域名获取圈子（不分大小写），没有时返回null
        /// The club with this domain name, whatever its case, or null.
        /// </summary>
        public static Club GetClub(string domainName)
        {
            if (string.IsNullOrEmpty(domainName))
                return null;
            string cacheKey = string.Format(CacheKey_ClubByDomainName, domainName.ToLower());
            Club club = WebCache.Get(cacheKey) as Club;
            if (club == null)
            {
                club = ClubDataProvider.Instance().GetClub(-1, domainName);
                WebCache.Insert(cacheKey, club, WebCache.MinuteFactor * 3);
            }
            return club;
        }

        /// <summary>
        /// 个性域名是否已被使用（不分大小写）
        /// Whether a club already has this domain name, whatever its case.
        /// </summary>
        public static bool DomainNameIsExist(string domainName)
        {
            return ClubDataProvider.Instance().DomainNameIsExist(domainName);
        }

        /// <summary>
        /// 按条件列出圈子，排序并分页
        /// The clubs that meet the query, sorted and paged.
        /// </summary>
        public static PagingDataSet<Club> GetClubs(ClubQuery query)
        {
            return ClubDataProvider.Instance().GetClubs(query);
        }

        /// <summary>
        /// 显示为论坛版块组的圈子，按排序号；includeClubForumGroups 时包括同时显示为圈子的
        /// The clubs shown as groups of forum sections, by their sort order; with
        /// includeClubForumGroups also those shown as clubs too.
        /// </summary>
        public static IList<Club> GetForumGroups(bool includeClubForumGroups, bool cacheable)
        {
            string cacheKey = string.Format(CacheKey_ForumGroups, includeClubForumGroups);
            List<Club> clubs = cacheable ? WebCache.Get(cacheKey) as List<Club> : null;
            if (clubs == null)
            {
                clubs = ClubDataProvider.Instance().GetForumGroups(includeClubForumGroups);
                if (cacheable)
                    WebCache.Insert(cacheKey, clubs, WebCache.MinuteFactor * 3);
            }
            return clubs;
        }

        #endregion

        #region 图片 Pictures

        /// <summary>
        /// 上传圈子标志：高于 ClubLogoHeight 时按比例缩小，存为JPEG；返回文件名（相对于 ClubPhotosPath）
        /// Uploads the club's logo, scaled down to ClubLogoHeight when taller and stored as JPEG;
        /// returns its file name in ClubPhotosPath.
        /// </summary>
        public static string UploadLogo(int clubID, Stream stream)
        {
            return SavePicture(stream, string.Format("{0}_Logo.jpg", clubID), 0, ClubDomainConfiguration.Instance().ClubLogoHeight);
        }

        /// <summary>
        /// 上传圈子个性图片：宽于 ClubCustomizedPhotoWidth 时按比例缩小，存为JPEG；返回文件名
        /// Uploads the club's customized picture, scaled down to ClubCustomizedPhotoWidth when
        /// wider and stored as JPEG; returns its file name in ClubPhotosPath.
        /// </summary>
        public static string UploadCustomizedPhoto(int clubID, Stream stream)
        {
            return SavePicture(stream, string.Format("{0}_Photo.jpg", clubID), ClubDomainConfiguration.Instance().ClubCustomizedPhotoWidth, 0);
        }

        private static string SavePicture(Stream stream, string fileName, int maxWidth, int maxHeight)
        {
            using (Image image = Image.FromStream(stream))
            {
                double scale = 1;
                if (maxWidth > 0 && image.Width > maxWidth)
                    scale = (double)maxWidth / image.Width;
                if (maxHeight > 0 && image.Height > maxHeight)
                    scale = (double)maxHeight / image.Height;
                using (Bitmap picture = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))))
                {
                    string folder = ClubDomainConfiguration.Instance().ClubPhotosPhysicalPath;
                    Directory.CreateDirectory(folder);
                    picture.Save(Path.Combine(folder, fileName), ImageFormat.Jpeg);
                }
            }
            return fileName;
        }

        #endregion

        private static void RemoveCache(Club club)
        {
            WebCache.Remove(string.Format(CacheKey_ClubByID, club.ClubID));
            if (!string.IsNullOrEmpty(club.DomainName))
                WebCache.Remove(string.Format(CacheKey_ClubByDomainName, club.DomainName.ToLower()));
            WebCache.RemoveByPattern("Clubs:ForumGroups:");
        }
    }
}
