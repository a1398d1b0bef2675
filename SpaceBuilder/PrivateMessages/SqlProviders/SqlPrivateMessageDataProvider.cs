/*
 * Implements private-message storage on SQL Server by calling one stored procedure per operation,
 * each named under the configured database owner. Every method opens its own connection inside a
 * using block, sends typed parameters, and copies output parameters such as new IDs, total counts
 * or the unread count back into the caller's objects or return value. Reading a single message
 * uses two result sets, the header and then the replies. Both box listings share one paging
 * routine that differs only in the inbox flag and in how each row becomes an item.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.PrivateMessages.Components;
using SpaceBuilder.PrivateMessages.Providers;

namespace SpaceBuilder.PrivateMessages.SqlProviders
{
    /// <summary>
    /// SQL Server 上的短消息数据
    /// The private messages' data in SQL Server.
    /// </summary>
    public sealed class SqlPrivateMessageDataProvider : PrivateMessageDataProvider
    {
        #region Construction

        /// <summary>
        /// Prefix placed before every procedure name; the constructor always replaces the dbo
        /// default.
        /// </summary>
        private string databaseOwner = "dbo";
        private string connectionString = null;

        public SqlPrivateMessageDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Builds the connection but does not open it; a connection string that the SqlConnection
        /// constructor rejects is rethrown as a configuration error, while failures at Open are not
        /// wrapped.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        private SqlCommand StoredProcedure(string name, SqlConnection connection)
        {
            // With owner dbo, the name wl_PrivateMessage_Create becomes
            // dbo.wl_PrivateMessage_Create.
            SqlCommand cmd = new SqlCommand(databaseOwner + "." + name, connection);
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        #endregion

        #region Messages

        public override void CreateMessage(PrivateMessage message)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_PrivateMessage_Create", sqlConnection);
                cmd.Parameters.Add("@MessageType", SqlDbType.Int).Value = (int)message.MessageType;
                cmd.Parameters.Add("@SenderUserID", SqlDbType.Int).Value = message.SenderUserID;
                // Null strings are sent as empty strings, and the declared sizes cap what is sent:
                // 64 characters for names and 256 for the subject and item name.
                cmd.Parameters.Add("@Sender", SqlDbType.NVarChar, 64).Value = message.Sender ?? string.Empty;
                cmd.Parameters.Add("@ReceiverUserID", SqlDbType.Int).Value = message.ReceiverUserID;
                cmd.Parameters.Add("@Receiver", SqlDbType.NVarChar, 64).Value = message.Receiver ?? string.Empty;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 256).Value = message.Subject ?? string.Empty;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = message.Body ?? string.Empty;
                cmd.Parameters.Add("@RelativeItemID", SqlDbType.Int).Value = message.RelativeItemID;
                cmd.Parameters.Add("@RelativeItemName", SqlDbType.NVarChar, 256).Value = message.RelativeItemName ?? string.Empty;
                // The procedure assigns the new thread ID and first-post ID through these output
                // parameters.
                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // These are read only after ExecuteNonQuery returns, when the output values are
                // available, and are written back into the caller's message, so SendMessage
                // returns it with both IDs set.
                message.ThreadID = Convert.ToInt32(cmd.Parameters["@ThreadID"].Value);
                message.PostID = Convert.ToInt32(cmd.Parameters["@PostID"].Value);
            }
        }

        public override void ReplyMessage(PrivateMessagePost post)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_PrivateMessage_Reply", sqlConnection);
                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = post.ThreadID;
                // ParentPostID is sent as given; the facade's ReplyMessage sets only ThreadID and
                // Author before this call.
                cmd.Parameters.Add("@ParentPostID", SqlDbType.Int).Value = post.ParentPostID;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = post.UserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 64).Value = post.Author ?? string.Empty;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 256).Value = post.Subject ?? string.Empty;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = post.Body ?? string.Empty;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // The new reply's ID is written into the caller's post object.
                post.PostID = Convert.ToInt32(cmd.Parameters["@PostID"].Value);
            }
        }

        public override PrivateMessage GetMessage(int threadID, bool includeReplies)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_PrivateMessage_Get", sqlConnection);
                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = threadID;
                PrivateMessage message = null;
                sqlConnection.Open();
                // CloseConnection closes the connection as soon as the reader is disposed; the
                // outer using disposes it as well.
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    // The first result set holds the message row; with no row the method returns
                    // null and never reads the reply set.
                    if (dr.Read())
                        message = PopulateMessageFromIDataReader(dr);
                    // Replies come from the second result set and are added in the order the
                    // procedure returns them, but only when a message was found and includeReplies
                    // is true.
                    if (message != null && includeReplies && dr.NextResult())
                    {
                        while (dr.Read())
                            message.Replies.Add(PopulatePostFromIDataReader(dr));
                    }
                }
                return message;
            }
        }

        #endregion

        #region Boxes

        public override PagingDataSet<PrivateMessageInboxItem> GetInbox(PrivateMessageInboxItemQuery query)
        {
            PagingDataSet<PrivateMessageInboxItem> items = new PagingDataSet<PrivateMessageInboxItem>();
            // The lambda captures items, so each row GetBox reads is appended to the same page
            // object returned here.
            GetBox(true, query.UserID, query.PageIndex, query.PageSize, items, dr => items.Records.Add(PopulateInboxItemFromIDataReader(dr)));
            return items;
        }

        public override PagingDataSet<PrivateMessageOutboxItem> GetOutbox(PrivateMessageOutboxItemQuery query)
        {
            PagingDataSet<PrivateMessageOutboxItem> items = new PagingDataSet<PrivateMessageOutboxItem>();
            // Uses the same paging routine with the inbox flag set to false and the outbox row
            // mapper.
            GetBox(false, query.UserID, query.PageIndex, query.PageSize, items, dr => items.Records.Add(PopulateOutboxItemFromIDataReader(dr)));
            return items;
        }

        /// <summary>
        /// Runs wl_PrivateMessages_GetBox for one page, lets read turn each row into an item, then
        /// stores the total count. For example, PageIndex 2 with PageSize 20 asks for the third
        /// page, since page numbering starts at 0.
        /// </summary>
        private void GetBox<T>(bool inbox, int userID, int pageIndex, int pageSize, PagingDataSet<T> items, Action<IDataReader> read)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_PrivateMessages_GetBox", sqlConnection);
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                cmd.Parameters.Add("@Inbox", SqlDbType.Bit).Value = inbox;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = pageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;
                // Page index and size are recorded on the result before the query runs, so they
                // hold even when no rows come back.
                items.PageIndex = pageIndex;
                items.PageSize = pageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        read(dr);
                }
                // Read after the reader block because SqlClient fills output parameters only once
                // the reader is closed.
                items.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
            }
        }

        public override int GetNoReadCount(int userID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_PrivateMessages_GetNoReadCount", sqlConnection);
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                cmd.Parameters.Add("@Count", SqlDbType.Int).Direction = ParameterDirection.Output;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // The count arrives as an output parameter rather than as a result row.
                return Convert.ToInt32(cmd.Parameters["@Count"].Value);
            }
        }

        public override void SetReadFlag(int userID, int threadID, bool isRead)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_PrivateMessage_SetReadFlag", sqlConnection);
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = threadID;
                // The bit carries true for read and false for unread.
                cmd.Parameters.Add("@IsRead", SqlDbType.Bit).Value = isRead;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public override void DeleteFromBox(int userID, int threadID, bool inbox)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_PrivateMessage_DeleteFromBox", sqlConnection);
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = threadID;
                // True removes the thread from the user's inbox and false from the outbox; whether
                // the message itself is removed is left to the procedure.
                cmd.Parameters.Add("@Inbox", SqlDbType.Bit).Value = inbox;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
