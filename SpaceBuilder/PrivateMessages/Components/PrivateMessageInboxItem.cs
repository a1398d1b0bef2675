/*
 * Holds one row of a user's inbox listing: the thread, its kind, the other party, the subject,
 * body and date of the thread's latest post, and whether the owner has read it.
 * PopulateInboxItemFromIDataReader fills it from a data reader row and maps the other party's
 * columns into the sender fields. The inbox paging query returns pages of these items.
 */
using System;

namespace SpaceBuilder.PrivateMessages.Components
{
    /// <summary>
    /// 收件箱中的一条消息：最近的一帖
    /// A message in an inbox: its latest post.
    /// </summary>
    [Serializable]
    public class PrivateMessageInboxItem
    {
        private int threadID;
        public int ThreadID
        {
            get { return threadID; }
            set { threadID = value; }
        }

        /// <summary>
        /// Starts as Outbox until a reader row sets the stored kind.
        /// </summary>
        private PrivateMessageType messageType = PrivateMessageType.Outbox;
        public PrivateMessageType MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }

        private string mostRecentPostSubject = string.Empty;
        public string MostRecentPostSubject
        {
            get { return mostRecentPostSubject; }
            set { mostRecentPostSubject = value; }
        }

        private string mostRecentPostBody = string.Empty;
        public string MostRecentPostBody
        {
            get { return mostRecentPostBody; }
            set { mostRecentPostBody = value; }
        }

        /// <summary>
        /// Holds the construction time until a reader row replaces it.
        /// </summary>
        private DateTime mostRecentPostDate = DateTime.Now;
        public DateTime MostRecentPostDate
        {
            get { return mostRecentPostDate; }
            set { mostRecentPostDate = value; }
        }

        private int senderUserID;
        /// <summary>
        /// 对方（发来消息或回复的人）
        /// The other side, who sent the message or the reply.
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

        /// <summary>
        /// True only when the stored IsRead column reads as 1; any other value leaves it false.
        /// </summary>
        private bool isRead;
        public bool IsRead
        {
            get { return isRead; }
            set { isRead = value; }
        }
    }
}
