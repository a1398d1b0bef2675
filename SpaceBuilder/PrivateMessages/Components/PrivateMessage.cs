using System;
using System.Collections.Generic;

namespace SpaceBuilder.PrivateMessages.Components
{
    /// <summary>
    /// 短消息：发件人发给收件人的第一帖，和双方的回复
    /// A private message: the first post from its sender to its receiver, and the replies.
    /// </summary>
    [Serializable]
    public class PrivateMessage
    {
        private int threadID;
        public int ThreadID
        {
            get { return threadID; }
            set { threadID = value; }
        }

        private int postID;
        /// <summary>
        /// 第一帖的ID
        /// The first post's ID.
        /// </summary>
        public int PostID
        {
            get { return postID; }
            set { postID = value; }
        }

        private PrivateMessageType messageType = PrivateMessageType.Outbox;
        public PrivateMessageType MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }

        private int senderUserID;
        /// <summary>
        /// 发件人；-101 为系统，-102 为客服（后台）
        /// The sender; -101 is the system, -102 the site's service (the console).
        /// </summary>
        public int SenderUserID
        {
            get { return senderUserID; }
            set { senderUserID = value; }
        }

        private string sender = string.Empty;
        public string Sender
        {
            get { return sender; }
            set { sender = value; }
        }

        private int receiverUserID;
        public int ReceiverUserID
        {
            get { return receiverUserID; }
            set { receiverUserID = value; }
        }

        private string receiver = string.Empty;
        public string Receiver
        {
            get { return receiver; }
            set { receiver = value; }
        }

        private string subject = string.Empty;
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        private string body = string.Empty;
        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        private DateTime postDate = DateTime.Now;
        public DateTime PostDate
        {
            get { return postDate; }
            set { postDate = value; }
        }

        private int relativeItemID;
        /// <summary>
        /// 相关项（如举报中被举报的用户），没有时为0
        /// The item the message is about (the user reported, in a report); 0 for none.
        /// </summary>
        public int RelativeItemID
        {
            get { return relativeItemID; }
            set { relativeItemID = value; }
        }

        private string relativeItemName = string.Empty;
        public string RelativeItemName
        {
            get { return relativeItemName; }
            set { relativeItemName = value; }
        }

        private List<PrivateMessagePost> replies = new List<PrivateMessagePost>();
        /// <summary>
        /// 回复，按时间顺序（不含第一帖）
        /// The replies in time order, the first post apart.
        /// </summary>
        public List<PrivateMessagePost> Replies
        {
            get { return replies; }
            set { replies = value; }
        }
    }
}
