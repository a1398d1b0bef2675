namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动的状态；同一值有几个名字，是各处调用的叫法
    /// An event's status; several names stand for one value, as the callers name it.
    /// </summary>
    public enum EventStatus
    {
        /// <summary>
        /// 查询时不限
        /// Any, in a query.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// 待审核
        /// Waiting for approval.
        /// </summary>
        Unapprove = 0,
        Created = Unapprove,

        /// <summary>
        /// 已发布，进行中
        /// Published, under way.
        /// </summary>
        Published = 1,
        Normal = Published,
        Approved = Published,
        Ongoing = Published,

        /// <summary>
        /// 已取消
        /// Cancelled.
        /// </summary>
        Canceled = 5,
        Cancel = Canceled,

        Deleted = 7,

        /// <summary>
        /// 已结束
        /// Finished.
        /// </summary>
        Finished = 9,
        Over = Finished,
        Closed = Finished
    }

    /// <summary>
    /// 活动的公开程度
    /// How open an event is.
    /// </summary>
    public enum SecrecyType
    {
        /// <summary>
        /// 查询时不限
        /// Any, in a query.
        /// </summary>
        All = -1,

        /// <summary>
        /// 公开：任何人都可以参加，无需批准
        /// Public: anyone may take part, without approval.
        /// </summary>
        Public = 0,

        /// <summary>
        /// 半公开：任何人都可以报名，但需要批准
        /// Half open: anyone may sign up, but needs approval.
        /// </summary>
        NeedApproval = 1,
        Secret = NeedApproval,
        Shared = NeedApproval,

        /// <summary>
        /// 私有：不对外显示，只有收到邀请的人可以参加
        /// Private: not listed; only those invited may take part.
        /// </summary>
        Private = 2,
        Secure = Private,
        PrivateEvent = Private,
        SecretEvent = Private,

        /// <summary>
        /// 圈子活动：只有圈子成员可以参加，无需批准
        /// A club's event: only the club's members may take part, without approval.
        /// </summary>
        Club = 3,
        Circle = Club,
        AllGroupMembers = Club
    }

    /// <summary>
    /// 活动列表的排序依据
    /// What a list of events is sorted by.
    /// </summary>
    public enum SortEventsBy
    {
        LastUpdatedDate = 0,
        DateLastUpdated = LastUpdatedDate,
        PublishDate = 1,
        MemberCount = 2,
        Attends = MemberCount,
        /// <summary>
        /// 按回复数；值与活动列表的排序下拉列表（3 评论数、4 浏览次数）一致
        /// By replies; the values match the events list's sort choice (3 replies, 4 views).
        /// </summary>
        ReplyCount = 3,
        BrowseCount = 4
    }

    /// <summary>
    /// 活动回复的类型
    /// The kind of a reply to an event.
    /// </summary>
    public enum EventReplyType
    {
        /// <summary>
        /// 活动本身的内容（发起人写的）
        /// The event's own text, which its sponsor wrote.
        /// </summary>
        Thread = 0,
        /// <summary>
        /// 报名
        /// Signing up.
        /// </summary>
        SignUp = 1,
        /// <summary>
        /// 留言
        /// A message.
        /// </summary>
        Feedback = 2,
        /// <summary>
        /// 上传照片
        /// An uploaded photo.
        /// </summary>
        UploadPhoto = 3,
        EventPictureMessage = UploadPhoto
    }

    /// <summary>
    /// 活动回复的状态
    /// The status of a reply to an event.
    /// </summary>
    public enum EventReplyStatus
    {
        WaitingForApproval = 0,
        Approved = 1,
        NotApproved = 2
    }

    /// <summary>
    /// 活动回复的排序依据
    /// What replies to events are sorted by.
    /// </summary>
    public enum SortEventPostsBy
    {
        /// <summary>
        /// 按最后更新（发表或状态改变）的时间
        /// By the last update: posting or a change of status.
        /// </summary>
        UpdateDate = 0
    }

    /// <summary>
    /// 删除活动类别的结果
    /// The result of deleting an event category.
    /// </summary>
    public enum DeleteEventCategoryStatus
    {
        Success = 0,
        /// <summary>
        /// 类别下还有活动，必须先移走
        /// Events remain under the category and must be taken away first.
        /// </summary>
        MustTakeAwayAllEvents = 1
    }
}
