/*
 * Holds one reply to an event as a plain serializable record. Every field starts with a usable
 * default (empty strings, zero IDs, the Feedback type, the Approved status and the current time),
 * so a fresh instance never returns a null string. The one computed member, ReplyStatusText, turns
 * the status into its display words.
 */
using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动的回复（报名、留言、照片），也保存活动本身的内容
    /// A reply to an event (a sign-up, a message or a photo); the event's own text is kept as one
    /// too.
    /// </summary>
    [Serializable]
    public class EventPost
    {
        #region 属性 Properties

        private int postID = 0;
        public int PostID
        {
            get { return postID; }
            set { postID = value; }
        }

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

        /// <summary>
        /// Starts as Feedback, a plain message; a sign-up, a photo or the event's own text must set
        /// this explicitly.
        /// </summary>
        private EventReplyType replyType = EventReplyType.Feedback;
        public EventReplyType ReplyType
        {
            get { return replyType; }
            set { replyType = value; }
        }

        /// <summary>
        /// Starts as Approved, so a post counts as approved unless the caller sets
        /// WaitingForApproval or NotApproved.
        /// </summary>
        private EventReplyStatus replyStatus = EventReplyStatus.Approved;
        public EventReplyStatus ReplyStatus
        {
            get { return replyStatus; }
            set { replyStatus = value; }
        }

        /// <summary>
        /// Pairs with Replier: this field holds the ID, and Replier holds the name shown for that
        /// user.
        /// </summary>
        private int replierUserID = 0;
        public int ReplierUserID
        {
            get { return replierUserID; }
            set { replierUserID = value; }
        }

        private string replier = string.Empty;
        /// <summary>
        /// 回复者的显示名
        /// The replier's display name.
        /// </summary>
        public string Replier
        {
            get { return replier; }
            set { replier = value; }
        }

        private string body = string.Empty;
        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        /// <summary>
        /// Starts as NotSet; the rest of the sign-up details (OtherActorCount, LinkTel, Email,
        /// Address) likewise start empty or zero.
        /// </summary>
        private Gender gender = Gender.NotSet;
        public Gender Gender
        {
            get { return gender; }
            set { gender = value; }
        }

        /// <summary>
        /// 0 means the person signing up comes alone; for example, 2 means three people in all.
        /// </summary>
        private int otherActorCount = 0;
        /// <summary>
        /// 报名者带来的同伴数
        /// How many companions the one who signs up brings.
        /// </summary>
        public int OtherActorCount
        {
            get { return otherActorCount; }
            set { otherActorCount = value; }
        }

        private string linkTel = string.Empty;
        public string LinkTel
        {
            get { return linkTel; }
            set { linkTel = value; }
        }

        private string email = string.Empty;
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        private string address = string.Empty;
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        private string charge = string.Empty;
        /// <summary>
        /// 活动的费用（活动本身的内容）
        /// The event's charge, in the event's own text.
        /// </summary>
        public string Charge
        {
            get { return charge; }
            set { charge = value; }
        }

        private string clubName = string.Empty;
        /// <summary>
        /// 活动所属圈子的名称（活动本身的内容）
        /// The name of the event's club, in the event's own text.
        /// </summary>
        public string ClubName
        {
            get { return clubName; }
            set { clubName = value; }
        }

        private EventPostAttachment attachment = null;
        /// <summary>
        /// 上传的照片，没有时为null
        /// The uploaded photo, or null.
        /// </summary>
        public EventPostAttachment Attachment
        {
            get { return attachment; }
            set { attachment = value; }
        }

        /// <summary>
        /// Filled with the server's local time when the object is built; a loaded post is expected
        /// to overwrite it.
        /// </summary>
        private DateTime createDate = DateTime.Now;
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Reads DateTime.Now separately from CreateDate, so on a new object the two values may
        /// differ by a few ticks.
        /// </summary>
        private DateTime updateDate = DateTime.Now;
        public DateTime UpdateDate
        {
            get { return updateDate; }
            set { updateDate = value; }
        }

        #endregion

        /// <summary>
        /// 回复状态的说明文字
        /// The words for the reply's status.
        /// </summary>
        public string ReplyStatusText
        {
            get
            {
                // Switches on the field rather than the ReplyStatus property; both read the same
                // value.
                switch (replyStatus)
                {
                    case EventReplyStatus.WaitingForApproval:
                        return "等待批准";
                    case EventReplyStatus.NotApproved:
                        return "未批准";
                    // Covers Approved and also any value outside the enum. For example,
                    // (EventReplyStatus)5 still shows as approved.
                    default:
                        return "已批准";
                }
            }
        }
    }
}
