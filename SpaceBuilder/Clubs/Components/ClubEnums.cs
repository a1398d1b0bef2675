namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子的公开程度；同一值有几个名字，是各处调用的叫法
    /// How open a club is; several names stand for one value, as the callers name it.
    /// </summary>
    public enum ClubSecrecyType
    {
        /// <summary>
        /// 查询时不限
        /// Any, in a query.
        /// </summary>
        ALL = -1,

        /// <summary>
        /// 公开：任何人可以浏览和加入
        /// Public: anyone may browse and join.
        /// </summary>
        Public = 0,
        Open = Public,
        PUBLIC = Public,
        InternetOpen = Public,
        PublicList = Public,

        /// <summary>
        /// 半公开：任何人可以浏览，加入需要批准
        /// Half open: anyone may browse; joining needs approval.
        /// </summary>
        HalfOpen = 1,
        PrivateList = HalfOpen,
        PublicUnListed = HalfOpen,

        /// <summary>
        /// 私密：只有成员可以浏览
        /// Private: only members may browse.
        /// </summary>
        Private = 2,
        Secret = Private,
        Hide = Private,
        OnlyMembersShow = Private
    }

    /// <summary>
    /// 圈子的状态
    /// A club's status.
    /// </summary>
    public enum ClubStatus
    {
        /// <summary>
        /// 查询时不限
        /// Any, in a query.
        /// </summary>
        ALL = -1,

        /// <summary>
        /// 已申请，等待批准（未处理）
        /// Requested, waiting for approval (not yet dealt with).
        /// </summary>
        Requested = 0,
        Created = Requested,
        UNDEFINED = Requested,

        Approved = 1,
        APPROVED = Approved,

        /// <summary>
        /// 未批准（ClubStatusDropDownList 的值 11）
        /// Not approved (value 11 of ClubStatusDropDownList).
        /// </summary>
        Unapproved = 11,
        UNAPPROVED = Unapproved,

        /// <summary>
        /// 封禁（ClubStatusDropDownList 的值 21）
        /// Locked, closed by the administrators (value 21 of ClubStatusDropDownList).
        /// </summary>
        Locked = 21,
        CLUB_CLOSED = Locked
    }

    /// <summary>
    /// 圈子作为论坛版块组的方式
    /// How a club shows as a group of forum sections.
    /// </summary>
    public enum ForumGroupOption
    {
        /// <summary>
        /// 不作为版块组：论坛只在圈子里
        /// Not a forum group: the club's forums stay in the club.
        /// </summary>
        None = 0,
        General = None,

        /// <summary>
        /// 仅显示为圈子：圈子的讨论区
        /// Shown only as a club: the club's discussions.
        /// </summary>
        ClubOnly = 1,
        OnlyForumGroup = ClubOnly,
        Club = ClubOnly,
        AutoForumGroup = ClubOnly,
        Discussions = ClubOnly,

        /// <summary>
        /// 显示为圈子及版块组
        /// Shown both as a club and as a group of forum sections.
        /// </summary>
        ClubForumSectionGroup = 2,
        ForumAndForumGroup = ClubForumSectionGroup,
        PrivateForum = ClubForumSectionGroup,
        ChannelDiscussions = ClubForumSectionGroup,

        /// <summary>
        /// 仅显示为论坛的版块组
        /// Shown only as a group of forum sections.
        /// </summary>
        ForumSectionGroup = 3,
        OnlyFroumGroupType = ForumSectionGroup,
        OpenForum = ForumSectionGroup,
        GrantForumGroup = ForumSectionGroup,
        OnlyForPosting = ForumSectionGroup
    }

    /// <summary>
    /// 圈子的排序依据
    /// What clubs are sorted by.
    /// </summary>
    public enum SortClubsBy
    {
        /// <summary>
        /// 热门：按每周访问数；圈子频道的菜单以 11 链接圈子排行
        /// Hot: by the week's visits; the clubs' channel menu links the club ranks with 11.
        /// </summary>
        Hot = 11,
        WeekHitTimes = Hot,
        WeeklyViews = Hot,

        CreatedDate = 1,
        DateCreatedDesc = CreatedDate,

        Points = 2,
        Credits = Points,

        MemberCount = 3,
        ClubCount = MemberCount,
        AscendingClubCount = MemberCount,

        EventCount = 4,
        PhotoCount = 5,
        PostCount = 6,
        BlogCount = 7,

        HitTimes = 8,
        TotalViews = HitTimes,

        /// <summary>
        /// 按成员加入圈子的时间（查询某个成员的圈子时）
        /// By when the member joined (in a query for a member's clubs).
        /// </summary>
        JoinedDate = 9
    }

    /// <summary>
    /// 圈子成员的角色
    /// A member's role in a club.
    /// </summary>
    public enum ClubRole
    {
        Undefined = 0,
        Member = 1,
        /// <summary>
        /// 助理：协助圈主管理圈子
        /// Assistant: helps the owner manage the club.
        /// </summary>
        Assistant = 2,
        /// <summary>
        /// 圈主
        /// The club's owner.
        /// </summary>
        Owner = 3
    }

    /// <summary>
    /// 圈子成员的状态
    /// A club member's status.
    /// </summary>
    public enum ClubMemberStatus
    {
        All = -1,
        /// <summary>
        /// 已申请，等待批准
        /// Applied, waiting for approval.
        /// </summary>
        Waiting = 0,
        Approved = 1
    }

    /// <summary>
    /// 圈子成员的排序依据
    /// What club members are sorted by.
    /// </summary>
    public enum SortClubMembersBy
    {
        JoinDate = 0,
        Username = 1,
        ClubRole = 2
    }

    /// <summary>
    /// 删除圈子类别的结果
    /// The result of deleting a club category.
    /// </summary>
    public enum DeleteClubCategoryStatus
    {
        Success = 0,
        /// <summary>
        /// 类别下还有圈子，不能删除
        /// Clubs remain under the category, so it is not deleted.
        /// </summary>
        TheSubordinateClubCountNoZero = 1
    }
}
