/*
 * Defines the storage operations that the static PrivateMessages facade calls to send, reply, read
 * and manage boxes, and chooses one concrete implementation at startup from the global
 * configuration. A single shared instance is built once, in the static constructor, and every call
 * to Instance returns that same object. Subclasses implement the abstract operations. The static
 * Populate helpers turn a data reader's current row into message, post and box-item objects, so
 * every implementation must return the column names these helpers read.
 */
using System;
using System.Data;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using SpaceBuilder.PrivateMessages.Components;

namespace SpaceBuilder.PrivateMessages.Providers
{
    /// <summary>
    /// 短消息的数据提供者
    /// Abstract data access for private messages.
    /// </summary>
    public abstract class PrivateMessageDataProvider
    {
        #region Instance

        /// <summary>
        /// Key under which the configuration's provider list holds the entry that names the
        /// concrete type to build.
        /// </summary>
        public static readonly string PrivateMessageDataProviderName = "PrivateMessageDataProvider";

        private static PrivateMessageDataProvider _defaultInstance = null;

        /// <summary>
        /// Runs once, before the class is first used, so the configuration is read a single time;
        /// the as-cast leaves the instance null if the created object is not a
        /// PrivateMessageDataProvider.
        /// </summary>
        static PrivateMessageDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider provider = (Provider)config.Providers[PrivateMessageDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(provider) as PrivateMessageDataProvider;
        }

        /// <summary>
        /// Returns the instance built by the static constructor; callers never get a fresh object.
        /// </summary>
        public static PrivateMessageDataProvider Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region Messages

        /// <summary>
        /// 保存新消息和它的第一帖，设置 ThreadID 和 PostID
        /// Stores a new message and its first post, and sets its ThreadID and PostID.
        /// </summary>
        public abstract void CreateMessage(PrivateMessage message);

        /// <summary>
        /// 保存回复，设置 PostID
        /// Stores a reply and sets its PostID.
        /// </summary>
        public abstract void ReplyMessage(PrivateMessagePost post);

        /// <summary>
        /// As the facade states, this returns null when the thread does not exist; Replies are
        /// filled only when includeReplies is true.
        /// </summary>
        public abstract PrivateMessage GetMessage(int threadID, bool includeReplies);

        #endregion

        #region Boxes

        public abstract PagingDataSet<PrivateMessageInboxItem> GetInbox(PrivateMessageInboxItemQuery query);

        public abstract PagingDataSet<PrivateMessageOutboxItem> GetOutbox(PrivateMessageOutboxItemQuery query);

        public abstract int GetNoReadCount(int userID);

        /// <summary>
        /// Marks the thread read or unread in the given user's inbox.
        /// </summary>
        public abstract void SetReadFlag(int userID, int threadID, bool isRead);

        /// <summary>
        /// 从收件箱（inbox）或发件箱删除消息
        /// Deletes a message from the inbox (inbox) or the outbox.
        /// </summary>
        public abstract void DeleteFromBox(int userID, int threadID, bool inbox);

        #endregion

        #region Populate

        /// <summary>
        /// Reads the current row of an open reader without advancing it; the numeric and date
        /// columns must hold values, since Convert throws on DBNull, while null text columns become
        /// empty strings.
        /// </summary>
        public static PrivateMessagePost PopulatePostFromIDataReader(IDataReader dr)
        {
            PrivateMessagePost post = new PrivateMessagePost();
            post.PostID = Convert.ToInt32(dr["PostID"]);
            post.ThreadID = Convert.ToInt32(dr["ThreadID"]);
            post.ParentPostID = Convert.ToInt32(dr["ParentPostID"]);
            post.UserID = Convert.ToInt32(dr["UserID"]);
            post.Author = Convert.ToString(dr["Author"]);
            post.Subject = Convert.ToString(dr["Subject"]);
            post.Body = Convert.ToString(dr["Body"]);
            post.PostDate = Convert.ToDateTime(dr["PostDate"]);
            return post;
        }

        /// <summary>
        /// Fills the header and first post of a message but leaves Replies empty; GetMessage adds
        /// the replies from a later result set. The MessageType cast accepts any integer, even one
        /// that no enum member names.
        /// </summary>
        public static PrivateMessage PopulateMessageFromIDataReader(IDataReader dr)
        {
            PrivateMessage message = new PrivateMessage();
            message.ThreadID = Convert.ToInt32(dr["ThreadID"]);
            message.PostID = Convert.ToInt32(dr["PostID"]);
            message.MessageType = (PrivateMessageType)Convert.ToInt32(dr["MessageType"]);
            message.SenderUserID = Convert.ToInt32(dr["SenderUserID"]);
            message.Sender = Convert.ToString(dr["Sender"]);
            message.ReceiverUserID = Convert.ToInt32(dr["ReceiverUserID"]);
            message.Receiver = Convert.ToString(dr["Receiver"]);
            message.Subject = Convert.ToString(dr["Subject"]);
            message.Body = Convert.ToString(dr["Body"]);
            message.PostDate = Convert.ToDateTime(dr["PostDate"]);
            message.RelativeItemID = Convert.ToInt32(dr["RelativeItemID"]);
            message.RelativeItemName = Convert.ToString(dr["RelativeItemName"]);
            return message;
        }

        /// <summary>
        /// 信箱中的一条消息：类型、对方和最近的一帖
        /// A message in a box: its kind, the other side and its latest post.
        /// </summary>
        public static PrivateMessageInboxItem PopulateInboxItemFromIDataReader(IDataReader dr)
        {
            PrivateMessageInboxItem item = new PrivateMessageInboxItem();
            item.ThreadID = Convert.ToInt32(dr["ThreadID"]);
            item.MessageType = (PrivateMessageType)Convert.ToInt32(dr["MessageType"]);
            // The query returns the other party under the neutral columns OtherUserID and Other;
            // in an inbox that party is the sender.
            item.SenderUserID = Convert.ToInt32(dr["OtherUserID"]);
            item.Sender = Convert.ToString(dr["Other"]);
            item.MostRecentPostSubject = Convert.ToString(dr["MostRecentPostSubject"]);
            item.MostRecentPostBody = Convert.ToString(dr["MostRecentPostBody"]);
            item.MostRecentPostDate = Convert.ToDateTime(dr["MostRecentPostDate"]);
            item.IsRead = Convert.ToInt32(dr["IsRead"]) == 1;
            return item;
        }

        public static PrivateMessageOutboxItem PopulateOutboxItemFromIDataReader(IDataReader dr)
        {
            PrivateMessageOutboxItem item = new PrivateMessageOutboxItem();
            item.ThreadID = Convert.ToInt32(dr["ThreadID"]);
            item.MessageType = (PrivateMessageType)Convert.ToInt32(dr["MessageType"]);
            // Reads the same neutral columns as the inbox, here as the receiver, so one box query
            // can serve both boxes.
            item.ReceiverUserID = Convert.ToInt32(dr["OtherUserID"]);
            item.Receiver = Convert.ToString(dr["Other"]);
            item.MostRecentPostSubject = Convert.ToString(dr["MostRecentPostSubject"]);
            item.MostRecentPostBody = Convert.ToString(dr["MostRecentPostBody"]);
            item.MostRecentPostDate = Convert.ToDateTime(dr["MostRecentPostDate"]);
            return item;
        }

        #endregion
    }
}
