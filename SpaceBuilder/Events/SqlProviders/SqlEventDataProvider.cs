/*
 * Implements the events data provider against SQL Server stored procedures. Each public method
 * opens its own connection from the stored connection string, builds a command named
 * owner.procedure, binds the entity's fields as parameters, and then either runs the command or
 * reads its rows through the row-reading helpers. Identifiers the database assigns come back
 * through output or input-output parameters. They are copied onto the passed objects or returned.
 * Paged queries fill a PagingDataSet and take the total count from an output parameter once the
 * reader is closed. Between calls the class keeps only the owner and connection string set at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TunyNet.Common;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Events.Providers;

namespace SpaceBuilder.Events.SqlProviders
{
    /// <summary>
    /// SQL Server 上的活动数据
    /// The events' data in SQL Server.
    /// </summary>
    public sealed class SqlEventDataProvider : EventDataProvider
    {
        #region Construction

        /// <summary>
        /// Schema prefix put before every procedure name; the constructor always overwrites this
        /// default.
        /// </summary>
        private string databaseOwner = "dbo";
        private string connectionString = null;

        /// <summary>
        /// Neither argument is checked here, so a malformed connection string first shows up on a
        /// later call, from GetSqlConnection.
        /// </summary>
        public SqlEventDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Creates a new, unopened connection for each call. If SqlConnection rejects the
        /// connection string, the error is reported as an SBException of type ConfigurationError in
        /// place of the original exception.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        /// <summary>
        /// Builds a stored-procedure command named owner.name; for example, owner "dbo" and
        /// "wl_EventPost_Delete" give "dbo.wl_EventPost_Delete".
        /// </summary>
        private SqlCommand StoredProcedure(string name, SqlConnection connection)
        {
            SqlCommand cmd = new SqlCommand(databaseOwner + "." + name, connection);
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        #endregion

        #region Events

        public override void CreateUpdateDeleteEventThread(EventThread eventThread, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventThread_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                // EventID and PostID go in and come back out: on update or delete they name the
                // rows, and on create the procedure writes back the new IDs. ThreadPost is read
                // for every action, including delete, so it must not be null.
                SqlParameter eventID = cmd.Parameters.Add("@EventID", SqlDbType.Int);
                eventID.Direction = ParameterDirection.InputOutput;
                eventID.Value = eventThread.EventID;
                SqlParameter postID = cmd.Parameters.Add("@PostID", SqlDbType.Int);
                postID.Direction = ParameterDirection.InputOutput;
                postID.Value = eventThread.ThreadPost.PostID;
                // A delete sends only the action and the two IDs; the other fields are bound only
                // for create and update. Null strings are sent as empty strings.
                if (action != DataProviderAction.Delete)
                {
                    EventPost post = eventThread.ThreadPost;
                    cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = eventThread.UserID;
                    cmd.Parameters.Add("@Sponsor", SqlDbType.NVarChar, 64).Value = eventThread.Sponsor ?? string.Empty;
                    cmd.Parameters.Add("@EventName", SqlDbType.NVarChar, 256).Value = eventThread.EventName ?? string.Empty;
                    cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = eventThread.CategoryID;
                    cmd.Parameters.Add("@AreaID", SqlDbType.Int).Value = eventThread.AreaID;
                    cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = eventThread.ClubID;
                    cmd.Parameters.Add("@SecrecyType", SqlDbType.Int).Value = (int)eventThread.SecrecyType;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)eventThread.Status;
                    cmd.Parameters.Add("@StartTime", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(eventThread.StartTime);
                    cmd.Parameters.Add("@EndTime", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(eventThread.EndTime);
                    cmd.Parameters.Add("@SignEndTime", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(eventThread.SignEndTime);
                    cmd.Parameters.Add("@MemberCountLimit", SqlDbType.Int).Value = eventThread.MemberCountLimit;
                    cmd.Parameters.Add("@AllowPartner", SqlDbType.Bit).Value = eventThread.AllowPartner;
                    cmd.Parameters.Add("@LogoUrl", SqlDbType.NVarChar, 256).Value = eventThread.LogoUrl ?? string.Empty;
                    cmd.Parameters.Add("@Body", SqlDbType.NText).Value = post.Body ?? string.Empty;
                    cmd.Parameters.Add("@Address", SqlDbType.NVarChar, 256).Value = post.Address ?? string.Empty;
                    cmd.Parameters.Add("@Charge", SqlDbType.NVarChar, 256).Value = post.Charge ?? string.Empty;
                    cmd.Parameters.Add("@Email", SqlDbType.NVarChar, 256).Value = post.Email ?? string.Empty;
                    cmd.Parameters.Add("@LinkTel", SqlDbType.NVarChar, 64).Value = post.LinkTel ?? string.Empty;
                    cmd.Parameters.Add("@ClubName", SqlDbType.NVarChar, 256).Value = post.ClubName ?? string.Empty;
                }

                // The connection is opened only after all parameters are bound, so it stays open
                // just for the call.
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // Only a create copies the IDs back. For example, if the procedure returns 57 and
                // 310, the thread's EventID becomes 57 and its post's PostID 310, and the post's
                // EventID is also set to 57 so thread and post agree. Update and delete leave the
                // objects unchanged.
                if (action == DataProviderAction.Create)
                {
                    eventThread.EventID = Convert.ToInt32(eventID.Value);
                    eventThread.ThreadPost.PostID = Convert.ToInt32(postID.Value);
                    eventThread.ThreadPost.EventID = eventThread.EventID;
                }
            }
        }

        /// <summary>
        /// Reads an event and its replies from two result sets: the first row gives the thread, and
        /// the second result set gives the replies. Returns null when no row matches.
        /// </summary>
        public override EventThread GetEvent(int eventID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventThread_Get", sqlConnection);
                cmd.Parameters.Add("@EventID", SqlDbType.Int).Value = eventID;

                EventThread eventThread = null;
                sqlConnection.Open();
                // CloseConnection makes disposing the reader close the connection as well.
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (dr.Read())
                        eventThread = PopulateEventThreadFromIDataReader(dr);
                    // Replies are read only when the thread was found; each row of the second
                    // result set is added to Replies in the order returned.
                    if (eventThread != null && dr.NextResult())
                    {
                        while (dr.Read())
                            eventThread.Replies.Add(PopulateEventPostFromIDataReader(dr));
                    }
                }
                return eventThread;
            }
        }

        /// <summary>
        /// Pages through the events that match the query; every filter field is sent as it is and
        /// interpreted by the procedure.
        /// </summary>
        public override PagingDataSet<EventThread> GetEvents(EventQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventThreads_GetSet", sqlConnection);
                cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = query.CategoryID;
                cmd.Parameters.Add("@AreaID", SqlDbType.Int).Value = query.AreaID;
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = query.ClubID;
                cmd.Parameters.Add("@SponsorUserID", SqlDbType.Int).Value = query.SponsorUserID;
                cmd.Parameters.Add("@ActorUserID", SqlDbType.Int).Value = query.ActorUserID;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)query.Status;
                cmd.Parameters.Add("@SecrecyType", SqlDbType.Int).Value = (int)query.SecrecyType;
                cmd.Parameters.Add("@EventNameFilter", SqlDbType.NVarChar, 256).Value = query.EventNameFilter ?? string.Empty;
                cmd.Parameters.Add("@IsAdministrator", SqlDbType.Bit).Value = query.IsAdministrator;
                cmd.Parameters.Add("@SortBy", SqlDbType.Int).Value = (int)query.SortBy;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                // With IgnorePaging the procedure receives page index 0, while the returned set
                // still records query.PageIndex.
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.IgnorePaging ? 0 : query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@MaxRecords", SqlDbType.Int).Value = query.MaxRecords;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<EventThread> events = new PagingDataSet<EventThread>();
                events.PageIndex = query.PageIndex;
                events.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        events.Records.Add(PopulateEventThreadFromIDataReader(dr));
                }
                // This is read after the reader's using block ends because SqlClient fills output
                // parameters only once the reader is closed; inside the loop the parameter would
                // not yet hold the count.
                events.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return events;
            }
        }

        public override void SetEssential(int eventID, bool isEssential)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventThread_SetEssential", sqlConnection);
                cmd.Parameters.Add("@EventID", SqlDbType.Int).Value = eventID;
                cmd.Parameters.Add("@IsEssential", SqlDbType.Bit).Value = isEssential;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region Replies

        public override int CreateEventPost(EventPost post)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventPost_Create", sqlConnection);
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@EventID", SqlDbType.Int).Value = post.EventID;
                cmd.Parameters.Add("@ReplyType", SqlDbType.Int).Value = (int)post.ReplyType;
                cmd.Parameters.Add("@ReplyStatus", SqlDbType.Int).Value = (int)post.ReplyStatus;
                cmd.Parameters.Add("@ReplierUserID", SqlDbType.Int).Value = post.ReplierUserID;
                cmd.Parameters.Add("@Replier", SqlDbType.NVarChar, 64).Value = post.Replier ?? string.Empty;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = post.Body ?? string.Empty;
                cmd.Parameters.Add("@Gender", SqlDbType.Int).Value = (int)post.Gender;
                cmd.Parameters.Add("@OtherActorCount", SqlDbType.Int).Value = post.OtherActorCount;
                cmd.Parameters.Add("@LinkTel", SqlDbType.NVarChar, 64).Value = post.LinkTel ?? string.Empty;
                cmd.Parameters.Add("@Email", SqlDbType.NVarChar, 256).Value = post.Email ?? string.Empty;
                cmd.Parameters.Add("@Address", SqlDbType.NVarChar, 256).Value = post.Address ?? string.Empty;
                // Only the attachment's file name is stored; a post without an attachment sends an
                // empty string.
                cmd.Parameters.Add("@AttachmentFileName", SqlDbType.NVarChar, 256).Value = post.Attachment == null ? string.Empty : post.Attachment.FileName;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                return Convert.ToInt32(cmd.Parameters["@PostID"].Value);
            }
        }

        public override void DeleteEventPost(int eventID, int postID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventPost_Delete", sqlConnection);
                cmd.Parameters.Add("@EventID", SqlDbType.Int).Value = eventID;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public override void SetEventPostStatus(int eventID, int postID, EventReplyType replyType, EventReplyStatus status)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventPost_SetStatus", sqlConnection);
                cmd.Parameters.Add("@EventID", SqlDbType.Int).Value = eventID;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                cmd.Parameters.Add("@ReplyType", SqlDbType.Int).Value = (int)replyType;
                cmd.Parameters.Add("@ReplyStatus", SqlDbType.Int).Value = (int)status;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Works like GetEvents but for the replies of one event; here the page index is always
        /// sent as given.
        /// </summary>
        public override PagingDataSet<EventPost> GetEventPosts(EventPostQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventPosts_GetSet", sqlConnection);
                cmd.Parameters.Add("@EventID", SqlDbType.Int).Value = query.EventID;
                cmd.Parameters.Add("@ReplyType", SqlDbType.Int).Value = (int)query.ReplyType;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@MaxRecords", SqlDbType.Int).Value = query.MaxRecords;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<EventPost> posts = new PagingDataSet<EventPost>();
                posts.PageIndex = query.PageIndex;
                posts.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        posts.Records.Add(PopulateEventPostFromIDataReader(dr));
                }
                // As in GetEvents, the total is read only after the reader has been closed.
                posts.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return posts;
            }
        }

        #endregion

        #region Categories

        public override DeleteEventCategoryStatus CreateUpdateDeleteEventCategory(EventCategory category, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventCategory_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                SqlParameter categoryID = cmd.Parameters.Add("@CategoryID", SqlDbType.Int);
                categoryID.Direction = ParameterDirection.InputOutput;
                categoryID.Value = category.CategoryID;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Direction = ParameterDirection.Output;
                // A delete sends only the action and the ID; parent, name and display order are
                // bound only for create and update.
                if (action != DataProviderAction.Delete)
                {
                    cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = category.ParentID;
                    cmd.Parameters.Add("@CategoryName", SqlDbType.NVarChar, 256).Value = category.CategoryName;
                    cmd.Parameters.Add("@DisplayOrder", SqlDbType.Int).Value = category.DisplayOrder;
                }

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // CategoryID is copied back for every action, so a create leaves the new ID on the
                // passed category.
                category.CategoryID = Convert.ToInt32(categoryID.Value);
                // The procedure's integer status is cast directly to DeleteEventCategoryStatus for
                // every action, not only for deletes.
                return (DeleteEventCategoryStatus)Convert.ToInt32(cmd.Parameters["@Status"].Value);
            }
        }

        /// <summary>
        /// Returns every category in the order the procedure yields them; an empty table gives an
        /// empty list, not null.
        /// </summary>
        public override List<EventCategory> GetEventCategories()
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_EventCategories_Get", sqlConnection);

                List<EventCategory> categories = new List<EventCategory>();
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        categories.Add(PopulateEventCategoryFromIDataReader(dr));
                }
                return categories;
            }
        }

        #endregion
    }
}
