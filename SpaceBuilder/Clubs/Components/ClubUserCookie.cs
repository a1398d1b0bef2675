using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 用户在圈子页面中的选择（成员列表的排序）
    /// A user's choices in the clubs' pages: how the members list is sorted.
    /// </summary>
    public class ClubUserCookie : UserCookie
    {
        public ClubUserCookie(User user)
            : base(user)
        {
        }

        /// <summary>
        /// 成员列表的排序依据，没有设置时按加入时间
        /// What the members list is sorted by; by joining date when not set.
        /// </summary>
        public SortClubMembersBy ClubMemberSortBy
        {
            get
            {
                int value;
                if (int.TryParse(userCookie["ClubMemberSortBy"], out value) && Enum.IsDefined(typeof(SortClubMembersBy), value))
                    return (SortClubMembersBy)value;
                return SortClubMembersBy.JoinDate;
            }
            set
            {
                userCookie["ClubMemberSortBy"] = ((int)value).ToString();
                WriteCookie();
            }
        }

        /// <summary>
        /// 成员列表的排列顺序，没有设置时为降序
        /// The members list's order; descending when not set.
        /// </summary>
        public SortOrder ClubMemberSortOrder
        {
            get
            {
                return userCookie["ClubMemberSortOrder"] == ((int)SortOrder.Ascending).ToString() ? SortOrder.Ascending : SortOrder.Descending;
            }
            set
            {
                userCookie["ClubMemberSortOrder"] = ((int)value).ToString();
                WriteCookie();
            }
        }
    }
}
