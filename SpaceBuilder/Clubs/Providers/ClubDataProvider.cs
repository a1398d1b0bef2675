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

        public static readonly string ClubDataProviderName = "ClubDataProvider";

        private static ClubDataProvider _defaultInstance = null;

        static ClubDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider clubDataProvider = (Provider)config.Providers[ClubDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(clubDataProvider) as ClubDataProvider;
        }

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

        public abstract PagingDataSet<Club> GetClubs(ClubQuery query);

        public abstract List<Club> GetForumGroups(bool includeClubForumGroups);

        #endregion

        #region Members

        public abstract void CreateUpdateDeleteClubMember(ClubMember member, DataProviderAction action);

        /// <summary>
        /// 圈子的全部成员，含等待批准的
        /// All the club's members, those waiting for approval too.
        /// </summary>
        public abstract List<ClubMember> GetClubMembers(int clubID);

        public abstract PagingDataSet<ClubMember> GetClubMembers(ClubMemberQuery query);

        #endregion

        #region Categories

        public abstract DeleteClubCategoryStatus CreateUpdateDeleteClubCategory(ClubCategory category, DataProviderAction action);

        /// <summary>
        /// 全部类别，按树的顺序
        /// All the categories, in tree order.
        /// </summary>
        public abstract List<ClubCategory> GetClubCategories();

        #endregion

        #region Populate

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
            member.User = CommonDataProvider.PopulateUserFromIDataReader(dr);
            return member;
        }

        public static ClubCategory PopulateClubCategoryFromIDataReader(IDataReader dr)
        {
            ClubCategory category = new ClubCategory();
            category.CategoryID = Convert.ToInt32(dr["CategoryID"]);
            category.ParentID = Convert.ToInt32(dr["ParentID"]);
            category.CategoryName = Convert.ToString(dr["CategoryName"]);
            category.Depth = Convert.ToInt32(dr["Depth"]);
            category.DisplayOrder = Convert.ToInt32(dr["DisplayOrder"]);
            category.CumulateClubCount = Convert.ToInt32(dr["CumulateClubCount"]);
            return category;
        }

        #endregion
    }
}
