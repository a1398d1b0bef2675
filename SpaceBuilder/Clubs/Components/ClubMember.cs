using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子成员：用户在圈子中的角色和状态；按静态的 SortBy、SortOrder 排序
    /// A club member: a user's role and status in a club; sorted by the static SortBy and
    /// SortOrder, which a sort sets just before it runs.
    /// </summary>
    [Serializable]
    public class ClubMember : IComparable
    {
        #region 属性 Properties

        private int clubID = 0;
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
        }

        private int userID = 0;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private SpaceBuilder.Clubs.Components.ClubRole role = SpaceBuilder.Clubs.Components.ClubRole.Member;
        /// <summary>
        /// 成员在圈子中的角色
        /// The member's role in the club.
        /// </summary>
        public SpaceBuilder.Clubs.Components.ClubRole Role
        {
            get { return role; }
            set { role = value; }
        }

        /// <summary>
        /// 角色的名称
        /// The name of the member's role.
        /// </summary>
        public string ClubRole
        {
            get
            {
                switch (role)
                {
                    case SpaceBuilder.Clubs.Components.ClubRole.Owner:
                        return "圈主";
                    case SpaceBuilder.Clubs.Components.ClubRole.Assistant:
                        return "助理";
                    default:
                        return "成员";
                }
            }
        }

        private ClubMemberStatus status = ClubMemberStatus.Waiting;
        public ClubMemberStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        private DateTime joinDate = DateTime.Now;
        public DateTime JoinDate
        {
            get { return joinDate; }
            set { joinDate = value; }
        }

        private User user = null;
        /// <summary>
        /// 成员的用户资料
        /// The member's user account.
        /// </summary>
        public User User
        {
            get { return user; }
            set { user = value; }
        }

        public string Username
        {
            get { return user == null ? string.Empty : user.UserName; }
        }

        public string Nickname
        {
            get { return user == null ? string.Empty : user.DisplayName; }
        }

        public UserType UserType
        {
            get { return user == null ? UserType.Person : user.UserType; }
        }

        #endregion

        #region 排序 Sorting

        private static SortClubMembersBy sortBy = SortClubMembersBy.JoinDate;
        private static SortOrder sortOrder = SortOrder.Descending;

        /// <summary>
        /// 排序依据，所有成员共用，排序前设置
        /// What members are sorted by; shared by all members, so a sort sets it first.
        /// </summary>
        public static SortClubMembersBy SortBy
        {
            get { return sortBy; }
            set { sortBy = value; }
        }

        public static SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        public int CompareTo(object value)
        {
            ClubMember other = value as ClubMember;
            if (other == null)
                return 1;
            int result;
            switch (sortBy)
            {
                case SortClubMembersBy.Username:
                    result = string.Compare(Username, other.Username, StringComparison.OrdinalIgnoreCase);
                    break;
                case SortClubMembersBy.ClubRole:
                    result = role.CompareTo(other.role);
                    break;
                default:
                    result = joinDate.CompareTo(other.joinDate);
                    break;
            }
            return sortOrder == SortOrder.Descending ? -result : result;
        }

        #endregion
    }
}
