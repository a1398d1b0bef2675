using System;
using System.Collections.Generic;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动：时间、地点、公开程度和报名
    /// An event: its time, place, openness and sign-ups.
    /// </summary>
    [Serializable]
    public class EventThread
    {
        #region 属性 Properties

        private int eventID = 0;
        public int EventID
        {
            get { return eventID; }
            set { eventID = value; }
        }

        private string eventName = string.Empty;
        public string EventName
        {
            get { return eventName; }
            set { eventName = value; }
        }

        private int userID = 0;
        /// <summary>
        /// 发起人的用户ID
        /// The sponsor's UserID.
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private string sponsor = string.Empty;
        /// <summary>
        /// 发起人的显示名
        /// The sponsor's display name.
        /// </summary>
        public string Sponsor
        {
            get { return sponsor; }
            set { sponsor = value; }
        }

        private int categoryID = 0;
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        private int areaID = 0;
        public int AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        private int clubID = 0;
        /// <summary>
        /// 圈子活动所属的圈子，不是圈子活动时为0
        /// The club of a club's event; 0 for others.
        /// </summary>
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
        }

        private SecrecyType secrecyType = SecrecyType.Public;
        public SecrecyType SecrecyType
        {
            get { return secrecyType; }
            set { secrecyType = value; }
        }

        private EventStatus status = EventStatus.Published;
        public EventStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        private DateTime startTime = DateTime.Now;
        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        private DateTime endTime = DateTime.Now;
        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        private DateTime signEndTime = DateTime.Now;
        /// <summary>
        /// 报名截止时间
        /// When signing up closes.
        /// </summary>
        public DateTime SignEndTime
        {
            get { return signEndTime; }
            set { signEndTime = value; }
        }

        private int memberCountLimit = 0;
        /// <summary>
        /// 人数上限，0为不限
        /// The most members; 0 for no limit.
        /// </summary>
        public int MemberCountLimit
        {
            get { return memberCountLimit; }
            set { memberCountLimit = value; }
        }

        private bool allowPartner = true;
        /// <summary>
        /// 是否允许携伴
        /// Whether members may bring companions.
        /// </summary>
        public bool AllowPartner
        {
            get { return allowPartner; }
            set { allowPartner = value; }
        }

        private string logoUrl = string.Empty;
        /// <summary>
        /// 活动标志的文件名，相对于 EventAttachmentSettings.FileSystemStorageLocation
        /// The logo's file name in EventAttachmentSettings.FileSystemStorageLocation.
        /// </summary>
        public string LogoUrl
        {
            get { return logoUrl; }
            set { logoUrl = value; }
        }

        private bool isEssential = false;
        /// <summary>
        /// 是否精华活动
        /// Whether the event is marked essential.
        /// </summary>
        public bool IsEssential
        {
            get { return isEssential; }
            set { isEssential = value; }
        }

        private int memberCount = 0;
        /// <summary>
        /// 已批准的报名数
        /// The count of approved sign-ups.
        /// </summary>
        public int MemberCount
        {
            get { return memberCount; }
            set { memberCount = value; }
        }

        private int replyCount = 0;
        public int ReplyCount
        {
            get { return replyCount; }
            set { replyCount = value; }
        }

        private int totalViews = 0;
        public int TotalViews
        {
            get { return totalViews; }
            set { totalViews = value; }
        }

        private int points = 0;
        public int Points
        {
            get { return points; }
            set { points = value; }
        }

        private DateTime publishDate = DateTime.Now;
        public DateTime PublishDate
        {
            get { return publishDate; }
            set { publishDate = value; }
        }

        private DateTime lastUpdatedDate = DateTime.Now;
        public DateTime LastUpdatedDate
        {
            get { return lastUpdatedDate; }
            set { lastUpdatedDate = value; }
        }

        private EventPost threadPost = new EventPost();
        /// <summary>
        /// 活动本身的内容：正文、地址、费用、联系方式
        /// The event's own text: its body, address, charge and contacts.
        /// </summary>
        public EventPost ThreadPost
        {
            get { return threadPost; }
            set { threadPost = value; }
        }

        private List<EventPost> replies = new List<EventPost>();
        /// <summary>
        /// 活动的回复（读取单个活动时才有）
        /// The event's replies, read with a single event.
        /// </summary>
        public List<EventPost> Replies
        {
            get { return replies; }
            set { replies = value; }
        }

        #endregion

        #region 派生的属性 Derived properties

        public bool HasLogo
        {
            get { return !string.IsNullOrEmpty(logoUrl); }
        }

        /// <summary>
        /// 状态的说明文字
        /// The words for the event's status.
        /// </summary>
        public string StatusText
        {
            get
            {
                switch (status)
                {
                    case EventStatus.Unapprove:
                        return "待审核";
                    case EventStatus.Published:
                        return "进行中";
                    case EventStatus.Canceled:
                        return "已取消";
                    case EventStatus.Deleted:
                        return "已删除";
                    case EventStatus.Finished:
                        return "已结束";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// 公开程度的说明文字
        /// The words for how open the event is.
        /// </summary>
        public string SecrecyTypeText
        {
            get
            {
                switch (secrecyType)
                {
                    case SecrecyType.NeedApproval:
                        return "半公开";
                    case SecrecyType.Private:
                        return "私有";
                    case SecrecyType.Club:
                        return "圈子活动";
                    default:
                        return "公开";
                }
            }
        }

        #endregion

        #region 规则 Rules

        /// <summary>
        /// 用户是否活动的成员：发起人，或报名已被批准的人；圈子活动的成员是圈子的成员
        /// Whether the user is a member of the event: its sponsor, or one whose sign-up was
        /// approved; a club's event has the club's members.
        /// </summary>
        public bool IsEventMember(int userID)
        {
            if (userID <= 0)
                return false;
            if (userID == this.userID)
                return true;
            if (secrecyType == SecrecyType.Club)
                return ClubMembers.IsClubMember(Users.GetUser(userID, true), clubID);
            return replies.Exists(p => p.ReplierUserID == userID && p.ReplyType == EventReplyType.SignUp && p.ReplyStatus == EventReplyStatus.Approved);
        }

        /// <summary>
        /// 用户能否报名：已登录，活动进行中且未过报名截止时间，人数未满，还没有报名；私有活动要邀请，圈子活动的成员就是圈子成员，不用报名
        /// Whether the user may sign up: signed in, the event under way and its sign-up not closed,
        /// not full, and no sign-up of theirs yet; a private event needs an invitation, and a
        /// club's event takes no sign-ups: its members are the club's.
        /// </summary>
        public bool AllowSignUp(User user)
        {
            if (user == null || user.IsAnonymous || user.UserID == userID)
                return false;
            if (status != EventStatus.Published || signEndTime < DateTime.Now)
                return false;
            if (memberCountLimit > 0 && memberCount >= memberCountLimit)
                return false;
            if (replies.Exists(p => p.ReplierUserID == user.UserID && p.ReplyType == EventReplyType.SignUp))
                return false;
            switch (secrecyType)
            {
                case SecrecyType.Private:
                case SecrecyType.Club:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// 用户能否编辑活动：发起人或活动管理员
        /// Whether the user may edit the event: its sponsor or an event administrator.
        /// </summary>
        public bool AllowEdit(User user)
        {
            return user != null && !user.IsAnonymous && (user.UserID == userID || user.IsEventAdministrator);
        }

        #endregion
    }
}
