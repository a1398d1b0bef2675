using System;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.PrivateMessages.Providers;

namespace SpaceBuilder.PrivateMessages.Components
{
    /// <summary>
    /// 短消息：发送、回复、收件箱和发件箱
    /// Private messages: sending, replies, inboxes and outboxes.
    /// </summary>
    public static class PrivateMessages
    {
        /// <summary>
        /// 系统的用户ID
        /// The system's user ID.
        /// </summary>
        public static readonly int SystemUserID = -101;

        /// <summary>
        /// 客服（后台）的用户ID
        /// The user ID of the site's service, the console.
        /// </summary>
        public static readonly int ServiceUserID = -102;

        /// <summary>
        /// 用户ID的显示名称：系统、客服或用户的显示名
        /// The name shown for a user ID: the system, the service, or the user's display name.
        /// </summary>
        private static string GetDisplayName(int userID)
        {
            if (userID == SystemUserID)
                return "系统";
            if (userID == ServiceUserID)
                return "客服";
            User user = Users.GetUser(userID, true);
            return user == null ? string.Empty : user.DisplayName;
        }

        #region 发送和回复 Sending and replies

        /// <summary>
        /// 发送消息：消息进入收件人的收件箱和发件人的发件箱；没有给出的名称按用户ID填写
        /// Sends a message into the receiver's inbox and the sender's outbox; names not given
        /// are filled in from the user IDs.
        /// </summary>
        public static PrivateMessage SendMessage(PrivateMessage message)
        {
            if (string.IsNullOrEmpty(message.Sender))
                message.Sender = GetDisplayName(message.SenderUserID);
            if (string.IsNullOrEmpty(message.Receiver))
                message.Receiver = GetDisplayName(message.ReceiverUserID);
            PrivateMessageDataProvider.Instance().CreateMessage(message);
            return message;
        }

        /// <summary>
        /// 回复消息：消息回到对方的收件箱（未读），进入回复者的发件箱
        /// Replies to a message: it goes back to the other side's inbox, unread, and into the
        /// replier's outbox.
        /// </summary>
        public static void ReplyMessage(PrivateMessagePost post, PrivateMessage message)
        {
            post.ThreadID = message.ThreadID;
            if (string.IsNullOrEmpty(post.Author))
                post.Author = GetDisplayName(post.UserID);
            PrivateMessageDataProvider.Instance().ReplyMessage(post);
        }

        #endregion

        #region 读取 Reading

        /// <summary>
        /// 获取消息，includeReplies 时带上回复；没有时返回null
        /// The message, with its replies when includeReplies; null when there is none.
        /// </summary>
        public static PrivateMessage GetPrivateMessage(int threadID, bool includeReplies)
        {
            return PrivateMessageDataProvider.Instance().GetMessage(threadID, includeReplies);
        }

        /// <summary>
        /// 收件箱中的消息，最近的在前，分页
        /// A page of the messages in an inbox, the latest first.
        /// </summary>
        public static PagingDataSet<PrivateMessageInboxItem> GetPrivateMessagesFromInbox(PrivateMessageInboxItemQuery query)
        {
            return PrivateMessageDataProvider.Instance().GetInbox(query);
        }

        /// <summary>
        /// 发件箱中的消息，最近的在前，分页
        /// A page of the messages in an outbox, the latest first.
        /// </summary>
        public static PagingDataSet<PrivateMessageOutboxItem> GetPrivateMessagesFromOutbox(PrivateMessageOutboxItemQuery query)
        {
            return PrivateMessageDataProvider.Instance().GetOutbox(query);
        }

        /// <summary>
        /// 收件箱中未读消息的数目
        /// How many messages in the inbox are unread.
        /// </summary>
        public static int GetNoReadCount(int userID)
        {
            return PrivateMessageDataProvider.Instance().GetNoReadCount(userID);
        }

        #endregion

        #region 信箱 Boxes

        /// <summary>
        /// 标记收件箱中的消息已读或未读
        /// Marks a message of the inbox read or unread.
        /// </summary>
        public static void SetReadFlag(int userID, int threadID, bool isRead)
        {
            PrivateMessageDataProvider.Instance().SetReadFlag(userID, threadID, isRead);
        }

        /// <summary>
        /// 从收件箱删除消息；双方都删除后消息不再保存
        /// Deletes a message from the inbox; once both sides have, the message is gone.
        /// </summary>
        public static void DeletePrivateMessageFromInbox(int userID, int threadID)
        {
            PrivateMessageDataProvider.Instance().DeleteFromBox(userID, threadID, true);
        }

        /// <summary>
        /// 从发件箱删除消息；双方都删除后消息不再保存
        /// Deletes a message from the outbox; once both sides have, the message is gone.
        /// </summary>
        public static void DeletePrivateMessageFromOutbox(int userID, int threadID)
        {
            PrivateMessageDataProvider.Instance().DeleteFromBox(userID, threadID, false);
        }

        #endregion
    }
}
