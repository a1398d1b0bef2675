/*
 * Implements forum storage against SQL Server, where each public method calls one stored procedure
 * under the configured owner prefix. Every call builds a connection through GetSqlConnection,
 * binds typed parameters, opens the connection, executes the procedure and closes it inside a
 * using block, so no connection is shared between calls. Writes send entity fields plus the
 * entity's extended properties as a serialized name list and value list, and creates read
 * generated IDs back from output parameters. GetThreads and GetPostSet instead compose a full
 * SELECT text of IDs and hand it to a paging procedure that returns the rows plus a total count.
 * Rows are turned into objects by the base-class Populate...FromIDataReader helpers.
 */
using System;
using System.Text;
using System.IO; 
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using SortOrder = SpaceBuilder.Components.SortOrder;
using System.Collections.Generic;

using TunyNet.Utils;
using TunyNet.Data.Utils;
using TunyNet.Common;
using TunyNet.Serialization;

using SpaceBuilder.Components;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Clubs;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Providers;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Providers; 

namespace SpaceBuilder.Forums.SqlProviders
{
    /// <summary>
    /// Maps forum threads, posts, sections and permissions to stored procedures. The only state is
    /// the owner prefix and the connection string, and both are read on every call.
    /// </summary>
    public sealed class SqlForumDataProvider : ForumDataProvider
    {
        #region Private Members

        /// <summary>
        /// Schema owner placed in front of every procedure and table name, as in
        /// "dbo.wl_ForumThread_Get". The constructor replaces this default.
        /// </summary>
        private string databaseOwner = "dbo";
        /// <summary>
        /// Read through the ConnectionString property each time a connection is built, so a new
        /// value applies only to later calls.
        /// </summary>
        private string connectionString = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores both values as given and checks neither. A bad connection string is only detected
        /// when GetSqlConnection first runs.
        /// </summary>
        public SqlForumDataProvider(string databaseOwner, string connectionString) {

            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates an unopened connection and leaves it to the caller to open and dispose it. If
        /// SqlConnection rejects the connection string as malformed, that error is replaced by a
        /// configuration SBException, and the original exception is not kept.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try
            {
                return new SqlConnection(this.ConnectionString);
            }
            catch
            {
                throw new SBException(SBExceptionType.Configuration, "SQL Connection String is invalid.");
            }
        }

        #endregion

        #region Implemented Abstract Methods

        /// <summary>
        /// Changing this affects only connections created afterwards. Connections already handed
        /// out keep the string they were built with.
        /// </summary>
        public string ConnectionString
        {
            get { return this.connectionString; }
            set { this.connectionString = value; }
        }

        /// <summary>
        /// Inserts a new thread and its first post through the shared create/update procedure.
        /// Afterwards it copies the generated ThreadID and PostID onto the passed object and
        /// returns that same instance.
        /// </summary>
        public override ForumThread CreateThread(ForumThread thread)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumThread_CreateUpdate", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                // The shared procedure branches on this value, so Create here and Update in
                // UpdateThread select different paths inside it.
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Create; 

                // Both statistics flags are sent as true, so a thread created here always asks the
                // procedure to update section and user counters.
                cmd.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;
                cmd.Parameters.Add("@EnableUserStatistics", SqlDbType.Bit).Value = true;

                // These are output-only parameters with no input value. The procedure fills them
                // with the new IDs, which are read after execution.
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = thread.SectionID;
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = thread.ClubID;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = thread.UserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = thread.Author;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = thread.Subject;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = thread.Body;

                // Extended properties travel as two parallel text parameters, names in Keys and
                // values in Values, and the procedure stores them together.
                SerializerData data = thread.GetSerializerData();
                cmd.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                cmd.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;              
                
                cmd.Parameters.Add("@PostType", SqlDbType.Int).Value = (int)thread.PostType;
                cmd.Parameters.Add("@PostMediaType", SqlDbType.Int).Value = (int)thread.PostMediaType;

                cmd.Parameters.Add("@UserHostAddress", SqlDbType.NVarChar, 64).Value = thread.UserHostAddress;
                cmd.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = thread.IsApproved;
                cmd.Parameters.Add("@IsLocked", SqlDbType.Bit).Value = thread.IsLocked; 

                cmd.Parameters.Add("@DisplayOrder", SqlDbType.Int).Value = thread.DisplayOrder;
                // SQL datetime only covers years 1753 to 9999, a narrower range than DateTime, so
                // StickyDate goes through ValueHelper.GetSafeSqlDateTime before binding.
                cmd.Parameters.Add("@StickyDate", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(thread.StickyDate);

                // The parameter is SmallInt, but the status enum is cast to int. The value
                // therefore has to fit in 16 bits.
                cmd.Parameters.Add("@ThreadStatus", SqlDbType.SmallInt).Value = (int)thread.Status;


                // The connection is opened only after every parameter is bound. Close is called
                // explicitly, and the using block would dispose it in any case.
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close(); 
                // Output values can only be read once ExecuteNonQuery has finished. If the
                // procedure leaves them as DBNull, Convert.ToInt32 throws, the empty catch drops
                // the error, and the thread keeps its previous IDs.
                try
                {
                    thread.ThreadID = Convert.ToInt32(cmd.Parameters["@ThreadID"].Value);
                    thread.PostID = Convert.ToInt32(cmd.Parameters["@PostID"].Value); 
                }
                catch { }

                // The returned object is the caller's own instance, now carrying the IDs when they
                // were read.
                return thread;               
            }
        }

        /// <summary>
        /// Updates an existing thread located by both PostID and ThreadID as inputs. SectionID,
        /// ClubID, UserID, Author, PostType and UserHostAddress are not sent, so this call supplies
        /// no new values for them.
        /// </summary>
        public override void UpdateThread(ForumThread thread)
        {
            using(SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumThread_CreateUpdate", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Update;

                cmd.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;
                cmd.Parameters.Add("@EnableUserStatistics", SqlDbType.Bit).Value = true; 

                // In the update path these IDs are inputs, unlike the output parameters used by
                // CreateThread.
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = thread.PostID;
                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = thread.ThreadID;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = thread.Subject;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = thread.Body;

                SerializerData data = thread.GetSerializerData();
                cmd.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                cmd.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;

                cmd.Parameters.Add("@PostMediaType", SqlDbType.Int).Value = (int)thread.PostMediaType;
                cmd.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = thread.IsApproved;
                cmd.Parameters.Add("@IsLocked", SqlDbType.Bit).Value = thread.IsLocked;

                cmd.Parameters.Add("@DisplayOrder", SqlDbType.Int).Value = thread.DisplayOrder;
                cmd.Parameters.Add("@StickyDate", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(thread.StickyDate);

                cmd.Parameters.Add("@ThreadStatus", SqlDbType.SmallInt).Value = (int)thread.Status;                

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Moves one thread to another section. Only the two IDs are sent, and the stored procedure
        /// does the rest of the work.
        /// </summary>
        public override void MoveThread(int threadID, int moveToSectionID)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumThread_Move", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = threadID;
                cmd.Parameters.Add("@MoveToSectionID", SqlDbType.Int).Value = moveToSectionID;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Inserts a reply post linked only by ParentID, since no thread or section ID is sent.
        /// Unlike CreateThread, it passes no user-statistics flag. The new PostID is written back
        /// onto the passed post.
        /// </summary>
        public override ForumPost CreatePost(ForumPost post)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumPost_CreateUpdate", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Create;
                cmd.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;

                // This is an output parameter that the procedure fills with the ID of the inserted
                // post.
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;

                // ParentID is the sole link to the existing post tree in this call.
                cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = post.ParentID;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = post.UserID; 
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = post.Author;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = post.Subject;
                cmd.Parameters.Add("@Body",  SqlDbType.NText).Value = post.Body;

                SerializerData data = post.GetSerializerData();
                cmd.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                cmd.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;              
                
                cmd.Parameters.Add("@PostType", SqlDbType.Int).Value = (int)post.PostType;
                cmd.Parameters.Add("@PostMediaType", SqlDbType.Int).Value = (int)post.PostMediaType;

                cmd.Parameters.Add("@UserHostAddress", SqlDbType.NVarChar, 64).Value = post.UserHostAddress;
                cmd.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = post.IsApproved; 

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close();
                try
                {
                    // A DBNull output makes Convert.ToInt32 throw. The empty catch swallows it,
                    // and PostID stays unchanged.
                    post.PostID = Convert.ToInt32(cmd.Parameters["@PostID"].Value);
                }
                catch { }
                return post; 
            }
        }

        /// <summary>
        /// Updates a post located by PostID. Only the subject, body, extended properties and media
        /// type are sent. Approval state, author and parent are not part of this call.
        /// </summary>
        public override void UpdatePost(ForumPost post)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumPost_CreateUpdate", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Update;

                cmd.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;

                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = post.PostID;

                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = post.Subject;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = post.Body;

                SerializerData data = post.GetSerializerData();
                cmd.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                cmd.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;

                cmd.Parameters.Add("@PostMediaType", SqlDbType.Int).Value = (int)post.PostMediaType;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();            
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Deletes a post by ID through its own procedure. Any cascading to the thread or counters
        /// happens inside the procedure.
        /// </summary>
        public override void DeletePost(int postID)
        {
            using(SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumPost_Delete", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Marks one post approved by ID. No other fields are sent.
        /// </summary>
        public override void ApprovePost(int postID)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumPost_Approve", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close();
            }
        }      
      
        /// <summary>
        /// Sets a thread's status. Here the status is bound as Int, whereas the create and update
        /// paths bind ThreadStatus as SmallInt.
        /// </summary>
        public override void UpdateThreadStatus(int threadID, ThreadStatus status)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumThread_UpdateStatus", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = threadID;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)status; 

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Flags or unflags a thread as essential. The bool is handed to an Int-typed parameter.
        /// </summary>
        public override void SetEssential(int threadID, bool isEssential)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumThread_SetEssential", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = threadID;
                cmd.Parameters.Add("@IsEssential", SqlDbType.Int).Value = isEssential;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// One procedure handles create, update and delete of a section, chosen by the action.
        /// Create and Update send the full field set, while Delete sends only Action and SectionID.
        /// The section object is returned, with its new ID filled in on Create.
        /// </summary>
        public override Forum CreateUpdateSection(Forum section, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumSection_CreateUpdateDelete", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;

                // On Create the ID is an output for the procedure to fill. For Update and Delete
                // it identifies the existing row.
                if (action == DataProviderAction.Create)
                    cmd.Parameters.Add("@SectionID", SqlDbType.Int).Direction = ParameterDirection.Output;
                else
                    cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = section.SectionID;

                // The field parameters are skipped for Delete, so in that path the procedure
                // receives only Action and SectionID.
                if (action == DataProviderAction.Create || action == DataProviderAction.Update)
                {
                    cmd.Parameters.Add("@ParentIDList", SqlDbType.NVarChar, 256).Value = section.ParentIDList;
                    cmd.Parameters.Add("@Depth", SqlDbType.Int).Value = section.Depth;
                                       
                    cmd.Parameters.Add("@SectionName", SqlDbType.NVarChar, 512).Value = section.SectionName;
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 2000).Value = section.Description;

                    
                    cmd.Parameters.Add("@IsActive", SqlDbType.Bit).Value = section.IsActive;
                    cmd.Parameters.Add("@IsSearchable", SqlDbType.Bit).Value = section.IsSearchable;
                    cmd.Parameters.Add("@EnableAnonymousPosting", SqlDbType.Bit).Value = section.EnableAnonymousPosting;

                                  
                    cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = section.ParentID;
                    cmd.Parameters.Add("@GroupID", SqlDbType.Int).Value = section.GroupID;
                    cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = section.ClubID;
                    cmd.Parameters.Add("@ForumType", SqlDbType.Int).Value = (int)section.ForumType;
                    
                    cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = section.SortOrder;

                    // Immediate moderator id list and sql
                    if (section.ImmediateModeratorUserNames != null && section.ImmediateModeratorUserNames.Length > 0)
                    {
                        // Builds a query text that the procedure can run to resolve moderator
                        // names to user IDs. Each name is lowercased and has single quotes
                        // doubled. For names {"Ann","O'Neil"}, index 0 is not last and appends
                        // "'ann',", and index 1 is last and appends "'o''neil' )". The result is
                        // "select UserID from wl_Users where LoweredUserName in ( 'ann','o''neil'
                        // )". This table name has no owner prefix.
                        StringBuilder strb = new StringBuilder("select UserID from wl_Users where LoweredUserName in ( ");
                        // The last index closes the IN list with " )", and every other index
                        // appends a trailing comma, so the list never ends with a dangling comma.
                        for (int i = 0; i < section.ImmediateModeratorUserNames.Length; i++)
                        {
                            if (i == section.ImmediateModeratorUserNames.Length - 1)
                                strb.AppendFormat("'{0}' )", section.ImmediateModeratorUserNames[i].ToLower().Replace("'", "''"));
                            else
                                strb.AppendFormat("'{0}',", section.ImmediateModeratorUserNames[i].ToLower().Replace("'", "''"));
                        }

                        // The composed text is passed as a string value, not run here, and the
                        // procedure decides how to use it.
                        cmd.Parameters.Add("@ImmediateModeratorsSQL", SqlDbType.NVarChar, 4000).Value = strb.ToString();
                    }
                    else
                    {
                        // A null or empty name array sends an empty string rather than an empty IN
                        // list, which would not be valid SQL.
                        cmd.Parameters.Add("@ImmediateModeratorsSQL", SqlDbType.NVarChar, 4000).Value = string.Empty;
                    }

                    // Inherite Moderator Permissions
                    cmd.Parameters.Add("@InheriteModerator", SqlDbType.Bit).Value = section.InheriteModerator;                   

                    // Attributes
                    SerializerData data = section.GetSerializerData();
                    // As with threads and posts, the extended properties go as a parallel names
                    // text and values text.
                    cmd.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                    cmd.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;

                }

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close();

                // The ID is only read back on Create, because for Update and Delete the parameter
                // was an input. A DBNull value makes the conversion throw, the catch swallows it,
                // and SectionID is left unchanged.
                if (action == DataProviderAction.Create)
                {
                    try
                    {
                        section.SectionID = Convert.ToInt32(cmd.Parameters["@SectionID"].Value);
                    }
                    catch {}
                }

                // Returns the caller's instance, with SectionID updated only on a successful
                // Create.
                return section;
            }
        }

        /// <summary>
        /// Deletes a section through the same procedure as CreateUpdateSection, sending only the
        /// Delete action and the ID.
        /// </summary>
        public override void DeleteSection(int sectionID) {

            using(SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumSection_CreateUpdateDelete", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Delete;
                cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
           
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Returns one page of threads plus the total count. The method assembles a SELECT of
        /// thread IDs from query filters and sends it as text to the paging procedure. The read
        /// rows are mapped as full threads, so the procedure's result, not this SELECT, supplies
        /// the thread columns.
        /// </summary>
        public override PagingDataSet<ForumThread> GetThreads(ForumThreadQuery query)
        {
            using(SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;              
                cmd = new SqlCommand(databaseOwner + ".wl_ForumThreads_GetSet", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                // The composed text starts by switching to read-uncommitted isolation. The listing
                // then reads rows without waiting on locks held by concurrent writers, and it may
                // see uncommitted data.
                StringBuilder sbSqlPopulate = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");

                // Tracks whether the wl_Clubs join with alias C has already been added. The
                // PublicShow and DisplayLocation filters both need C, and a second join under the
                // same alias would make the query fail.
                bool clubsIn = false;

                // TOP rules: with IgnorePaging the result is capped at PageSize. Otherwise a
                // positive MaxRecords caps it. With MaxRecords 0 no TOP is written, for example "
                // select  T.ThreadID ".
                StringBuilder select = new StringBuilder(" select ");
                
                // Ignore Paging and MaxRecords
                if(query.IgnorePaging)
                    select.AppendFormat(" Top {0} ", query.PageSize);
                else
                {
                    if(query.MaxRecords>0)
                        select.AppendFormat(" Top {0} ", query.MaxRecords);
                }
                
                // Only the thread ID column is selected.
                select.Append(" T.ThreadID ");
               
                // Build FROM part
                StringBuilder from = new StringBuilder(" FROM " + databaseOwner + ".wl_ForumThreads T ");
              
                
                // fill and build where part

                StringBuilder where;
                // DisplayOrder -1 marks deleted threads, so IsDeleted lists only those. Every
                // other listing requires DisplayOrder of 0 or more.
                if(query.IsDeleted)
                    where = new StringBuilder(" WHERE T.DisplayOrder = -1 ");
                else
                    where = new StringBuilder(" WHERE T.DisplayOrder >= 0 ");

                StringBuilder orderBy = new StringBuilder(" ORDER BY "); 
    
                // A positive ForumID restricts to that one section, and the club and forum-type
                // filters are then skipped. Otherwise a ClubID of 0 or more filters by club, so 0
                // is a real filter and a negative value means any club. The sections join is added
                // so ForumType can be matched.
                if(query.ForumID>0)
                {
                    where.AppendFormat(" AND T.SectionID = {0}", query.ForumID);
                }
                else
                {

                    if(query.ClubID>=0)
                    {
                        where.AppendFormat(" and T.ClubID = {0}", query.ClubID);
                    }

                    // Join wl_ForumSections, to filter topics under specified ForumType
                    from.AppendFormat(" inner join {0}.wl_ForumSections S on T.SectionID = S.SectionID ", databaseOwner);
                    where.AppendFormat(" and S.ForumType = {0}", (int)query.ForumType);
                }
                
                
                // PublicShow limits results to clubs whose secrecy is Open or PublicUnListed, but
                // only when ClubID is not 0. A negative ClubID therefore still adds this join and
                // secrecy filter without any club-ID filter.
                if(query.PublicShow)
                {
                    if(query.ClubID != 0)
                    {
                        clubsIn = true;
                        from.AppendFormat(" inner join {0}.wl_Clubs C on T.ClubID = C.ClubID ", databaseOwner);
                        where.AppendFormat(" and C.Secrecy in ({0},{1}) ", (int)ClubSecrecyType.Open, (int)ClubSecrecyType.PublicUnListed);
                    }
                }
                
                // Filter by topic status type
                if(query.Status != ThreadStatus.All)
                    where.AppendFormat(" and T.ThreadStatus = {0} ", (int)query.Status);
               
                // Filter by display location
                if (query.DisplayLocation != ForumDisplayLocation.All)
                { 

                    // Forum location keeps clubs whose ForumGroupOption is None or
                    // GrantForumGroup, and Club location keeps only AutoForumGroup. Each case adds
                    // the clubs join only if clubsIn is still false. Any other location value adds
                    // no filter.
                    switch (query.DisplayLocation)
                    {
                        case ForumDisplayLocation.Forum:
                             if(!clubsIn)
                            {
                                clubsIn = true;
                                from.AppendFormat(" inner join {0}.wl_Clubs C on T.ClubID = C.ClubID ", databaseOwner);

                            }
                             where.AppendFormat(" and C.ForumGroupOption in ({0},{1}) ", (int)ForumGroupOption.None, (int)ForumGroupOption.GrantForumGroup);
                            break;

                        case ForumDisplayLocation.Club:
                            if (!clubsIn)
                            {
                                clubsIn = true;
                                from.AppendFormat(" inner join {0}.wl_Clubs C on T.ClubID = C.ClubID ", databaseOwner);

                            }
                             where.AppendFormat(" and C.ForumGroupOption = {0} ", (int)ForumGroupOption.AutoForumGroup);
                            break;
                    }                                          
                }
                
                // Filtered by users
                if(query.UserFilter != ThreadUsersFilter.None && query.UserID > 0)
                {
                    if(query.UserFilter == ThreadUsersFilter.CreatedBy)
                    {
                        where.AppendFormat(" and T.UserID = {0} ", query.UserID);
                    }
                    else if(query.UserFilter == ThreadUsersFilter.Participated)
                    {
                        where.AppendFormat(" and T.ThreadID in (select ThreadID from {0}.wl_ForumPosts P where P.UserID = {1}) ", databaseOwner, query.UserID);
                    }
                }
                
                // Filter by topic subject
                if(query.Subject != string.Empty)
                {
                    from.AppendFormat(" inner join {0}.wl_ForumPosts P on T.ThreadID = P.ThreadID ", databaseOwner);
                    where.AppendFormat(" and P.Subject like '%{0}%' and P.ParentID = 0 ", (query.Subject ?? string.Empty).Replace("'", "''"));
                }
                
                // Filtered by topic approval status         
                 if(query.ThreadApprovalStatus != null)
                    where.AppendFormat(" and T.IsApproved = {0} ", (int)query.ThreadApprovalStatus.Value );
                 
                // Filter by essential
                if (query.IsEssential)
                    where.AppendFormat(" and T.IsEssential = {0} ", 1);


                // Sort

                switch(query.SortBy)
                {
                    // Each case appends the primary sort column, and unknown values fall back to
                    // LastRepliedDate.
                    case SortThreadsBy.LastModifiedDate:
                        orderBy.Append(" T.LastRepliedDate ");
                        break;
                    // Display sorts by DisplayOrder descending first, so higher display orders
                    // lead, and then by last reply date.
                    case SortThreadsBy.Display:
                        orderBy.Append(" T.DisplayOrder desc, T.LastRepliedDate ");
                        break;
                    case SortThreadsBy.PostDate:
                        orderBy.Append(" T.PostDate ");
                        break;
                    case SortThreadsBy.ReplyCount:
                        orderBy.Append("T.ReplyCount ");
                        break;
                    case SortThreadsBy.HitTimes:
                        orderBy.Append("T.HitTimes ");
                        break;
                    case SortThreadsBy.TotalRatings:
                        orderBy.Append("T. TotalRatings");
                        break;
                    default :
                        orderBy.Append(" T.LastRepliedDate ");
                        break;
                }

                // " desc" is appended to the last sort key only. For Display with Descending, the
                // clause becomes " ORDER BY  T.DisplayOrder desc, T.LastRepliedDate  desc". The
                // DisplayOrder key is descending regardless.
                if(query.SortOrder == SortOrder.Descending)
                    orderBy.Append(" desc");

                // The parts are joined in the order prefix, select, from, where, order by. For
                // example: "SET Transaction Isolation Level Read UNCOMMITTED  select  T.ThreadID
                // FROM dbo.wl_ForumThreads T  WHERE T.DisplayOrder >= 0  AND T.SectionID = 5 ORDER
                // BY  T.LastRepliedDate ".
                sbSqlPopulate.Append(select.ToString());
                sbSqlPopulate.Append(from.ToString());
                sbSqlPopulate.Append(where.ToString());
                sbSqlPopulate.Append(orderBy.ToString());
                cmd.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sbSqlPopulate.ToString();
                
                // PageIndex and PageSize are sent separately from the SQL text, so the paging
                // procedure applies them to whatever rows the text returns.
                cmd.Parameters.Add("@PageIndex",SqlDbType.Int ).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize",SqlDbType.Int ).Value =query.PageSize;
                cmd.Parameters.Add("@TotalRecords",SqlDbType.Int ).Direction = ParameterDirection.Output;

                PagingDataSet<ForumThread> records = new PagingDataSet<ForumThread>();
                
                sqlConnection.Open();

                // CloseConnection makes closing the reader also close the connection. The later
                // sqlConnection.Close is then a call on an already closed connection, which is
                // allowed.
                using (SqlDataReader sqlDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (sqlDataReader.Read())
                        records.Records.Add(PopulateForumThreadFromIDataReader(sqlDataReader));
                    // With SqlClient, output parameters of a reader command are only populated
                    // after the reader is closed. The reader must therefore close before
                    // @TotalRecords is read.
                    sqlDataReader.Close();
                    records.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;

                }
                sqlConnection.Close();
                return records;
            
            }
        }
        
        /// <summary>
        /// Looks up the thread that contains a given post. Returns null when the procedure yields
        /// no row, and reads only the first row when there are several.
        /// </summary>
        public override ForumThread GetThreadByPostID(int postID)
        {
            using(SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumThread_GetByPostID", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@PostID",SqlDbType.Int ).Value = postID;
                ForumThread thread = null;
           
                sqlConnection.Open();

                using (SqlDataReader sqlDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (sqlDataReader.Read())
                        thread = PopulateForumThreadFromIDataReader(sqlDataReader);
                    sqlDataReader.Close();
                }
                sqlConnection.Close();
                return thread;

            }
        }

        /// <summary>
        /// Loads one thread by ID, or returns null if no row comes back.
        /// </summary>
        public override ForumThread GetThread(int threadID) {

            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumThread_Get", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = threadID;
                ForumThread thread = null ;

                sqlConnection.Open();

                using (SqlDataReader sqlDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (sqlDataReader.Read())
                        thread = PopulateForumThreadFromIDataReader(sqlDataReader);
                    sqlDataReader.Close();
                }
                sqlConnection.Close();
                return thread;
            } 
        }

        /// <summary>
        /// Loads one post by ID, or returns null if no row comes back.
        /// </summary>
        public override ForumPost GetPost(int postID)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumPost_Get", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                ForumPost post = null; 

                sqlConnection.Open();

                using (SqlDataReader sqlDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (sqlDataReader.Read())
                        post = PopulateForumPostFromIDataReader(sqlDataReader);
                    sqlDataReader.Close();
                }
                sqlConnection.Close();
                return post;
            } 
        }

        /// <summary>
        /// Returns a thread together with one page of its replies and the reply total. A ThreadID
        /// of 0 or below returns null without contacting the database.
        /// </summary>
        public override PostSet GetPostSet(ForumPostSetQuery query)
        {       
            if(query.ThreadID <= 0)
                return null;

            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumPosts_GetPostSet", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                // The same read-uncommitted prefix as GetThreads is used, so the reply listing
                // also does not wait on writers' locks.
                StringBuilder sbSqlPopulate = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");

                StringBuilder select = new StringBuilder(" select ");
                // Ignore Paging and MaxRecords
                if(query.IgnorePaging)
                    select.AppendFormat(" Top {0} ", query.PageSize);
                else
                {
                    if(query.MaxRecords>0)
                        select.AppendFormat(" Top {0} ", query.MaxRecords);
                }

                select.Append(" P.PostID ");
               
                // Build FROM part
                StringBuilder totalrecords = new StringBuilder();
                StringBuilder from = new StringBuilder();
                from.AppendFormat(" FROM {0}.wl_ForumPosts P ", databaseOwner);
                
                // fill and build where part
                 StringBuilder where = new StringBuilder(" WHERE ");
                 StringBuilder orderBy = new StringBuilder(" ORDER BY ");
 
                where.AppendFormat(" P.ParentID>0 and P.ThreadID = {1} ", databaseOwner, query.ThreadID);
                
                // A null PostApprovalStatus sends no approval filter. Otherwise the value is cast
                // to int and compared with P.IsApproved.
                if(query.PostApprovalStatus != null )
                    where.AppendFormat(" and P.IsApproved = {0}", (int)query.PostApprovalStatus);

                
                // Both branches append PostDate, so every SortBy value sorts replies by post date.
                // Only SortOrder changes the direction.
                switch(query.SortBy)
                {       
                    case SortPostsBy.PostDate:
                        orderBy.Append("PostDate");
                        break;
                    default:
                        orderBy.Append("PostDate");
                        break;
                }

                if(query.SortOrder == SortOrder.Descending)
                    orderBy.Append(" desc");

                sbSqlPopulate.Append(select.ToString());
                sbSqlPopulate.Append(from.ToString());
                sbSqlPopulate.Append(where.ToString());
                sbSqlPopulate.Append(orderBy.ToString());
           

                // ThreadID is passed as its own parameter as well as embedded in the SQL text.
                // This lets the procedure also return the thread row.
                cmd.Parameters.Add("@ThreadID",SqlDbType.Int ).Value = query.ThreadID;
                cmd.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sbSqlPopulate.ToString();
                
                cmd.Parameters.Add("@PageIndex",SqlDbType.Int ).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize",SqlDbType.Int ).Value =query.PageSize;
                cmd.Parameters.Add("@TotalRecords",SqlDbType.Int ).Direction = ParameterDirection.Output;

                PostSet postSet = new PostSet();
               
                sqlConnection.Open();

                // The procedure returns two result sets: first the thread row, then the page of
                // replies. If the first set is empty, Thread stays null. If there is no second
                // set, Replies keeps whatever PostSet starts with.
                using (SqlDataReader sqlDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (sqlDataReader.Read())
                        postSet.Thread = PopulateForumThreadFromIDataReader(sqlDataReader);

                    if (sqlDataReader.NextResult())
                    {
                        List<ForumPost> replies = new List<ForumPost>();
                        while (sqlDataReader.Read())
                            replies.Add(PopulateForumPostFromIDataReader(sqlDataReader));

                        postSet.Replies = replies; 
                    }

                    sqlDataReader.Close();
                    // This is read after the reader closes, because SqlClient only fills output
                    // parameters at that point.
                    postSet.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;
                }
                sqlConnection.Close();
                return postSet;
            
            }        
        
        }

        /// <summary>
        /// Loads a section from the first result set and its moderators from the second. It returns
        /// null when the first set has no row.
        /// </summary>
        public override Forum GetSection(int sectionID)
        {
            using(SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumSection_Get", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;

                Forum section = null;
                sqlConnection.Open();

                using (SqlDataReader sqlDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (sqlDataReader.Read())
                        section = PopulateForumSectionFromIDataReader(sqlDataReader);
                    if (sqlDataReader.NextResult())
                    {
                        while (sqlDataReader.Read())
                        {
                            // Each moderator row in the second set is added to the single section
                            // read above.
                            section.Moderators.Add(PopulateForumModeratorFromIDataReader(sqlDataReader));
                        }
                    }
                    sqlDataReader.Close();
                }
                sqlConnection.Close();
                return section;
            }
        }

        /// <summary>
        /// Loads every section for a club and then attaches moderators. The moderators come as a
        /// second result set and are matched to sections by SectionID.
        /// </summary>
        public override List<Forum> GetSectionsByClubID(int clubID)
        {
            using (SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumSections_GetByClubID", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;


                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = clubID; ;

                List<Forum> sections = new List<Forum>();

                sqlConnection.Open();

                using (SqlDataReader sqlDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (sqlDataReader.Read())
                        sections.Add(PopulateForumSectionFromIDataReader(sqlDataReader));
                    
                        // Each moderator goes to the first section with the same SectionID, found
                        // by a linear scan. A moderator whose SectionID matches no loaded section
                        // is dropped. The scan costs about sections times moderators comparisons.
                        if (sqlDataReader.NextResult())
                        {
                            while (sqlDataReader.Read())
                            {
                                ForumModerator mod = PopulateForumModeratorFromIDataReader(sqlDataReader);
                                foreach (Forum s in sections)
                                {
                                    if (s.SectionID == mod.SectionID)
                                    {
                                        s.Moderators.Add(mod);
                                        break;
                                    }
                                }
                            }
                        }
                    
                    sqlDataReader.Close();
                }
                sqlConnection.Close();
                return sections;
            }
        
        }

        /// <summary>
        /// Loads the child sections of a parent, filtered by the active-status value cast to int.
        /// Moderators are attached in the same way as in GetSectionsByClubID.
        /// </summary>
        public override List<Forum> GetChildSections(int parentForumID, ActiveStatus activeStatus)
        {
            using(SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_ForumSections_GetChildForums", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@ParentForumID", SqlDbType.Int).Value = parentForumID;
                cmd.Parameters.Add("@ActiveStatus", SqlDbType.Int).Value = (int)activeStatus;

                List<Forum> sections = new List<Forum>();

                sqlConnection.Open();

                using (SqlDataReader sqlDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (sqlDataReader.Read())
                        sections.Add(PopulateForumSectionFromIDataReader(sqlDataReader));
                    
                        // This uses the same matching rule as GetSectionsByClubID: first section
                        // with an equal SectionID, and unmatched moderators are skipped.
                        if (sqlDataReader.NextResult())
                        {
                            while (sqlDataReader.Read())
                            {
                                ForumModerator mod = PopulateForumModeratorFromIDataReader(sqlDataReader);
                                foreach (Forum s in sections)
                                {
                                    if (s.SectionID == mod.SectionID)
                                    {
                                        s.Moderators.Add(mod);
                                        break;
                                    }
                                }
                            }
                        }
                    
                    sqlDataReader.Close();
                }
                sqlConnection.Close();
                return sections;
            
            }
        
        }

        /// <summary>
        /// Returns the forum-application permissions of a section, keyed by lowercased role name.
        /// Several rows for the same role are combined into one entry.
        /// </summary>
        public override Dictionary<string, PermissionBase> GetPermissions(int sectionID)
        {
            using(SqlConnection sqlConnection = this.GetSqlConnection())
            {
                SqlCommand cmd;
                cmd = new SqlCommand(databaseOwner + ".wl_Section_Permissions_Get", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                Dictionary<string, PermissionBase> permissions = new Dictionary<string, PermissionBase>();

                cmd.Parameters.Add("@SectionID",SqlDbType.Int ).Value = sectionID;
                // The application type narrows the shared permissions procedure to forum
                // permissions. It is sent as TinyInt.
                cmd.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)ApplicationType.ForumApplication;
              
                sqlConnection.Open();

                using (SqlDataReader sqlDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (sqlDataReader.Read())
                    {
                        ForumPermission permission = new ForumPermission();
                        // Each row is filled by the static helper on PostDataProvider and then
                        // keyed by role name.
                        PostDataProvider.PopulatePermissionFromIDataReader(permission, sqlDataReader);
                        // Keys are lowercased, so roles differing only in case share one entry.
                        // For rows "Admin" and then "admin", the first is stored under "admin" and
                        // the second is merged into it through Merge rather than added.
                        if (permissions.ContainsKey(permission.RoleName.ToLower()))
                        {
                            PermissionBase totalPermission = permissions[permission.RoleName.ToLower()];
                            totalPermission.Merge(permission);
                        }
                        else
                        {
                            permissions.Add(permission.RoleName.ToLower(), permission);
                        }
                    }
                    sqlDataReader.Close();
                }

                sqlConnection.Close();
                return permissions;
            }
        
        }
        #endregion
    }



}
