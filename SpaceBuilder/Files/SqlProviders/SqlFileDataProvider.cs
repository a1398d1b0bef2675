/*
 * Maps the file-sharing module's sections, threads, comments, category links and section
 * permissions onto SQL Server stored procedures, filling entity objects from the rows they return.
 * Each public method opens its own connection from the stored connection string, runs one
 * procedure prefixed with the configured database owner, and closes the connection before
 * returning, so instances hold no per-call state. Writes bind entity fields as typed parameters,
 * and creates copy generated keys back onto the passed object from output parameters. Paged reads
 * build a SELECT of ids as text, with TOP, WHERE and ORDER BY chosen from the query object. That
 * text goes to a *_GetSet procedure along with PageIndex and PageSize, and the total comes back
 * through an output parameter.
 */
namespace SpaceBuilder.Files.SqlProviders
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Data;
    using System.Data.SqlClient;
    using SortOrder = SpaceBuilder.Components.SortOrder; // System.Data.SqlClient has a SortOrder too since .NET 4.5
    using TunyNet.Utils;
    using TunyNet.Common;
    using TunyNet.Serialization;
    using TunyNet.Data.Utils;
    using SpaceBuilder.Components;
    using SpaceBuilder.Posts.Components;
    using SpaceBuilder.Posts.Permissions;
    using SpaceBuilder.Posts.Providers;
    using SpaceBuilder.Files.Components;
    using SpaceBuilder.Files.Providers;

    /// <summary>
    /// The only state is the owner prefix and the connection string, both set at construction;
    /// every method builds and disposes its own connection and command.
    /// </summary>
    public sealed class SqlFileDataProvider : FileDataProvider
    {
        /// <summary>
        /// Goes before every procedure and table name this class emits, e.g. "dbo" yields
        /// dbo.wl_FileSection_Get. The constructor always overwrites this default.
        /// </summary>
        private string databaseOwner = "dbo";
        private string connectionString = null;

        /// <summary>
        /// Argument order is owner first, then connection string; swapping them would produce
        /// procedure names like "Server=....wl_FileSection_Get".
        /// </summary>
        public SqlFileDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Only construction of the connection is wrapped, so a connection string the SqlConnection
        /// constructor rejects surfaces as SBException with BadApplicationSettings. Failures at
        /// Open are not caught here and reach the caller unchanged.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try
            {
                return new SqlConnection(this.ConnectionString);
            }
            catch
            {
                throw new SBException(SBExceptionType.BadApplicationSettings, "SQL Connection String is invalid.");
            }
        }

        /// <summary>
        /// A new value affects only connections created after it is set, because GetSqlConnection
        /// reads this property on each call.
        /// </summary>
        public string ConnectionString
        {
            get { return this.connectionString; }
            set { this.connectionString = value; }
        }

        public override FileSection CreateUpdateSection(FileSection section, DataProviderAction action)
        {
            #region Store procedure parameters

            /*
             @Action int,
             @SectionID int output,
             @ApplicationKey nvarchar(256),
             @SectionName nvarchar(512),
             @Description nvarchar(2000),
             @IsActive bit,
             @IsSearchable bit,
             @EnableAnonymousPosting bit,
             @GroupID int,
             @ClubID int,
             @SortOrder int,
             @PropertyNames ntext,
             @PropertyValues ntext
             */

            #endregion

            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileSection_CreateUpdateDelete", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                // On create the id is an output the procedure fills in. On any other action it is
                // an input naming the row to change.
                if (action == DataProviderAction.Create)
                    cmd.Parameters.Add("@SectionID", SqlDbType.Int).Direction = ParameterDirection.Output;
                else
                    cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = section.SectionID;
                cmd.Parameters.Add("@ApplicationKey", SqlDbType.NVarChar, 256).Value = section.ApplicationKey;
                cmd.Parameters.Add("@SectionName", SqlDbType.NVarChar, 512).Value = section.SectionName;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 2000).Value = section.Description;
                cmd.Parameters.Add("@IsActive", SqlDbType.Bit).Value = section.IsActive;
                cmd.Parameters.Add("@IsSearchable", SqlDbType.Bit).Value = section.IsSearchable;
                cmd.Parameters.Add("@EnableAnonymousPosting", SqlDbType.Bit).Value = section.EnableAnonymousPosting;
                cmd.Parameters.Add("@GroupID", SqlDbType.Int).Value = section.GroupID;
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = section.ClubID;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = section.SortOrder;
                // Extended properties travel as two parallel ntext strings, keys and values,
                // produced by the section's serializer.
                SerializerData sdata = section.GetSerializerData();
                cmd.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = sdata.Keys;
                cmd.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = sdata.Values;

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                // The output value is read only after ExecuteNonQuery has completed. If it cannot
                // be converted, for example because it is DBNull, the exception is swallowed and
                // SectionID keeps whatever value it had before.
                if (action == DataProviderAction.Create)
                {
                    try
                    {
                        section.SectionID = Convert.ToInt32(cmd.Parameters["@SectionID"].Value);
                    }
                    catch { }
                }
                return section;
            }
        }

        public override void DeleteSection(int sectionID)
        {
            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileSection_CreateUpdateDelete", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.DeleteByPrimaryID;
                cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Looks up a section by application key and returns null when the procedure yields no row.
        /// Only the first row is read if several come back.
        /// </summary>
        public override FileSection GetSection(string applicationKey)
        {
            #region Store procedure parameters
            /*
              @ApplicationKey nvarchar(256)
             */
            #endregion

            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileSection_Get", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ApplicationKey", SqlDbType.NVarChar, 256).Value = applicationKey;

                FileSection section = null;
                conn.Open();
                using (IDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    // CommandBehavior.CloseConnection means disposing the reader also closes the
                    // connection, so the later Close call finds it already closed.
                    if (reader.Read()) section = FileDataProvider.PopulateFileSectionFromIDataReader(reader);
                    reader.Close();
                }
                conn.Close();
                return section;
            }
        }

        public override FileSection GetSection(int sectionID)
        {
            #region Store procedure parameters
            /*
              @SectionID int
             */
            #endregion

            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileSection_Get", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;

                FileSection section = null;
                conn.Open();
                using (IDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read()) section = FileDataProvider.PopulateFileSectionFromIDataReader(reader);
                    reader.Close();
                }
                conn.Close();
                return section;
            }
        }

        /// <summary>
        /// Produces one page of sections plus the total match count. The generated SQL selects only
        /// S.SectionID; the rows the procedure returns are read as full sections.
        /// </summary>
        public override PagingDataSet<FileSection> GetSections(FileSectionQuery query)
        {
            #region Store Proc Parameters

            /*
               @SqlPopulate nvarchar(4000), 
               @PageIndex int, 
               @PageSize int,
               @TotalRecords int output
             */

            #endregion

            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileSections_GetSet", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                #region SQL Statement

                // Prepended to the generated text so the id query runs with dirty reads rather
                // than waiting on locks.
                StringBuilder sqlPopulate = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");
                StringBuilder sqlSelect = new StringBuilder(" select ");
                StringBuilder sqlFrom = new StringBuilder(" FROM " + this.databaseOwner + ".wl_FileSections S ");
                StringBuilder sqlWhere = new StringBuilder(" WHERE ");
                StringBuilder sqlOrderby = new StringBuilder(" ORDER BY ");

                // With IgnorePaging, PageSize becomes a TOP cap, e.g. PageSize 20 gives " select
                // Top 20  S.SectionID". Otherwise a positive MaxRecords caps the set, and with
                // neither there is no TOP at all.
                if (query.IgnorePaging)
                    sqlSelect.AppendFormat(" Top {0} ", query.PageSize);
                else if (query.MaxRecords > 0)
                    sqlSelect.AppendFormat(" Top {0} ", query.MaxRecords);

                sqlSelect.Append(" S.SectionID ");
                // The enum's integer value is compared directly with IsActive. When every status
                // is wanted, "1=1" keeps WHERE valid so the following " AND ..." clauses can still
                // attach.
                if (query.ActiveStatus != FileSectionActiveStatus.All)
                    sqlWhere.AppendFormat(" S.IsActive = {0} ", (int)query.ActiveStatus);
                else
                    sqlWhere.Append(" 1=1 ");

                // A ClubID of zero or less leaves sections of every club in the result.
                if (query.ClubID > 0)
                    sqlWhere.AppendFormat(" AND S.ClubID = {0}", query.ClubID);
                // Keeps only sections whose TotalThreads is above zero.
                if (query.OnlyShowHasContent)
                    sqlWhere.Append(" and S.TotalThreads > 0 ");


                // Any sort value not listed falls back to CreateDate. Ascending is the SQL
                // default, so only the descending case appends anything.
                switch (query.SortBy)
                {
                    case FileSectionsSortBy.CreateDate:
                        sqlOrderby.Append(" S.CreateDate "); break;
                    case FileSectionsSortBy.Points:
                        sqlOrderby.Append(" S.Points "); break;
                    case FileSectionsSortBy.PostCount:
                        sqlOrderby.Append(" S.PostCount "); break;
                    case FileSectionsSortBy.CommentCount:
                        sqlOrderby.Append(" S.CommentCount "); break;
                    case FileSectionsSortBy.WeekHitTimes:
                        sqlOrderby.Append(" S.WeekHitTimes "); break;
                    case FileSectionsSortBy.HitTimes:
                        sqlOrderby.Append(" S.HitTimes "); break;
                    default:
                        sqlOrderby.Append(" S.CreateDate "); break;
                }
                if (query.SortOrder == SortOrder.Descending)
                    sqlOrderby.Append(" desc");

                // The pieces must be joined in this order: isolation prefix, SELECT, FROM, WHERE,
                // ORDER BY.
                sqlPopulate.Append(sqlSelect.ToString());
                sqlPopulate.Append(sqlFrom.ToString());
                sqlPopulate.Append(sqlWhere.ToString());
                sqlPopulate.Append(sqlOrderby.ToString());

                #endregion

                // The whole generated statement goes to the procedure as one ntext value, next to
                // the paging inputs.
                cmd.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sqlPopulate.ToString();
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<FileSection> pds = new PagingDataSet<FileSection>();

                conn.Open();
                using (IDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        pds.Records.Add(FileDataProvider.PopulateFileSectionFromIDataReader(reader));
                    }
                    reader.Close();
                    // Output parameters of a command run through ExecuteReader are only filled
                    // once the reader is closed, which is why the total is read after Close. The
                    // int cast throws if the procedure left it DBNull.
                    pds.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;
                }
                conn.Close();

                return pds;
            }
        }

        /// <summary>
        /// Returns the categories linked to one post, as an empty list when there are none. Each
        /// row is built by the shared post-category mapper, tagged with
        /// ApplicationType.FileManager.
        /// </summary>
        public override IList<PostCategory> GetFileThreadCategories(int postID)
        {
            #region Store procedure parameters
            /*
              @PostID int
             */
            #endregion

            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileThread_GetPostInCategories", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;

                IList<PostCategory> list = new List<PostCategory>();

                conn.Open();
                // This reader is opened without CloseConnection, so the explicit conn.Close inside
                // the block is what closes the connection before the using on conn disposes it.
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(PostDataProvider.PopulatePostCategoryDataFromIDataRecord(reader, ApplicationType.FileManager));
                    }
                    reader.Close();
                    conn.Close();
                }

                return list;
            }
        }

        /// <summary>
        /// Replaces the category links of a post within a section in a single procedure call.
        /// </summary>
        public override void UpdateFileThreadCategories(int sectionID, int postID, string[] categoryList)
        {
            #region Store procedure parameters
            /*
              @SectionID int,
              @PostID int,
              @CategoryList nvarchar(4000)
             */
            #endregion

            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileThread_UpdatePostInCategories", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                // The string array is turned into XML by PostDataProvider.ConvertCategoriesToXML
                // and bound as nvarchar with a declared size of 4000.
                cmd.Parameters.Add("@CategoryList", SqlDbType.NVarChar, 4000).Value = PostDataProvider.ConvertCategoriesToXML(categoryList);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Inserts a thread with its root post, asking the procedure to update section and user
        /// statistics. Both generated keys are then written back onto the passed thread.
        /// </summary>
        public override void CreateThread(FileThread thread)
        {
            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileThread_CreateUpdate", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Create;
                // These flags are always true for creates from this class; neither is exposed to
                // callers.
                cmd.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;
                cmd.Parameters.Add("@EnableUserStatistics", SqlDbType.Bit).Value = true;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = thread.SectionID;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = thread.UserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = thread.Author;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = thread.Subject;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = thread.Body;
                SerializerData sdata = thread.GetSerializerData();
                cmd.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = sdata.Keys;
                cmd.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = sdata.Values;
                cmd.Parameters.Add("@UserHostAddress", SqlDbType.NVarChar, 64).Value = thread.UserHostAddress;
                cmd.Parameters.Add("@IsPublic", SqlDbType.Bit).Value = thread.IsPublic;
                cmd.Parameters.Add("@IsLocked", SqlDbType.Bit).Value = thread.IsLocked;
                cmd.Parameters.Add("@IsSticky", SqlDbType.Bit).Value = thread.IsSticky;
                // StickyDate passes through ValueHelper.GetSafeSqlDateTime before binding to the
                // SQL DateTime parameter.
                cmd.Parameters.Add("@StickyDate", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(thread.StickyDate);

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                // These conversions are not guarded the way CreateComment guards its output. A
                // DBNull in either output throws InvalidCastException after the insert has already
                // been committed.
                thread.ThreadID = Convert.ToInt32(cmd.Parameters["@ThreadID"].Value);
                thread.PostID = Convert.ToInt32(cmd.Parameters["@PostID"].Value);
            }
        }

        /// <summary>
        /// Sends both keys plus the editable fields only. SectionID, UserID, Author and
        /// UserHostAddress are not bound on update.
        /// </summary>
        public override void UpdateThread(FileThread thread)
        {
            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileThread_CreateUpdate", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Update;
                cmd.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;
                cmd.Parameters.Add("@EnableUserStatistics", SqlDbType.Bit).Value = true;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = thread.PostID;
                cmd.Parameters.Add("@ThreadID", SqlDbType.Int).Value = thread.ThreadID;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = thread.Subject;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = thread.Body;
                SerializerData sdata = thread.GetSerializerData();
                cmd.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = sdata.Keys;
                cmd.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = sdata.Values;
                cmd.Parameters.Add("@IsPublic", SqlDbType.Bit).Value = thread.IsPublic;
                cmd.Parameters.Add("@IsLocked", SqlDbType.Bit).Value = thread.IsLocked;
                cmd.Parameters.Add("@IsSticky", SqlDbType.Bit).Value = thread.IsSticky;
                cmd.Parameters.Add("@StickyDate", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(thread.StickyDate);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Inserts a reply under ParentID through the file post procedure and copies the generated
        /// PostID back onto the comment.
        /// </summary>
        public override void CreateComment(FileComment comment)
        {
            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FilePost_CreateUpdate", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Create;
                cmd.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = comment.ParentID;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = comment.UserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = comment.Author;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = comment.Subject;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = comment.Body;
                SerializerData sdata = comment.GetSerializerData();
                cmd.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = sdata.Keys;
                cmd.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = sdata.Values;
                cmd.Parameters.Add("@UserHostAddress", SqlDbType.NVarChar, 64).Value = comment.UserHostAddress;
                cmd.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = comment.IsApproved;
                // Both enums are sent as their underlying integer values.
                cmd.Parameters.Add("@PostType", SqlDbType.Int).Value = (int)comment.PostType;
                cmd.Parameters.Add("@PostMediaType", SqlDbType.Int).Value = (int)comment.PostMediaType;

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();

                // A missing or unconvertible PostID is swallowed, leaving comment.PostID
                // unchanged.
                try
                {
                    comment.PostID = Convert.ToInt32(cmd.Parameters["@PostID"].Value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Sets the approval flag of one post. The bool is bound to a parameter declared as SQL
        /// Int.
        /// </summary>
        public override void ApprovePost(int postID, bool isApproved)
        {
            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FilePost_Approve", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                cmd.Parameters.Add("@ISApproved", SqlDbType.Int).Value = isApproved;
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Removes one post by id. Any related cleanup happens inside wl_FilePost_Delete.
        /// </summary>
        public override void DeletePost(int postID)
        {
            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FilePost_Delete", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Returns null when the post id matches no thread. With includeTags, the procedure's
        /// second result set supplies that thread's tags.
        /// </summary>
        public override FileThread GetThread(int postID, bool includeTags)
        {
            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileThread_GetByPostID", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                cmd.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = includeTags;

                FileThread thread = null;
                conn.Open();

                using (IDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                    {
                        thread = FileDataProvider.PopulateFileThreadFromIDataReader(reader);
                        // The tag set is read only when a thread row was found and the procedure
                        // actually returned another result set.
                        if (includeTags && reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                thread.Tags.Add(TagDataProvider.PopulateUserTagFromIDataReader(reader));
                            }
                        }
                    }
                }
                conn.Close();
                return thread;
            }
        }

        /// <summary>
        /// Returns one page of threads. The id query comes from BuildFileThreadQuery, and tags can
        /// optionally arrive in a second result set.
        /// </summary>
        public override PagingDataSet<FileThread> GetThreads(FileThreadQuery query)
        {
            #region Store Proc Parameters

            /*
               @sqlPopulate nvarchar(4000), 
               @PageIndex int, 
               @PageSize int,
               @TotalRecords int OUTPUT,
               @IncludeTags bit
             */

            #endregion

            using (SqlConnection conn = this.GetSqlConnection())
            using (SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FileThreads_GetSet", conn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // The built text selects T.ThreadID only, while the rows read back below go
                // through the full thread mapper.
                cmd.Parameters.Add("@sqlPopulate", SqlDbType.NText).Value = this.BuildFileThreadQuery(query, this.databaseOwner);
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = ValueHelper.GetSafeSqlInt(query.PageSize);
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = query.IncludeTags;

                PagingDataSet<FileThread> pds = new PagingDataSet<FileThread>();

                conn.Open();
                using (IDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        pds.Records.Add(FileDataProvider.PopulateFileThreadFromIDataReader(reader));
                    }

                    // Each tag row is joined to its thread by PostID with a linear scan and goes
                    // to the first thread that matches. Tags whose PostID matches no thread on
                    // this page are dropped. For n threads and m tag rows this costs up to n×m
                    // comparisons.
                    if (query.IncludeTags && reader.NextResult())
                    {
                        while (reader.Read())
                        {
                            int postID = Convert.ToInt32(reader["PostID"]);
                            foreach (FileThread thread in pds.Records)
                            {
                                if (thread.PostID == postID)
                                {
                                    thread.Tags.Add(TagDataProvider.PopulateUserTagFromIDataReader(reader, true));
                                    break;
                                }
                            }
                        }
                    }

                    reader.Close();
                    // As in GetSections, the total can only be read after the reader has been
                    // closed.
                    pds.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;
                }

                return pds;
            }
        }

        /// <summary>
        /// Pages through replies, filtered by section, thread, approval, author and body text. The
        /// generated statement selects only P.PostID.
        /// </summary>
        public override PagingDataSet<FileComment> GetFileComments(FileCommentQuery query)
        {
            #region Store Proc Parameters

            /*
               @sqlPopulate nvarchar(4000), 
               @PageIndex int, 
               @PageSize int,
               @TotalRecords int output
             */

            #endregion
            using (SqlConnection conn = this.GetSqlConnection())
            {
                #region SQL Statement

                StringBuilder sqlPopulate = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");
                StringBuilder sqlSelect = new StringBuilder(" select ");
                StringBuilder sqlFrom = new StringBuilder(" FROM " + this.databaseOwner + ".wl_FilePosts P ");
                // ParentID above zero keeps replies only; a thread's root post has ParentID 0 and
                // is left out.
                StringBuilder sqlWhere = new StringBuilder(" WHERE P.ParentID > 0 ");
                StringBuilder sqlOrderby = new StringBuilder(" ORDER BY ");

                // ValueHelper.GetSafeSqlInt filters the TOP value here, unlike GetSections and
                // BuildFileThreadQuery, which format the raw number.
                if (query.IgnorePaging)
                    sqlSelect.AppendFormat(" Top {0} ", ValueHelper.GetSafeSqlInt(query.PageSize));
                else if (query.MaxRecords > 0)
                    sqlSelect.AppendFormat(" Top {0} ", ValueHelper.GetSafeSqlInt(query.MaxRecords));

                sqlSelect.Append(" P.PostID ");
                if (query.SectionID > 0)
                    sqlWhere.AppendFormat(" and P.SectionID = {0} ", query.SectionID);
                // The thread and user filters use -1 as "no filter", so an id of 0 is still
                // applied as a real condition, unlike SectionID, which must be above 0.
                if (query.ThreadID > -1)
                    sqlWhere.AppendFormat(" and P.ThreadID = {0} ", query.ThreadID);
                // A null ApproveStatus matches both approved and unapproved replies; otherwise its
                // integer value is compared with IsApproved.
                if (query.ApproveStatus != null)
                    sqlWhere.AppendFormat(" and P.IsApproved = {0} ", (int)query.ApproveStatus.Value);
                if (query.UserID > -1)
                    sqlWhere.AppendFormat(" and P.UserID = {0} ", query.UserID);
                // Single quotes are doubled so the keyword stays inside the LIKE literal, e.g.
                // it's becomes '%it''s%'.
                if (!ValueHelper.IsNullOrEmpty(query.BodyKeywords))
                    sqlWhere.AppendFormat(" and P.Body like '%{0}%' ", query.BodyKeywords.Replace("'", "''"));

                // Every sort value resolves to PostDate; the listed case and the default emit the
                // same column.
                switch (query.SortBy)
                {
                    case FileCommentsSortBy.PostDate:
                        sqlOrderby.Append(" P.PostDate "); break;
                    default:
                        sqlOrderby.Append(" P.PostDate "); break;
                }
                if (query.SortOrder == SortOrder.Descending)
                    sqlOrderby.Append(" desc ");

                sqlPopulate.Append(sqlSelect.ToString());
                sqlPopulate.Append(sqlFrom.ToString());
                sqlPopulate.Append(sqlWhere.ToString());
                sqlPopulate.Append(sqlOrderby.ToString());

                #endregion

                // The command is created only after the SQL text is complete, but on the same
                // connection.
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_FilePosts_GetSet", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@sqlPopulate", SqlDbType.NText).Value = sqlPopulate.ToString();
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = ValueHelper.GetSafeSqlInt(query.PageSize);
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<FileComment> pds = new PagingDataSet<FileComment>();

                conn.Open();
                using (IDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        pds.Records.Add(FileDataProvider.PopulateFileCommentFromIDataReader(reader));
                    }
                    reader.Close();
                    pds.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;
                }
                conn.Close();

                return pds;
            }
        }

        /// <summary>
        /// Builds a map from lower-cased role name to permission for one section of
        /// ApplicationType.FileManager. Rows whose role names differ only in case are merged into
        /// one entry.
        /// </summary>
        public override Dictionary<string, PermissionBase> GetPermissions(int galleryID)
        {
            using (SqlConnection conn = this.GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(this.databaseOwner + ".wl_Section_Permissions_Get", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                Dictionary<string, PermissionBase> dict = new Dictionary<string, PermissionBase>();
                cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = galleryID;
                // The enum is sent as a TinyInt, so its value must fit in 0 to 255.
                cmd.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)ApplicationType.FileManager;

                conn.Open();
                using (IDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        FileSectionPermission permission = new FileSectionPermission();
                        PostDataProvider.PopulatePermissionFromIDataReader(permission, reader);

                        // The first row for a role is stored; each later row for the same
                        // lower-cased name is folded in through Merge. For example, "Admin"
                        // followed by "admin" yields a single "admin" entry.
                        if (dict.ContainsKey(permission.RoleName.ToLower()))
                        {
                            PermissionBase oldPermission = dict[permission.RoleName.ToLower()];
                            oldPermission.Merge(permission);
                        }
                        else
                        {
                            dict.Add(permission.RoleName.ToLower(), permission);
                        }
                    }
                    reader.Close();
                }
                conn.Close();
                return dict;
            }
        }

        /// <summary>
        /// Returns the id-selecting SQL text for GetThreads. It joins threads, root posts and
        /// sections, and adds tag and category joins only when the query needs them.
        /// </summary>
        private string BuildFileThreadQuery(FileThreadQuery query, string databaseOwner)
        {
            StringBuilder sqlPopulate = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");
            StringBuilder sqlSelect = new StringBuilder(" select ");

            // The TOP rule matches GetSections: PageSize when paging is ignored, otherwise a
            // positive MaxRecords, else no TOP.
            if (query.IgnorePaging)
                sqlSelect.AppendFormat(" Top {0} ", query.PageSize);
            else if (query.MaxRecords > 0)
                sqlSelect.AppendFormat(" Top {0} ", query.MaxRecords);

            sqlSelect.Append(" T.ThreadID ");           
            StringBuilder sqlFrom = new StringBuilder();
            // The section join is always present, since the IsFileSectionEnabled filter reads
            // S.IsActive.
            sqlFrom.AppendFormat(" from {0}.wl_FileThreads T join {0}.wl_FilePosts P on T.ThreadID = P.ThreadID join {0}.wl_FileSections S on S.SectionID = T.SectionID ", databaseOwner);
            // ParentID 0 limits the post join to each thread's root post, giving one row per
            // thread before any category join.
            StringBuilder sqlWhere = new StringBuilder(" WHERE P.ParentID = 0 ");
            StringBuilder sqlOrderby = new StringBuilder(" ORDER BY ");

            if (!ValueHelper.IsNullOrEmpty(query.TagName))
            {
                sqlFrom.AppendFormat(" join {0}.wl_ItemsInUserTags Item on Item.ItemID = P.PostID inner join {0}.wl_UserTags Tag on Item.TagID = Tag.TagID ", databaseOwner);
                // Doubling single quotes keeps the tag name inside the string literal, so O'Brien
                // becomes 'O''Brien'.
                // Mended: 21 is the photo galleries' tag type; files are tagged with TagType.FileGallery.
                sqlWhere.AppendFormat(" and P.ParentID = 0 and Tag.TagName = '{0}' and Tag.TagType = {1} ", query.TagName.Replace("'", "''"), (int)TagType.FileGallery);
            }
            
            // A left join keeps threads that have no category row, which the uncategorized filter
            // below depends on.
            if (query.CategoryID > 0 || query.UncategorizedOnly)
                sqlFrom.AppendFormat(" left join {0}.wl_FilePostsInCategories PC on PC.PostID = P.PostID ", databaseOwner);
            
            if (query.SectionID > 0)
                sqlWhere.AppendFormat(" and T.SectionID = {0} ", query.SectionID);
            if (query.UserID > 0)
                sqlWhere.AppendFormat(" and T.UserID = {0} ", query.UserID);
            // IsFileSectionEnabled keeps threads in active sections only, and OnlyApproved is
            // applied as T.IsPublic = 1.
            if (query.IsFileSectionEnabled)
                sqlWhere.Append(" and S.IsActive = 1 ");
            if (query.OnlyApproved)
                sqlWhere.Append(" and T.IsPublic = 1 ");
            if (query.CategoryID > 0)
                sqlWhere.AppendFormat(" and PC.CategoryID = {0} ", query.CategoryID);
            if (!ValueHelper.IsNullOrEmpty(query.SubjectKeywords))
                sqlWhere.AppendFormat(" and P.Subject like '%{0}%' ", query.SubjectKeywords.Replace("'", "''"));

            // Holds the sort column so the uncategorized branch can add it to GROUP BY, because
            // SQL Server rejects an ORDER BY column that is neither grouped nor aggregated.
            string groupField = string.Empty;

            // Each case sets the ORDER BY column and its matching group field together. Any
            // unlisted sort value falls back to PostDate.
            switch (query.SortBy)
            {
                case FileThreadsSortBy.Subject:
                    // Mended: sorting by subject sorted by rating.
                    sqlOrderby.Append(" P.Subject ");
                    groupField = "P.Subject"; break;
                case FileThreadsSortBy.Author:
                    sqlOrderby.Append(" T.Author ");
                    groupField = "T.Author"; break;
                case FileThreadsSortBy.ReplyCount:
                    sqlOrderby.Append(" T.ReplyCount ");
                    groupField = "T.ReplyCount"; break;
                case FileThreadsSortBy.HitTimes:
                    sqlOrderby.Append(" T.HitTimes ");
                    groupField = "T.HitTimes"; break;
                case FileThreadsSortBy.TotalRatings:
                    sqlOrderby.Append(" T.RatingSum ");
                    groupField = "T.RatingSum"; break;
                case FileThreadsSortBy.PostDate:
                    sqlOrderby.Append(" T.PostDate");
                    groupField = "T.PostDate"; break;
                case FileThreadsSortBy.Downloads:
                    sqlOrderby.Append(" T.Downloads");
                    groupField = "T.Downloads"; break;
                default:
                    sqlOrderby.Append(" T.PostDate");
                    groupField = "T.PostDate"; break;
            }

            if (query.SortOrder == SortOrder.Descending)
                sqlOrderby.Append(" desc");

            sqlPopulate.Append(sqlSelect.ToString());
            sqlPopulate.Append(sqlFrom.ToString());
            sqlPopulate.Append(sqlWhere.ToString());
            // Grouping per thread lets HAVING count the category rows from the left join. COUNT
            // skips the NULLs an unmatched left join produces, so a thread with no categories
            // counts 0 and is kept.
            if (query.UncategorizedOnly)
            {
                sqlPopulate.Append(" group by T.ThreadID, " + groupField);
                sqlPopulate.Append(" having count(PC.CategoryID) = 0");
            }
            sqlPopulate.Append(sqlOrderby.ToString());

            return sqlPopulate.ToString();
        }
    }
}
