/*
 * Maps blog threads, posts and comments, weblog sections, approvals, role permissions and archive
 * statistics onto SQL Server stored procedures whose names are prefixed with a configurable owner.
 * Each data method builds a new connection through GetSqlConnection, binds parameters to one
 * stored procedure, runs it and copies output IDs or reader rows back into entity objects. Create
 * and update share one procedure per entity: on Create the ID parameters are outputs that are read
 * back after execution, and otherwise they are inputs that identify the row. The list methods
 * assemble a T-SQL SELECT of IDs from a query object and pass it as text to a paging procedure,
 * which returns full rows plus a @TotalRecords output. Turning rows into objects is left to the
 * Populate…FromIDataReader helpers and to static helpers on TagDataProvider and PostDataProvider.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using SpaceBuilder.Components;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Blogs.Providers;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Providers;
using TunyNet.Utils;
using TunyNet.Data.Utils;
using TunyNet.Serialization;
using TunyNet.Common;

namespace SpaceBuilder.Blogs.SqlProviders
{
    /// <summary>
    /// Access information source blog data from the SQL Server
    /// </summary>
    public sealed class SqlBlogDataProvider : BlogDataProvider
    {
        #region Constructed function
        #region Construction

        /// <summary>
        /// Schema owner prefix joined with a dot to every stored procedure name and to the table
        /// names in the SQL built by the list methods. The constructor overwrites the "dbo"
        /// default.
        /// </summary>
        string databaseOwner = "dbo";
        /// <summary>
        /// Stays null until the constructor runs. GetSqlConnection reads it through the
        /// ConnectionString property on every call, so a later change applies to the next call.
        /// </summary>
        string connectionString = null;

        /// <summary>
        /// Both values are stored as given. A malformed connection string only shows up when
        /// GetSqlConnection runs.
        /// </summary>
        public SqlBlogDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }
        #endregion

        /// <summary>
        ///Get a SQLConnection
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            // The SqlConnection constructor parses the connection string. Any exception it throws
            // is replaced by an SBException of type ConfigurationError, so callers see a
            // configuration error instead of the parser's exception. The connection is returned
            // unopened, and each caller opens it just before executing.
            try { return new SqlConnection(this.ConnectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }
        #endregion


        #region Property
        /// <summary>
        /// Reads and writes the same field the constructor sets. No connection is cached, so
        /// setting it only affects connections created afterwards.
        /// </summary>
        public string ConnectionString
        {
            get { return this.connectionString; }
            set { this.connectionString = value; }
        }
        #endregion

        #region Blog Thread
        /// <summary>
        ///Create or update Blog Thread
        /// </summary>
        /// <param name="thread"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public override BlogThread CreateUpdateThread(BlogThread thread, DataProviderAction action)
        {
            // The connection is disposed in the finally block whether or not execution throws.
            SqlConnection myConnection = GetSqlConnection();
            SqlCommand myCommand;

            try
            {
                myCommand = new SqlCommand(databaseOwner + ".wl_BlogThread_CreateUpdate", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;

                // The procedure chooses between creating and updating from this integer. Both
                // actions send the same parameter list apart from the direction of the two ID
                // parameters.
                myCommand.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                // Both statistics flags are always sent as true from this method.
                myCommand.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;
                myCommand.Parameters.Add("@EnableUserStatistics", SqlDbType.Bit).Value = true;
                //Get ID
                if (action == DataProviderAction.Create)
                {
                    // With no input value, these two parameters are filled in by the procedure and
                    // read back after ExecuteNonQuery.
                    myCommand.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;
                    myCommand.Parameters.Add("@ThreadID", SqlDbType.Int).Direction = ParameterDirection.Output;
                }
                else
                {
                    // On update the existing IDs are sent as inputs to identify the thread and its
                    // opening post.
                    myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = thread.PostID;
                    myCommand.Parameters.Add("@ThreadID", SqlDbType.Int).Value = thread.ThreadID;
                }

                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = thread.SectionID;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = thread.UserID;
                myCommand.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = thread.Author;
                myCommand.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = thread.Subject;
                myCommand.Parameters.Add("@Body", SqlDbType.NText).Value = thread.Body;

                myCommand.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = thread.IsApproved;

                //Property
                SerializerData propertyData = thread.GetSerializerData();
                // GetSerializerData flattens the extended properties into two NText strings, the
                // names in Keys and the values in Values. Both strings are sent so the procedure
                // can store them as a pair.
                myCommand.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = propertyData.Keys;
                myCommand.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = propertyData.Values;
                // Enums are sent as their integer values, so renumbering BlogPostType or
                // BlogPostConfig changes what is stored.
                myCommand.Parameters.Add("@PostType", SqlDbType.Int).Value = (int)thread.BlogPostType;
                myCommand.Parameters.Add("@UserHostAddress", SqlDbType.NVarChar, 64).Value = thread.UserHostAddress;
                myCommand.Parameters.Add("@Excerpt",SqlDbType.NVarChar,500).Value = thread.Excerpt;

                //The title linked to internet (url rewriter)
                myCommand.Parameters.Add("@TitleUrl", SqlDbType.NVarChar, 256).Value = thread.TitleUrl;

                //Some properties and other
                myCommand.Parameters.Add("@PostConfig", SqlDbType.Int).Value = (int)thread.PostConfig;
                myCommand.Parameters.Add("@IsPublic", SqlDbType.Bit).Value = thread.IsPublic;
                myCommand.Parameters.Add("@IsLocked", SqlDbType.Bit).Value = thread.IsLocked;
                myCommand.Parameters.Add("@IsSticky", SqlDbType.Bit).Value = thread.IsSticky;
                // SQL Server datetime only covers the years 1753 to 9999, a narrower range than
                // DateTime, so StickyDate is passed through ValueHelper.GetSafeSqlDateTime before
                // it is bound.
                myCommand.Parameters.Add("@StickyDate", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(thread.StickyDate);
                // The connection stays open only for the single ExecuteNonQuery call. If that call
                // throws, the Close is skipped and the finally block disposes the connection
                // instead.
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                myConnection.Close();

                if (action == DataProviderAction.Create)
                {
                    try
                    { 
                        // Output values can only be read after execution. If the procedure leaves
                        // them as DBNull, Convert.ToInt32 throws InvalidCastException, the empty
                        // catch absorbs it and the thread keeps its previous IDs. Because ThreadID
                        // is converted first, a failure there also leaves PostID unassigned.
                        thread.ThreadID = Convert.ToInt32(myCommand.Parameters["@ThreadID"].Value);
                        thread.PostID = Convert.ToInt32(myCommand.Parameters["@PostID"].Value);
                    }
                    catch { }
                }

                // The same instance that was passed in is returned, now carrying any IDs assigned
                // on Create.
                return thread;
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }

        #endregion

        #region Blog Post
        /// <summary>
        ///Create or update a blog post
        /// </summary>
        /// <param name="post"></param>
        /// <returns></returns>
        public override BlogPost CreateUpdatePost(BlogPost post, DataProviderAction action)
        {
            // Follows the same connection, parameter and output-ID pattern as CreateUpdateThread,
            // but uses the post procedure. It sends no @EnableUserStatistics, SectionID or
            // ThreadID.
            SqlConnection myConnection = GetSqlConnection();
            SqlCommand myCommand;

            try
            {
                myCommand = new SqlCommand(databaseOwner + ".wl_BlogPost_CreateUpdate", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                // Action selects create or update inside wl_BlogPost_CreateUpdate.
                // @UpdateSectionStatistics is always true here as well.
                myCommand.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                myCommand.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;

                //Get ID
                if (action == DataProviderAction.Create)
                    myCommand.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;
                else
                    myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = post.PostID;

                //Input Parameters

                myCommand.Parameters.Add("@ParentID", SqlDbType.Int).Value = post.ParentID;
                // ParentID is set just above. GetBlogComments treats rows with ParentID > 0 as
                // comments, and the tag and subject filters in GetBlogThreads treat ParentID = 0
                // as a thread's opening post.
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = post.UserID;
                myCommand.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = post.Author;
                myCommand.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = post.Subject;
                myCommand.Parameters.Add("@Body", SqlDbType.NText).Value = post.Body;

                //Property
                SerializerData propertyData = post.GetSerializerData();
                // Same two-string property encoding as threads, taken from
                // post.GetSerializerData().
                myCommand.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = propertyData.Keys;
                myCommand.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = propertyData.Values;
                myCommand.Parameters.Add("@PostType", SqlDbType.Int).Value = (int)post.BlogPostType;
                myCommand.Parameters.Add("@UserHostAddress", SqlDbType.NVarChar, 64).Value = post.UserHostAddress;

                myCommand.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = post.IsApproved;

                //Title linked to internet (url rewriter)
                myCommand.Parameters.Add("@TitleUrl", SqlDbType.NVarChar, 256).Value = post.TitleUrl;

                // The connection is opened only around the single execution, and the finally block
                // disposes it if execution throws.
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                myConnection.Close();

                if (action == DataProviderAction.Create)
                {
                    // Only Create reads @PostID back. A DBNull value makes Convert.ToInt32 throw,
                    // the catch absorbs it, and post.PostID is left unchanged.
                    try { post.PostID = Convert.ToInt32(myCommand.Parameters["@PostID"].Value); }
                    catch { }
                }

                // Returns the caller's instance, mutated in place.
                return post;
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }
        /// <summary>
        ///Remove Blog Post
        /// </summary>
        /// <param name="postID"></param>
        public override void DeletePost(int postID)
        {
            // The using block disposes the connection even if ExecuteNonQuery throws. Only the
            // post ID is sent, so anything done to related rows happens inside wl_BlogPost_Delete.
            using (SqlConnection myConnection = GetSqlConnection())
            {
                // Deletion goes through its own procedure, unlike sections, where one procedure
                // also handles Delete.
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogPost_Delete", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;

                myConnection.Open();
                myCommand.ExecuteNonQuery();
                myConnection.Close();
            }
        }
        #endregion

        #region Weblog management
        /// <summary>
        ///Create or update Blog
        /// </summary>
        /// <param name="weblog"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public override Weblog CreateUpdateSection(Weblog weblog, DataProviderAction action)
        {
            // Same create/update pattern as threads and posts, against
            // wl_BlogSection_CreateUpdateDelete, which DeleteSection also calls.
            SqlConnection myConnection = GetSqlConnection();
            SqlCommand myCommand;
            
            try
            {
                // One procedure serves Create, Update and Delete. The @Action value chooses the
                // branch.
                myCommand = new SqlCommand(databaseOwner + ".wl_BlogSection_CreateUpdateDelete", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;

                //input parameter
                myCommand.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                // On Create, SectionID is an output filled by the procedure. On Update, the
                // existing SectionID identifies the blog.
                if (action == DataProviderAction.Create)
                    myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Direction = ParameterDirection.Output;
                else
                    myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = weblog.SectionID;

                // ApplicationKey is the value GetBlogSection(string) later looks a blog up by.
                myCommand.Parameters.Add("@ApplicationKey", SqlDbType.NVarChar, 256).Value = weblog.ApplicationKey;
                myCommand.Parameters.Add("@SectionName", SqlDbType.NVarChar, 512).Value = weblog.SectionName;
                myCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 2000).Value = weblog.Description;
                

                // The IsActive value stored here is what GetBlogSections filters on when
                // ActiveStatus is not All.
                myCommand.Parameters.Add("@IsActive", SqlDbType.Bit).Value = weblog.IsActive;
                myCommand.Parameters.Add("@IsSearchable", SqlDbType.Bit).Value = weblog.IsSearchable;
                myCommand.Parameters.Add("@EnableAnonymousPosting", SqlDbType.Bit).Value = weblog.EnableAnonymousPosting;

                //Property
                SerializerData propertyData = weblog.GetSerializerData();
                // Extended section properties use the same names/values string pair as threads and
                // posts.
                myCommand.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = propertyData.Keys;
                myCommand.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = propertyData.Values;

                // Opened just before execution and closed right after. The finally block disposes
                // the connection on failure.
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                myConnection.Close();

                //Obtaining ID
                if (action == DataProviderAction.Create)
                {
                    // The new ID is copied only on Create. A DBNull output is absorbed by the
                    // catch, so SectionID stays as it was.
                    try { weblog.SectionID = Convert.ToInt32(myCommand.Parameters["@SectionID"].Value); }
                    catch { }
                }

                // Returns the same Weblog instance that was passed in.
                return weblog;
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }


        }


        /// <summary>
        ///Remove Blog
        /// </summary>
        /// <param name="sectionID"></param>
        public override void DeleteSection(int sectionID)
        {
            // Sends only @Action and @SectionID to the shared create/update/delete procedure. None
            // of the name, flag or property parameters are supplied.
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogSection_CreateUpdateDelete", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;

                //input parameter
                myCommand.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Delete;
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;

                myConnection.Open();
                myCommand.ExecuteNonQuery();
                myConnection.Close();
            }
        }


        #endregion

        #region Blog Post Approvals

        /// <summary>
        ///Approve Blog Post or approve comments
        /// </summary>
        /// <param name="postID"></param>
        /// <param name="isApproved"></param>
        public override void ApprovePost(int postID, bool isApproved)
        {
            // Sets the approval flag of one row in the posts procedure. Comments are rows of the
            // same posts table, so this covers both kinds.
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogPost_Approve", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;

                myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                // Passing false marks the post as not approved rather than deleting it.
                myCommand.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = isApproved;

                myConnection.Open();
                myCommand.ExecuteNonQuery();
                myConnection.Close();
            }
        }
        #endregion

        #region Obtain a single blog  information from the data reader

        /// <summary>
        ///Single information from data reader, Obtain blog start
        /// </summary>
        /// <returns></returns>
        public override BlogThread GetBlogThread(int postID, bool isPublicFilter, bool includeTags)
        {
            // The reader uses CommandBehavior.CloseConnection, so closing the reader also closes
            // the connection. The explicit Close and the Dispose in finally run afterwards.
            SqlConnection myConnection = GetSqlConnection();
            try
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogThread_GetByPostID", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                myCommand.Parameters.Add("@IsPublicFilter", SqlDbType.Bit).Value = isPublicFilter;
                myCommand.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = includeTags;
                BlogThread thread = null;
                myConnection.Open();
                // The procedure returns the thread row first and, when @IncludeTags is true, a
                // second result set of tag rows.
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    // Only the first row is used. No row, including one excluded by
                    // @IsPublicFilter, leaves thread null, and the tag set is then never read.
                    if (reader.Read())
                    {
                        thread = PopulateBlogThreadFromIDataReader(reader);
                        // NextResult is only tried when tags were requested. If it returns false,
                        // the thread keeps whatever Tags the populate helper gave it.
                        if (includeTags && reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                // Every row of the second result set is treated as a tag of this
                                // one thread. This uses the single-argument helper, unlike the
                                // list query, which passes true as a second argument.
                                thread.Tags.Add(TagDataProvider.PopulateUserTagFromIDataReader(reader));
                            }
                        }
                    }
                    reader.Close();
                }
                myConnection.Close();
                return thread;
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }

        /// <summary>
        ///Single information from data reader, Obtain blog start
        /// </summary>
        /// <returns></returns>
        public override BlogPost GetBlogPost(int postID,bool isApprovedFilter)
        {
            SqlConnection myConnection = GetSqlConnection();
            try
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogPost_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                myCommand.Parameters.Add("@IsApprovedFilter", SqlDbType.Bit).Value = isApprovedFilter;
                BlogPost post = null;
                myConnection.Open();
                // SingleRow lets the provider stop after one row, and CloseConnection ties the
                // connection's lifetime to the reader.
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.SingleRow | CommandBehavior.CloseConnection))
                {
                    // Returns null when the ID does not exist or the row is excluded by
                    // @IsApprovedFilter.
                    if (reader.Read())
                    {
                        post = PopulateBlogPostFromIDataReader(reader);
                    }
                    reader.Close();
                }
                myConnection.Close();
                return post;
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }
        #endregion

        #region Get Manybloginformation (List or paging data collection)

        #region Getting multiple blog article lists

        /// <summary>
        ///According to the query condition query Blog Thread
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public override PagingDataSet<BlogThread> GetBlogThreads(BlogThreadQuery query)
        {
            // The connection is disposed by the using block and the command by the inner finally.
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogThreads_GetSet", myConnection);
                try
                {

                    myCommand.CommandType = CommandType.StoredProcedure;
                    // The whole generated batch runs at READ UNCOMMITTED, so the ID list can
                    // include rows from uncommitted transactions. The SELECT built here only
                    // yields ordered ThreadIDs, and the text goes to wl_BlogThreads_GetSet, whose
                    // reader then returns the full thread rows.
                    StringBuilder sbSqlPopulate = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");
                    //The Select
                    StringBuilder selSqlPopulate = new StringBuilder(" select ");
                    // With IgnorePaging the ID list is capped at PageSize, so a PageSize of 10
                    // produces "select Top 10 T.ThreadID". Otherwise MaxRecords caps it only when
                    // it is positive, and 0 or less leaves the list uncapped.
                    if (query.IgnorePaging)
                    {
                        selSqlPopulate.AppendFormat(" Top {0} ", query.PageSize);
                    }
                    else
                    {
                        if (query.MaxRecords > 0)
                            selSqlPopulate.AppendFormat(" Top {0} ", query.MaxRecords);
                    }
                    //Thread

                    selSqlPopulate.Append(" T.ThreadID ");
                    //From
                    StringBuilder fromSqlPopulate = new StringBuilder();
                    //from blogthreads
                    fromSqlPopulate.AppendFormat(" from {0}.wl_BlogThreads T ", databaseOwner);
                    //Where
                    StringBuilder whereSqlPopulate = new StringBuilder(" WHERE 1 = 1 ");
                    //sort
                    StringBuilder orderSqlPopulate = new StringBuilder(" ORDER BY ");

                    #region According to the query condition to query Thread

                    // Integer IDs are formatted straight into the text. A value of 0 or less skips
                    // the filter entirely.
                    if (query.SectionID > 0)
                        whereSqlPopulate.AppendFormat(" and T.SectionID = {0} ", query.SectionID);
                    if (query.UserID > 0)
                        whereSqlPopulate.AppendFormat(" and T.UserID = {0} ", query.UserID);
                    // Records whether alias P (wl_BlogPosts) has already been joined, so the
                    // keyword filter does not add a second join under the same alias.
                    bool HasTableJoined = false;
                    if (!ValueHelper.IsNullOrEmpty(query.TagName))
                    {
                        //According to tag name to query
                        fromSqlPopulate.AppendFormat(" join {0}.wl_BlogPosts P on T.ThreadID =P.ThreadID join {0}.wl_ItemsInUserTags IIUT on IIUT.ItemID = P.PostID inner join {0}.wl_UserTags UT on UT.TagID = IIUT.TagID ", databaseOwner);
                        // The tag must belong to the thread's opening post (ParentID = 0) and have
                        // TagType 11. Doubling single quotes keeps the name inside the SQL string
                        // literal, so a tag O'Neil is written as 'O''Neil'.
                        whereSqlPopulate.AppendFormat(" and P.ParentID = 0 and UT.TagType = 11 and UT.TagName = '{0}' ", query.TagName.Replace("'", "''"));
                        HasTableJoined = true;
                    }

                    // Subject keywords match anywhere in the opening post's subject. Quotes are
                    // doubled as above, while % and _ in the keywords still act as LIKE wildcards.
                    if (!ValueHelper.IsNullOrEmpty(query.SubjectKeywords))
                    {
                        if (!HasTableJoined)
                        {
                            fromSqlPopulate.AppendFormat(" join {0}.wl_BlogPosts P on T.ThreadID =P.ThreadID ", databaseOwner);
                        }
                        //According to the Subject degree
                        whereSqlPopulate.AppendFormat(" and P.Subject like '%{0}%' and P.ParentID = 0 ", query.SubjectKeywords.Replace("'", "''"));
                    }

                    // The bitmask test requires every requested flag bit to be set. Flags 6
                    // produce "T.PostConfig & 6 = 6", which matches stored values 6, 7 and 14 but
                    // not 2.
                    if (query.PostConfig != BlogPostConfig.Empty)
                        whereSqlPopulate.AppendFormat(" and T.PostConfig & {0} = {0} ", (int)query.PostConfig); 
                    if (query.IsPublicFilter)
                        whereSqlPopulate.Append(" and T.IsPublic = 1 ");
                    // Only the Day, Month and Year thread types add a date condition. Default and
                    // Tag ignore DateFilter.
                    if (query.BlogThreadType != BlogThreadType.Default && query.BlogThreadType != BlogThreadType.Tag)
                    {
                        //According to the date of the query
                        DateTime date = ValueHelper.GetSafeSqlDateTime(query.DateFilter);
                        // Day compares the day, month and year parts separately, so a filter on
                        // the 5th of March in some year emits Day = 5, Month = 3 and that year.
                        if (query.BlogThreadType == BlogThreadType.Day)
                        {
                            whereSqlPopulate.AppendFormat(" and Day(T.PostDate) = {0} and Month(T.PostDate) = {1} and Year(T.PostDate) = {2} ", date.Day, date.Month, date.Year);
                        }
                        else if (query.BlogThreadType == BlogThreadType.Month)
                        {
                            // ISO 8601 ("s"), which the database reads the same in every culture
                            whereSqlPopulate.AppendFormat(" and (T.PostDate >= '{0}' and T.PostDate < '{1}') ", date.ToString("s"), date.AddMonths(1).ToString("s"));
                        }
                        else // BlogThreadType.Year
                        {
                            // Any type other than Day or Month that reaches this branch is treated
                            // as Year and matches on the year part only.
                            whereSqlPopulate.AppendFormat(" and Year(T.PostDate) = {0} ", date.Year);
                        }
                    }
                    // An unrecognised SortBy falls back to PostDate.
                    switch (query.SortBy)
                    {
                        case BlogThreadSortBy.MostRecent: orderSqlPopulate.Append(" T.PostDate "); break;
                        case BlogThreadSortBy.TotalReplies: orderSqlPopulate.Append(" T.ReplyCount "); break;
                        case BlogThreadSortBy.TotalViews: orderSqlPopulate.Append(" T.HitTimes "); break;
                        case BlogThreadSortBy.TotalRatings: orderSqlPopulate.Append(" T.RatingSum "); break;
                        default: orderSqlPopulate.Append(" T.PostDate "); break;
                    }
                    // Without the desc keyword SQL Server sorts ascending, so every sort order
                    // other than Descending gives ascending results.
                    if (query.SortOrder == SpaceBuilder.Components.SortOrder.Descending)
                        orderSqlPopulate.Append(" desc ");  
                    #endregion

                    // The pieces must be joined in SELECT, FROM, WHERE, ORDER BY order, after the
                    // isolation-level prefix, to form one valid batch.
                    sbSqlPopulate.Append(selSqlPopulate.ToString());
                    sbSqlPopulate.Append(fromSqlPopulate.ToString());
                    sbSqlPopulate.Append(whereSqlPopulate.ToString());
                    sbSqlPopulate.Append(orderSqlPopulate.ToString());

                    #region Assigned parameters

                    // The generated text goes in as a single NText parameter. PageIndex and
                    // PageSize choose which slice of the ID list the procedure returns as rows.
                    myCommand.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sbSqlPopulate.ToString();
                    myCommand.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                    myCommand.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                    // The procedure sets the total count of matching IDs here. It is read only
                    // after the reader is closed.
                    myCommand.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;
                    // When true, the procedure adds a second result set of tag rows that each
                    // carry a PostID.
                    myCommand.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = query.IncludeTags;
                    #endregion

                    PagingDataSet<BlogThread> threads = new PagingDataSet<BlogThread>();

                    myConnection.Open();
                    using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        // Records keep the order in which the procedure returns the rows.
                        while (reader.Read())
                        {
                            threads.Records.Add(PopulateBlogThreadFromIDataReader(reader));
                        }
                        // Each tag row is attached to the first thread on the page whose PostID
                        // matches, found by a linear scan of the page. Tag rows whose PostID
                        // matches no thread on the page are dropped.
                        if (query.IncludeTags && reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                int postID = Convert.ToInt32(reader["PostID"]);
                                foreach (BlogThread thread in threads.Records)
                                {
                                    if (thread.PostID == postID)
                                    {
                                        thread.Tags.Add(TagDataProvider.PopulateUserTagFromIDataReader(reader,true));
                                        break;
                                    }
                                }
                            }
                        }

                        // SqlClient fills output parameters only once the reader is closed, so the
                        // Close must come before @TotalRecords is read. The (int) cast throws if
                        // the procedure leaves it as DBNull.
                        reader.Close();
                        threads.TotalRecords = (int)(myCommand.Parameters["@TotalRecords"].Value);
                    }
                    myConnection.Close();
                    return threads;
                }
                finally
                {
                    // Disposes the command on every path. The surrounding using block handles the
                    // connection.
                    if (myCommand != null)
                        myCommand.Dispose();
                }
            }
        }

        #endregion

        #region Getting a list of comments

        /// <summary>
        ///Query According to the review review record, the record is stored in the Posts table, and provides many-page query
        /// </summary>
        /// <param name="query">Comment query conditions</param>
        /// <returns>Comment paging data collection</returns>
        public override PagingDataSet<BlogPost> GetBlogComments(BlogCommentQuery query)
        {
            // Builds a paging query over the posts table restricted to comments and runs it
            // through wl_BlogPosts_GetSet. The connection is disposed in the outer finally.
            SqlConnection myConnection = GetSqlConnection();
            try
            {
                //Construct Command text

                #region Prepare and Log Query Statement
                //Query Start
                StringBuilder sbSqlPopulate = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");

                StringBuilder selSqlPopulate = new StringBuilder(" select ");
                if (query.IgnorePaging)
                {
                    // PageSize and MaxRecords go through ValueHelper.GetSafeSqlInt before being
                    // written as TOP values, with the same IgnorePaging and MaxRecords rules as in
                    // GetBlogThreads.
                    selSqlPopulate.AppendFormat(" Top {0} ", ValueHelper.GetSafeSqlInt(query.PageSize));
                }
                else
                {
                    if (query.MaxRecords > 0)
                        selSqlPopulate.AppendFormat(" Top {0} ", ValueHelper.GetSafeSqlInt(query.MaxRecords));
                }

                selSqlPopulate.Append(" P.PostID ");
                StringBuilder fromSqlPopulate = new StringBuilder(" FROM " + this.databaseOwner + ".wl_BlogPosts P ");

                // ParentID > 0 is the condition that separates comments from opening posts.
                // Because it is always present, the other filters can start with "and".
                StringBuilder whereSqlPopulate = new StringBuilder(" WHERE P.ParentID > 0 ");

                StringBuilder orderSqlPopulate = new StringBuilder(" ORDER BY ");

                #endregion


                #region Based on the query conditions  splicing Query Statement

                // SectionID and UserID filter only when positive.
                if (query.SectionID > 0)
                    whereSqlPopulate.AppendFormat(" and P.SectionID = {0} ", query.SectionID);
                // ThreadID filters whenever it is greater than -1, so 0 is a usable filter value
                // here.
                if (query.ThreadID > -1)
                    whereSqlPopulate.AppendFormat(" and P.ThreadID = {0} ", query.ThreadID);
                // A null approval status returns approved and unapproved comments alike. A set
                // value is written as the enum's integer and compared with the IsApproved bit.
                if (query.CommentApprovalStatus != null)
                    whereSqlPopulate.AppendFormat(" and P.IsApproved = {0} ", (int)query.CommentApprovalStatus.Value);
                if (query.UserID > 0)
                    whereSqlPopulate.AppendFormat(" and P.UserID = {0} ", query.UserID);
                // Body keywords match anywhere in the comment text, with single quotes doubled to
                // stay inside the literal.
                if (!ValueHelper.IsNullOrEmpty(query.BodyKeywords))
                    whereSqlPopulate.AppendFormat(" and P.Body like '%{0}%' ", query.BodyKeywords.Replace("'", "''"));

                //Sort type
                switch (query.SortBy)
                {
                    // Both the PostDate case and the default sort on PostDate.
                    case BlogCommentSortBy.PostDate: orderSqlPopulate.Append(" P.PostDate "); break;
                    default: orderSqlPopulate.Append(" P.PostDate "); break;
                }

                //Sort by
                if (query.SortOrder == SpaceBuilder.Components.SortOrder.Descending)
                    orderSqlPopulate.Append(" desc ");
                #endregion


                // The batch is assembled in the same prefix, SELECT, FROM, WHERE, ORDER BY order
                // as the thread query.
                sbSqlPopulate.Append(selSqlPopulate.ToString());
                sbSqlPopulate.Append(fromSqlPopulate.ToString());
                sbSqlPopulate.Append(whereSqlPopulate.ToString());
                sbSqlPopulate.Append(orderSqlPopulate.ToString());

                //Load Command, assigned parameters, perform queries
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogPosts_GetSet", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                // The generated text and the paging values are bound. PageSize goes through
                // GetSafeSqlInt here as well.
                myCommand.Parameters.Add("@sqlPopulate", SqlDbType.NText).Value = sbSqlPopulate.ToString();
                myCommand.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                myCommand.Parameters.Add("@PageSize", SqlDbType.Int).Value = ValueHelper.GetSafeSqlInt(query.PageSize);
                myCommand.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;
                PagingDataSet<BlogPost> comments = new PagingDataSet<BlogPost>();

                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        comments.Records.Add(PopulateBlogPostFromIDataReader(reader));
                    }
                    reader.Close();
                    // Read after the reader is closed, because SqlClient only populates output
                    // parameters then.
                    comments.TotalRecords = (int)(myCommand.Parameters["@TotalRecords"].Value);
                }
                myConnection.Close();

                return comments;

            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }

        #endregion

        #region Getting a list of related blog information
        /// <summary>
        ///Get related blog information based on the query conditions
        /// </summary>
        /// <param name="applicationKey">Application key</param>
        /// <returns></returns>
        public override Weblog GetBlogSection(string applicationKey)
        {
            SqlConnection myConnection = GetSqlConnection();
            try
            {
                // Shares wl_BlogSection_Get with the integer overload but sends only
                // @ApplicationKey. The first returned row is mapped, and null is returned when
                // there is none.
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogSection_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@ApplicationKey", SqlDbType.NVarChar, 256).Value = applicationKey;
                Weblog weblog = null;
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                    {
                        weblog = PopulateBlogSectionFromIDataReader(reader);
                    }
                    reader.Close();
                }
                myConnection.Close();
                return weblog;
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }

        /// <summary>
        ///Get related blog information based on the query conditions
        /// </summary>
        /// <param name="sectionID">Section ID</param>
        /// <returns></returns>
        public override Weblog GetBlogSection(int sectionID)
        {
            SqlConnection myConnection = GetSqlConnection();
            try
            {
                // Sends only @SectionID to the same procedure the ApplicationKey overload uses.
                // The first row is mapped, and null is returned when there is none.
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogSection_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                Weblog weblog = null;
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                    {
                        weblog = PopulateBlogSectionFromIDataReader(reader);
                    }
                    reader.Close();
                }
                myConnection.Close();
                return weblog;
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }

        /// <summary>
        ///Get a paging data set of blog information
        /// </summary>
        /// <returns></returns>
        public override PagingDataSet<Weblog> GetBlogSections(BlogQuery query)
        {
            SqlConnection myConnection = GetSqlConnection();
            try
            {
                // Builds a paging query over wl_BlogSections and runs it through
                // wl_BlogSections_GetSet, disposing the connection in finally.
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogSections_GetSet", myConnection);

                myCommand.CommandType = CommandType.StoredProcedure;
                #region Login query statement
                StringBuilder sbSqlPopulate = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED " );
                //The Select
                StringBuilder selSqlPopulate = new StringBuilder(" select ");
                // Same TOP rules as the other list queries: PageSize when paging is ignored,
                // otherwise MaxRecords when it is positive.
                if (query.IgnorePaging)
                {
                    selSqlPopulate.AppendFormat(" Top {0} ", query.PageSize);
                }
                else
                {
                    if (query.MaxRecords > 0)
                        selSqlPopulate.AppendFormat(" Top {0} ", query.MaxRecords);
                }
                selSqlPopulate.Append(" B.SectionID ");
                //From
                StringBuilder fromSqlPopulate = new StringBuilder();
                fromSqlPopulate.AppendFormat(" FROM {0}.wl_BlogSections B ", databaseOwner);
                //Where
                StringBuilder whereSqlPopulate = new StringBuilder(" WHERE ");
                //sort

                StringBuilder orderSqlPopulate = new StringBuilder(" ORDER BY ");


                #endregion

                #region According to the query condition to query blog information

                // A specific ActiveStatus is written as its integer and compared with the IsActive
                // bit. All falls back to "1=1" so the later "and" still parses.
                if (query.ActiveStatus != BlogActiveStatus.All)
                    whereSqlPopulate.AppendFormat(" B.IsActive = {0} ", (int)query.ActiveStatus);
                else
                    whereSqlPopulate.Append(" 1=1 ");

                // Keeps only blogs whose stored PostCount is above zero.
                if (query.OnlyShowHasContent)
                    whereSqlPopulate.Append(" and B.PostCount > 0 ");

                //Sort type
                switch (query.SortBy)
                {
                    // An unrecognised SortBy falls back to CreateDate, and the default order is
                    // ascending.
                    case SortBlogsBy.CreateDate: orderSqlPopulate.Append(" B.CreateDate "); break;
                    case SortBlogsBy.Points: orderSqlPopulate.Append(" B.Points "); break;
                    case SortBlogsBy.PostCount: orderSqlPopulate.Append(" B.PostCount "); break;
                    case SortBlogsBy.CommentCount: orderSqlPopulate.Append(" B.CommentCount "); break;
                    case SortBlogsBy.WeekHitTimes: orderSqlPopulate.Append(" B.WeekHitTimes "); break;
                    case SortBlogsBy.HitTimes: orderSqlPopulate.Append(" B.HitTimes "); break;
                    default: orderSqlPopulate.Append(" B.CreateDate "); break;
                }
                //Sort
                if (query.SortOrder == SpaceBuilder.Components.SortOrder.Descending)
                    orderSqlPopulate.Append(" desc");
                #endregion

                //Assigned parameters
                sbSqlPopulate.Append(selSqlPopulate.ToString());
                sbSqlPopulate.Append(fromSqlPopulate.ToString());
                sbSqlPopulate.Append(whereSqlPopulate.ToString());
                sbSqlPopulate.Append(orderSqlPopulate.ToString());


                // The same parameter set as the thread paging call, minus @IncludeTags.
                myCommand.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sbSqlPopulate.ToString();
                myCommand.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                myCommand.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                myCommand.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<Weblog> weblogs = new PagingDataSet<Weblog>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        weblogs.Records.Add(PopulateBlogSectionFromIDataReader(reader));
                    }
                    reader.Close();
                    // Read after the reader is closed, when SqlClient has filled the output
                    // parameter.
                    weblogs.TotalRecords = (int)(myCommand.Parameters["@TotalRecords"].Value);
                }
                // The command is disposed here explicitly, since this method has no finally block
                // for it.
                myCommand.Dispose();
                myConnection.Close();

                return weblogs;

            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }

        }

        #endregion

        #endregion

        #region Getting a list of permission-related information

        /// <summary>
        ///Obtain the role permissions of a blog
        /// </summary>
        /// <param name="sectionID">Section ID</param>
        public override Dictionary<string, PermissionBase> GetPermissions(int sectionID)
        {
            // Returns one permission object per role name, keyed by the lower-cased name. The
            // connection is disposed in finally.
            SqlConnection myConnection = GetSqlConnection();
            try
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Section_Permissions_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;

                Dictionary<string, PermissionBase> items = new Dictionary<string, PermissionBase>();
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                // ApplicationType is always sent as 1 from this provider.
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = 1;
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        // Each row is read into a new WeblogPermission by the shared
                        // PostDataProvider helper.
                        WeblogPermission permission = new WeblogPermission();
                        PostDataProvider.PopulatePermissionFromIDataReader(permission, reader);
                        // Keys are lower-cased, so rows for "Admin" and "admin" end up in one
                        // entry under "admin". The later row is folded into the first one seen
                        // through PermissionBase.Merge.
                        if (items.ContainsKey(permission.RoleName.ToLower()))
                        {
                            PermissionBase pb = items[permission.RoleName.ToLower()];

                            pb.Merge(permission);
                        }
                        else
                        {
                            items.Add(permission.RoleName.ToLower(), permission);
                        }
                    }
                    reader.Close();
                }
                myConnection.Close();
                return items;
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }

        #endregion

        #region Blog Monthly Statistics
        /// <summary>
        ///Get is set on a month-by monthly statistics
        /// </summary>
        /// <param name="sectionID">Blog ID</param>
        /// <param name="month">need statistics  Months (Year and Month Information)</param>
        /// <returns></returns>
        public override Dictionary<int,ArchiveDataItem> GetStatByMonth(int sectionID,DateTime month)
        { 
            //Get "daily, monthly and annual statistics, through the SQL Server cumulative computation"
            SqlConnection myConnection = GetSqlConnection();
            try
            {
                // Command and connection each get their own finally block, so both are disposed
                // even when execution or row mapping throws.
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogThreads_StatByMonth", myConnection);
                try
                {
                    myCommand.CommandType = CommandType.StoredProcedure;

                    myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;

                    // Year and month come from the DateTime argument, and its day and time parts
                    // are ignored.
                    myCommand.Parameters.Add("@Year", SqlDbType.Int).Value = month.Year;
                    myCommand.Parameters.Add("@Month", SqlDbType.Int).Value = month.Month;

                    myConnection.Open();
                    // Only the first result set is read. Each row must supply int Year, Month, Day
                    // and Count columns, or the casts below throw.
                    using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection))
                    {
                        Dictionary<int, ArchiveDataItem> items = new Dictionary<int, ArchiveDataItem>();
                        ArchiveDataItem item = null;
                        while (reader.Read())
                        {
                            item = new ArchiveDataItem();
                            // The DateTime constructor throws if the three columns do not form a
                            // valid date.
                            item.Date = new DateTime((int)reader["Year"], (int)reader["Month"], (int)reader["Day"]);
                            item.Count = (int)reader["Count"];
                            // Keyed by day of month, so a row with Day 5 and Count 2 becomes
                            // items[5] with Count 2. A second row for the same day makes
                            // Dictionary.Add throw ArgumentException.
                            items.Add(item.Date.Day, item);
                        }
                        reader.Close();
                        myConnection.Close();
                        myCommand.Dispose();

                        return items;
                    }
                }
                finally
                {
                    if (myCommand != null)
                        myCommand.Dispose();
                }
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }

        /// <summary>
        ///According to the blog to get blog Monthly Statistics
        /// </summary>
        /// <param name="sectionID"></param>
        /// <returns></returns>
        public override List<ArchiveDataItem> GetStatByMonths(int sectionID)
        {
            //Get "daily, monthly and annual statistics, through the SQL Server cumulative computation"
            SqlConnection myConnection = GetSqlConnection();
            try
            {
                // Calls the same procedure as GetStatByMonth but passes only @SectionID. The rows
                // are then read as one count per month.
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_BlogThreads_StatByMonth", myConnection);
                try
                {
                    myCommand.CommandType = CommandType.StoredProcedure;

                    myCommand.Parameters.Add("@SectionID", SqlDbType.Int, 4).Value = sectionID;

                    myConnection.Open();
                    using (SqlDataReader reader =
                    myCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection))
                    {
                        List<ArchiveDataItem> items = new List<ArchiveDataItem>();
                        ArchiveDataItem item = null;
                        while (reader.Read())
                        {
                            item = new ArchiveDataItem();
                            // The Day column is not read here, and every item is dated to the 1st
                            // of its month.
                            item.Date = new DateTime((int)reader["Year"], (int)reader["Month"], 1);
                            item.Count = (int)reader["Count"];
                            // The list keeps the order of the procedure's rows and does not merge
                            // duplicates.
                            items.Add(item);
                        }
                        reader.Close();
                        myConnection.Close();
                        myCommand.Dispose();

                        return items;
                    }
                }
                finally
                {
                    if (myCommand != null)
                        myCommand.Dispose();
                }
            }
            finally
            {
                if (myConnection != null)
                    myConnection.Dispose();
            }
        }
        #endregion
    }
}
