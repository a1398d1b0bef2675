using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子成员列表的查询条件
    /// The conditions of a list of a club's members.
    /// </summary>
    public class ClubMemberQuery
    {
        public int ClubID = -1;
        public ClubMemberStatus Status = ClubMemberStatus.Approved;
        public SortClubMembersBy SortBy = SortClubMembersBy.JoinDate;
        public SortOrder SortOrder = SortOrder.Descending;
        public int PageSize = 20;
        public int PageIndex = 0;
    }
}
