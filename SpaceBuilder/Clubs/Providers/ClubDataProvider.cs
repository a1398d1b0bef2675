/*
 * Holds the abstract data access for clubs, their members, categories, links and commended items,
 * plus static helpers that turn data rows into those objects. Callers such as Clubs and
 * CommendedPosts reach it only through Instance(), which returns one object shared by the whole
 * process. That object is built once, by the static constructor, from the provider that the global
 * configuration registers under ClubDataProviderName. The Populate methods read columns by name,
 * so each query a subclass runs must return columns with exactly those names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Providers
{
    /// <summary>
    /// 圈子、圈子成员和圈子类别的数据提供者
    /// Abstract data access for clubs, their members and their categories.
    /// </summary>
    public abstract class ClubDataProvider
    {
        #region Instance

        /// <summary>
        /// The key that the static constructor looks up in the configured providers.
        /// </summary>
        public static readonly string ClubDataProviderName = "ClubDataProvider";

        private static ClubDataProvider _defaultInstance = null;

        /// <summary>
        /// The runtime runs this once, before the first use of the type. If anything in it throws,
        /// every later use of ClubDataProvider in the process fails with a
        /// TypeInitializationException.
        /// </summary>
        static ClubDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider clubDataProvider = (Provider)config.Providers[ClubDataProviderName];
            // The cast uses as, so a configured type that does not derive from ClubDataProvider
            // leaves the instance null instead of throwing here.
            _defaultInstance = DataProviders.CreateInstance(clubDataProvider) as ClubDataProvider;
        }

        /// <summary>
        /// Each call returns the same object, so implementations must not keep per-request state in
        /// fields.
        /// </summary>
        public static ClubDataProvider Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region Clubs

        /// <summary>
        /// 创建（创建者成为圈主）、更新或删除圈子；返回圈子ID，创建时个性域名已被使用则返回 -1
        /// Creates (its creator becoming the owner), updates or deletes a club; returns its ID, or
        /// -1 when a new club's domain name is taken.
        /// </summary>
        public abstract int CreateUpdateDeleteClub(Club club, DataProviderAction action, int ownerUserID);

        /// <summary>
        /// 按ID或（clubID 不大于0时）个性域名获取圈子
        /// The club by its ID or, when clubID is not above 0, by its domain name.
        /// </summary>
        public abstract Club GetClub(int clubID, string domainName);

        public abstract bool DomainNameIsExist(string domainName);

        /// <summary>
        /// Clubs.GetClubs forwards here, and MyClubsDropDownList asks for one page of up to 1000
        /// clubs filtered by SponsorUserID.
        /// </summary>
        public abstract PagingDataSet<Club> GetClubs(ClubQuery query);

        /// <summary>
        /// Clubs caches this list for three minutes per value of includeClubForumGroups, and drops
        /// both cached lists whenever any club is created, updated or deleted.
        /// </summary>
        public abstract List<Club> GetForumGroups(bool includeClubForumGroups);

        #endregion

        #region Members

        /// <summary>
        /// Returns nothing, so a caller cannot tell from the result whether a row changed.
        /// </summary>
        public abstract void CreateUpdateDeleteClubMember(ClubMember member, DataProviderAction action);

        /// <summary>
        /// 圈子的全部成员，含等待批准的
        /// All the club's members, those waiting for approval too.
        /// </summary>
        public abstract List<ClubMember> GetClubMembers(int clubID);

        public abstract PagingDataSet<ClubMember> GetClubMembers(ClubMemberQuery query);

        #endregion

        #region Categories

        /// <summary>
        /// The result type is a deletion status even when the action is Create or Update.
        /// </summary>
        public abstract DeleteClubCategoryStatus CreateUpdateDeleteClubCategory(ClubCategory category, DataProviderAction action);

        /// <summary>
        /// 全部类别，按树的顺序
        /// All the categories, in tree order.
        /// </summary>
        public abstract List<ClubCategory> GetClubCategories();

        #endregion

        #region Populate

        /// <summary>
        /// Convert.ToString turns a null (DBNull) column into an empty string. Convert.ToInt32 and
        /// Convert.ToDateTime throw on DBNull, so the numeric and date columns must not be null.
        /// </summary>
        public static Club PopulateClubFromIDataReader(IDataReader dr)
        {
            Club club = new Club();
            club.ClubID = Convert.ToInt32(dr["ClubID"]);
            club.ClubName = Convert.ToString(dr["ClubName"]);
            club.DomainName = Convert.ToString(dr["DomainName"]);
            club.Brief = Convert.ToString(dr["Brief"]);
            club.AboutUs = Convert.ToString(dr["AboutUs"]);
            club.JoinNotice = Convert.ToString(dr["JoinNotice"]);
            club.CategoryID = Convert.ToInt32(dr["CategoryID"]);
            club.AreaID = Convert.ToInt32(dr["AreaID"]);
            // Enum casts do not check the number, so a value the enum does not define stays in the
            // object as that number.
            club.Secrecy = (ClubSecrecyType)Convert.ToInt32(dr["Secrecy"]);
            club.ForumGroupOption = (ForumGroupOption)Convert.ToInt32(dr["ForumGroupOption"]);
            club.ClubStatus = (ClubStatus)Convert.ToInt32(dr["ClubStatus"]);
            club.DisplayOrder = Convert.ToInt32(dr["DisplayOrder"]);
            club.LogoUrl = Convert.ToString(dr["LogoUrl"]);
            club.PhotoUrl = Convert.ToString(dr["PhotoUrl"]);
            club.Theme = Convert.ToString(dr["Theme"]);
            club.SecondaryCSS = Convert.ToString(dr["SecondaryCSS"]);
            club.CreatedDate = Convert.ToDateTime(dr["CreatedDate"]);
            club.HitTimes = Convert.ToInt32(dr["HitTimes"]);
            club.WeekHitTimes = Convert.ToInt32(dr["WeekHitTimes"]);
            club.Points = Convert.ToInt32(dr["Points"]);
            club.MemberCount = Convert.ToInt32(dr["MemberCount"]);
            club.PostCount = Convert.ToInt32(dr["PostCount"]);
            club.BlogCount = Convert.ToInt32(dr["BlogCount"]);
            club.EventCount = Convert.ToInt32(dr["EventCount"]);
            club.PhotoCount = Convert.ToInt32(dr["PhotoCount"]);
            return club;
        }

        /// <summary>
        /// 从数据行读取成员：ClubID, ClubRole, Status, JoinDate 和用户的列
        /// Reads a member from a row: ClubID, ClubRole, Status, JoinDate and the user's columns.
        /// </summary>
        public static ClubMember PopulateClubMemberFromIDataReader(IDataReader dr)
        {
            ClubMember member = new ClubMember();
            member.ClubID = Convert.ToInt32(dr["ClubID"]);
            member.UserID = Convert.ToInt32(dr["UserID"]);
            member.Role = (ClubRole)Convert.ToInt32(dr["ClubRole"]);
            member.Status = (ClubMemberStatus)Convert.ToInt32(dr["Status"]);
            member.JoinDate = Convert.ToDateTime(dr["JoinDate"]);
            // Reads the user from the same row, so a member query must also return the columns
            // that CommonDataProvider.PopulateUserFromIDataReader reads.
            member.User = CommonDataProvider.PopulateUserFromIDataReader(dr);
            return member;
        }

        public static ClubCategory PopulateClubCategoryFromIDataReader(IDataReader dr)
        {
            ClubCategory category = new ClubCategory();
            category.CategoryID = Convert.ToInt32(dr["CategoryID"]);
            category.ParentID = Convert.ToInt32(dr["ParentID"]);
            category.CategoryName = Convert.ToString(dr["CategoryName"]);
            // ClubCategoryDropDownList indents each name by Depth minus one full-width spaces:
            // Depth 3 gives two spaces. A Depth below 1 would make that control throw, because new
            // string refuses a negative count.
            category.Depth = Convert.ToInt32(dr["Depth"]);
            category.DisplayOrder = Convert.ToInt32(dr["DisplayOrder"]);
            // Filled from the row as is. Nothing here adds up the counts of child categories.
            category.CumulateClubCount = Convert.ToInt32(dr["CumulateClubCount"]);
            return category;
        }

        #endregion

        #region Links

        /// <summary>
        /// 创建、更新或删除圈子的友情链接，返回链接ID
        /// Creates, updates or deletes a club's link; returns its ID.
        /// </summary>
        public abstract int CreateUpdateDeleteClubLink(ClubLink link, DataProviderAction action);

        public abstract ClubLink GetClubLink(int linkID);

        public abstract PagingDataSet<ClubLink> GetClubLinks(ClubLinkQuery query);

        /// <summary>
        /// 创建、更新或删除（连同其中的链接）链接类别，返回类别ID
        /// Creates, updates or deletes (with its links) a link category; returns its ID.
        /// </summary>
        public abstract int CreateUpdateDeleteClubLinkCategory(ClubLinkCategory category, DataProviderAction action);

        public abstract List<ClubLinkCategory> GetClubLinkCategories(int clubID);

        public static ClubLink PopulateClubLinkFromIDataReader(IDataReader dr)
        {
            ClubLink link = new ClubLink();
            link.LinkID = Convert.ToInt32(dr["LinkID"]);
            link.ClubID = Convert.ToInt32(dr["ClubID"]);
            link.CategoryID = Convert.ToInt32(dr["CategoryID"]);
            link.CategoryName = Convert.ToString(dr["CategoryName"]);
            link.Title = Convert.ToString(dr["Title"]);
            link.LinkTitle = Convert.ToString(dr["LinkTitle"]);
            link.LinkHref = Convert.ToString(dr["LinkHref"]);
            link.LinkType = (BaseLinkType)Convert.ToInt32(dr["LinkType"]);
            link.ImageUrl = Convert.ToString(dr["ImageUrl"]);
            // Only the number 1 means enabled. 0, 2 or any other value reads as false.
            link.IsEnabled = Convert.ToInt32(dr["IsEnabled"]) == 1;
            link.SortOrder = Convert.ToInt32(dr["SortOrder"]);
            return link;
        }

        public static ClubLinkCategory PopulateClubLinkCategoryFromIDataReader(IDataReader dr)
        {
            ClubLinkCategory category = new ClubLinkCategory();
            category.CategoryID = Convert.ToInt32(dr["CategoryID"]);
            category.ClubID = Convert.ToInt32(dr["ClubID"]);
            category.CategoryName = Convert.ToString(dr["CategoryName"]);
            category.Description = Convert.ToString(dr["Description"]);
            category.SortOrder = Convert.ToInt32(dr["SortOrder"]);
            return category;
        }

        #endregion

        #region Commended posts

        /// <summary>
        /// 推荐内容到圈子并加上圈子标签，返回推荐ID
        /// Commends an item to a club with the club's tags; returns the commendation's ID.
        /// </summary>
        public abstract int CreateCommendedPost(CommendedPost post, int[] tagIDs);

        public abstract void DeleteCommendedPosts(ApplicationType applicationType, int[] commendIDs);

        public abstract PagingDataSet<CommendedPost> GetCommendedPosts(CommendedPostQuery query);

        /// <summary>
        /// Leaves Tags as the empty list that the constructor created, so any tags must be added
        /// after this call.
        /// </summary>
        public static CommendedPost PopulateCommendedPostFromIDataReader(IDataReader dr)
        {
            CommendedPost post = new CommendedPost();
            // Clubs.CreateCommendedPost stores the ID that CreateCommendedPost returns in this
            // same property.
            post.CommendID = Convert.ToInt32(dr["CommendID"]);
            post.ClubID = Convert.ToInt32(dr["ClubID"]);
            post.ApplicationType = (ApplicationType)Convert.ToInt32(dr["ApplicationType"]);
            post.PostID = Convert.ToInt32(dr["PostID"]);
            post.SectionID = Convert.ToInt32(dr["SectionID"]);
            post.Subject = Convert.ToString(dr["Subject"]);
            post.AuthorUserID = Convert.ToInt32(dr["AuthorUserID"]);
            post.Author = Convert.ToString(dr["Author"]);
            post.CommenderUserID = Convert.ToInt32(dr["CommenderUserID"]);
            post.Commender = Convert.ToString(dr["Commender"]);
            post.CommendedDate = Convert.ToDateTime(dr["CommendedDate"]);
            return post;
        }

        #endregion
    }
}
