using System;
using System.Collections.Generic;
using TunyNet.Caching;
using TunyNet.Common;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Providers;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子成员的业务逻辑：加入、批准、角色、退出，以及判断用户在圈子中的身份
    /// The club members: joining, approval, roles and leaving, and who a user is in a club.
    /// </summary>
    public static class ClubMembers
    {
        private static readonly string CacheKey_Members = "ClubMembers:{0}";

        #region 加入、更新、退出 Join, update, leave

        /// <summary>
        /// 用户申请加入圈子：公开的圈子直接成为成员，其他圈子等待圈主批准；已是成员时不变
        /// The user applies to join the club: in a public club they are a member at once, in any
        /// other they wait for approval; nothing changes for a user already in the club.
        /// </summary>
        public static ClubMember CreateClubMember(int clubID, User user)
        {
            ClubMember member = GetClubMember(clubID, user.UserID);
            if (member != null)
                return member;
            Club club = Clubs.GetClub(clubID);
            if (club == null || user.IsAnonymous)
                return null;

            member = new ClubMember();
            member.ClubID = clubID;
            member.UserID = user.UserID;
            member.User = user;
            member.Role = ClubRole.Member;
            member.Status = club.Secrecy == ClubSecrecyType.Public ? ClubMemberStatus.Approved : ClubMemberStatus.Waiting;
            ClubDataProvider.Instance().CreateUpdateDeleteClubMember(member, DataProviderAction.Create);
            RemoveCache(clubID);
            return member;
        }

        /// <summary>
        /// 保存成员的角色和状态（批准申请、设为助理）
        /// Stores a member's role and status, to approve an application or make an assistant.
        /// </summary>
        public static void UpdateClubMember(ClubMember member)
        {
            ClubDataProvider.Instance().CreateUpdateDeleteClubMember(member, DataProviderAction.Update);
            RemoveCache(member.ClubID);
        }

        /// <summary>
        /// 成员退出或被移出圈子（圈主不能退出）
        /// A member leaves or is removed from the club; the owner can't leave.
        /// </summary>
        public static void DeleteClubMember(int clubID, int userID)
        {
            ClubMember member = GetClubMember(clubID, userID);
            if (member == null || member.Role == ClubRole.Owner)
                return;
            ClubDataProvider.Instance().CreateUpdateDeleteClubMember(member, DataProviderAction.Delete);
            RemoveCache(clubID);
        }

        #endregion

        #region 读取 Reading

        /// <summary>
        /// 圈子的全部成员，含等待批准的
        /// All the club's members, those waiting for approval too.
        /// </summary>
        private static List<ClubMember> GetAllClubMembers(int clubID)
        {
            string cacheKey = string.Format(CacheKey_Members, clubID);
            List<ClubMember> members = WebCache.Get(cacheKey) as List<ClubMember>;
            if (members == null)
            {
                members = ClubDataProvider.Instance().GetClubMembers(clubID);
                WebCache.Insert(cacheKey, members, WebCache.MinuteFactor * 3);
            }
            return members;
        }

        /// <summary>
        /// 用户在圈子中的成员记录，不是成员也未申请时返回null
        /// The user's membership of the club, or null when they neither are in it nor applied.
        /// </summary>
        public static ClubMember GetClubMember(int clubID, int userID)
        {
            return GetAllClubMembers(clubID).Find(m => m.UserID == userID);
        }

        public static ClubMember GetClubOwner(int clubID)
        {
            return GetAllClubMembers(clubID).Find(m => m.Role == ClubRole.Owner);
        }

        /// <summary>
        /// 已批准的成员（含圈主和助理）
        /// The approved members, the owner and assistants too.
        /// </summary>
        public static List<ClubMember> GetApprovedClubMembers(int clubID)
        {
            return GetAllClubMembers(clubID).FindAll(m => m.Status == ClubMemberStatus.Approved);
        }

        public static List<ClubMember> GetClubAssistants(int clubID)
        {
            return GetAllClubMembers(clubID).FindAll(m => m.Status == ClubMemberStatus.Approved && m.Role == ClubRole.Assistant);
        }

        /// <summary>
        /// 按条件列出圈子的成员，排序并分页
        /// The club's members that meet the query, sorted and paged.
        /// </summary>
        public static PagingDataSet<ClubMember> GetClubMembers(ClubMemberQuery query)
        {
            return ClubDataProvider.Instance().GetClubMembers(query);
        }

        #endregion

        #region 身份 Who the user is

        public static bool IsClubOwner(User user, int clubID)
        {
            return HasRole(user, clubID, ClubRole.Owner);
        }

        /// <summary>
        /// 是否圈子的助理（圈主也算）
        /// Whether the user is an assistant of the club; the owner counts as one.
        /// </summary>
        public static bool IsClubAssistant(User user, int clubID)
        {
            return HasRole(user, clubID, ClubRole.Assistant);
        }

        /// <summary>
        /// 是否圈子已批准的成员（任何角色）
        /// Whether the user is an approved member of the club, in any role.
        /// </summary>
        public static bool IsClubMember(User user, int clubID)
        {
            return HasRole(user, clubID, ClubRole.Member);
        }

        private static bool HasRole(User user, int clubID, ClubRole role)
        {
            if (user == null || user.IsAnonymous)
                return false;
            ClubMember member = GetClubMember(clubID, user.UserID);
            return member != null && member.Status == ClubMemberStatus.Approved && member.Role >= role;
        }

        #endregion

        internal static void RemoveCache(int clubID)
        {
            WebCache.Remove(string.Format(CacheKey_Members, clubID));
        }
    }
}
