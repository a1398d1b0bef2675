/*
 * Holds one row of a user's outbox listing: the thread, its kind, the other party it went to, and
 * the subject, body and date of the thread's latest post. PopulateOutboxItemFromIDataReader fills
 * it from the same column names the inbox uses and puts the other party into the receiver fields.
 * Unlike the inbox row, it keeps no read flag.
 */
using System;

namespace SpaceBuilder.PrivateMessages.Components
{
    /// <summary>
    /// 发件箱中的一条消息：最近的一帖
    /// A message in an outbox: its latest post.
    /// </summary>
    [Serializable]
    public class PrivateMessageOutboxItem
    {
        private int threadID;
        public int ThreadID
        {
            get { return threadID; }
            set { threadID = value; }
        }

        /// <summary>
        /// Defaults to Outbox until a reader row sets the stored kind.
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

        private int receiverUserID;
        /// <summary>
        /// 对方（消息发给的人）
        /// The other side, to whom the message went.
        /// </summary>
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
    }
}
