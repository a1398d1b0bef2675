/*
 * Maps bookmark, user-bookmark, comment and vote operations onto SQL Server stored procedures
 * through ADO.NET. Each public method gets its own connection from GetSqlConnection, binds entity
 * fields to typed parameters, runs one procedure, and copies output parameters or reader rows back
 * into entity objects. The list methods build a T-SQL SELECT of row IDs from the query object's
 * filters and sort order, then pass it as @SqlPopulate along with the page index and size. The
 * procedure returns the page's rows, an optional tag result set, and a @TotalRecords output that
 * is read after the reader closes. Calls share only the owner prefix and the connection string, so
 * each call stands alone.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Text;

using TunyNet.Common;
using TunyNet.Utils;
using TunyNet.Data.Utils;

using SpaceBuilder.Bookmarks.Components;
using SpaceBuilder.Bookmarks.Providers;
using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.SqlProviders
{
	/// <summary>
	/// SQL Server implementation of the bookmark provider; the owner prefix is put in front of
	/// every procedure and table name it builds.
	/// </summary>
	public sealed class SqlBookmarkDataProvider : BookmarkDataProvider
	{
        /// <summary>
        /// Owner prefix for object names; the constructor always replaces this default, and a null
        /// owner concatenates as empty, leaving names that start with a dot.
        /// </summary>
        private string databaseOwner = "dbo";
		/// <summary>
		/// Read through the ConnectionString property by GetSqlConnection, so a value set after
		/// construction applies to every later call.
		/// </summary>
		private string connectionString = null;

		/// <summary>
		/// Stores both values without checking them; a bad connection string only surfaces when a
		/// method first asks GetSqlConnection for a connection.
		/// </summary>
		public SqlBookmarkDataProvider(string databaseOwner, string connectionString)
		{
			this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
		}

        public override void CreateUpdateUserBookmark(UserBookmark userBookmark, DataProviderAction action)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_UserBookmark_CreateUpdateDelete", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                if (action == DataProviderAction.Create)
                {
                    // On create the procedure assigns both IDs, so they are declared as outputs
                    // rather than sent.
                    cmd.Parameters.Add("@UserBookmarkID", SqlDbType.Int).Direction = ParameterDirection.Output;
                    cmd.Parameters.Add("@BookmarkID", SqlDbType.Int).Direction = ParameterDirection.Output;
                }
                else
                {
                    // Update and delete identify the existing user bookmark and the shared
                    // bookmark it points to.
                    cmd.Parameters.Add("@UserBookmarkID", SqlDbType.Int).Value = userBookmark.UserBookmarkID;
                    cmd.Parameters.Add("@BookmarkID", SqlDbType.Int).Value = userBookmark.BookmarkID;
                }
                cmd.Parameters.Add("@BookmarkUrl", SqlDbType.VarChar, 512).Value = userBookmark.BookmarkUrl;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 256).Value = userBookmark.Title;
                cmd.Parameters.Add("@Thumbnail", SqlDbType.NVarChar, 512).Value = userBookmark.Thumbnail;
                cmd.Parameters.Add("@Brief", SqlDbType.NVarChar, 1024).Value = userBookmark.Brief;
                cmd.Parameters.Add("@IsPrivate", SqlDbType.Bit).Value = userBookmark.IsPrivate;
                // The category enum is sent as its underlying integer.
                cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = (int)userBookmark.Category;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userBookmark.UserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = userBookmark.Author;
                cmd.Parameters.Add("@Rate", SqlDbType.SmallInt).Value = userBookmark.Rate;
                cmd.Parameters.Add("@Comment", SqlDbType.NVarChar, 4000).Value = userBookmark.Comment;
                // This provider always asks the procedure to index the change.
                cmd.Parameters.Add("@EnableIndex", SqlDbType.Bit).Value = true;

                // The connection is opened only after every parameter is bound, which keeps it
                // open for just the one execution.
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();

                // Output values are already on the parameters once ExecuteNonQuery returns, even
                // though the connection is closed. The (int) casts throw if the procedure leaves
                // either output as DBNull, so it must set both on create.
                if (action == DataProviderAction.Create)
                {
                    userBookmark.UserBookmarkID = (int)cmd.Parameters["@UserBookmarkID"].Value;
                    userBookmark.BookmarkID = (int)cmd.Parameters["@BookmarkID"].Value;
                }
            }
        }

        /// <summary>
        /// Asks whether this user already holds the given URL; the answer comes back as an output
        /// bit rather than a result set.
        /// </summary>
        public override bool UrlIsExist(string bookmarkUrl, int userID)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_Bookmark_UrlIsExist", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IsExist", SqlDbType.Bit).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                cmd.Parameters.Add("@BookmarkUrl", SqlDbType.VarChar, 512).Value = bookmarkUrl;
                
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();

                // Cast straight to bool, so the procedure must always assign @IsExist; a DBNull
                // output would throw here.
                return (bool)cmd.Parameters["@IsExist"].Value;
            }
        }

        public override void DeleteUserBookmark(int userBookmarkID)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_UserBookmark_CreateUpdateDelete", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Delete;
                cmd.Parameters.Add("@UserBookmarkID", SqlDbType.Int).Value = userBookmarkID;
                cmd.Parameters.Add("@BookmarkID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@EnableIndex", SqlDbType.Bit).Value = true;

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Rewrites the shared bookmark row from the object. The three hit counters are sent as the
        /// object holds them, so a caller with stale counts overwrites the stored values.
        /// </summary>
        public override void UpdateBookmark(Bookmark bookmark)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_Bookmark_UpdateDelete", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Update;
                cmd.Parameters.Add("@BookmarkID", SqlDbType.Int).Value = bookmark.BookmarkID;
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 256).Value = bookmark.Title;
                cmd.Parameters.Add("@Thumbnail", SqlDbType.NVarChar, 512).Value = bookmark.Thumbnail;
                cmd.Parameters.Add("@Brief", SqlDbType.NVarChar, 1024).Value = bookmark.Brief;
                cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = (int)bookmark.Category;
                cmd.Parameters.Add("@HitTimes", SqlDbType.Int).Value = bookmark.HitTimes;
                cmd.Parameters.Add("@DayHitTimes", SqlDbType.Int).Value = bookmark.DayHitTimes;
                cmd.Parameters.Add("@WeekHitTimes", SqlDbType.Int).Value = bookmark.WeekHitTimes;
                cmd.Parameters.Add("@EnableIndex", SqlDbType.Bit).Value = true;

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Shares its procedure with UpdateBookmark; the Delete action plus the ID are enough to
        /// select the row.
        /// </summary>
        public override void DeleteBookmark(int bookmarkID)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_Bookmark_UpdateDelete", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Delete;
                cmd.Parameters.Add("@BookmarkID", SqlDbType.Int).Value = bookmarkID;
                cmd.Parameters.Add("@EnableIndex", SqlDbType.Bit).Value = true;

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Always sends the Create action. After execution the procedure's new comment ID is copied
        /// into the passed object.
        /// </summary>
        public override void CreateComment(BookmarkComment comment)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_BookmarkComment_CreateUpdateDelete", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Create;
                cmd.Parameters.Add("@CommentID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@BookmarkID", SqlDbType.Int).Value = comment.BookmarkID;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = comment.UserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = comment.Author;
                cmd.Parameters.Add("@Comment", SqlDbType.NVarChar, 4000).Value = comment.Comment;
                
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();

                // The cast throws if the procedure returns no ID, so a successful create must
                // always set @CommentID.
                comment.CommentID = (int)cmd.Parameters["@CommentID"].Value;
            }
        }

        /// <summary>
        /// Deletes through the comment procedure and passes the owning bookmark ID along with the
        /// comment ID.
        /// </summary>
        public override void DeleteComment(int commentID, int bookmarkID)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_BookmarkComment_CreateUpdateDelete", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Delete;
                cmd.Parameters.Add("@CommentID", SqlDbType.Int).Value = commentID;
                cmd.Parameters.Add("@BookmarkID", SqlDbType.Int).Value = bookmarkID;
                
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Records one user's vote on a bookmark, with IsBacker telling a backing vote from one
        /// against.
        /// </summary>
        public override void Vote(BookmarkVote vote)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_Bookmark_Vote", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@BookmarkID", SqlDbType.Int).Value = vote.BookmarkID;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = vote.UserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = vote.Author;
                cmd.Parameters.Add("@IsBacker", SqlDbType.Bit).Value = vote.IsBacker;

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// The first result set holds the bookmark row. When includeTags is set, a second result
        /// set holds its tag rows, which are merged by name before the bookmark is returned.
        /// </summary>
        public override Bookmark GetBookmark(int bookmarkID, bool includeTags)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_Bookmark_Get", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@BookmarkID", SqlDbType.Int).Value = bookmarkID;
                cmd.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = includeTags;

                Bookmark bookmark = null;
                conn.Open();
                // CloseConnection makes reader.Close also close the connection, and the using
                // block still disposes it afterwards.
                SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                if (reader.Read())
                {
                    bookmark = PopulateBookmarkFromIDataReader(reader);
                }

                if (includeTags)
                {
                    // Moves to the tag rows, so the read order here must match the order in which
                    // the procedure emits its result sets.
                    reader.NextResult();
                    while (reader.Read())
                    {
                        bool isExist = false;
                        UserTag tag = TagDataProvider.PopulateUserTagFromIDataReader(reader, false);
                        // Tags are matched by name, ignoring case under the current culture. For
                        // example, rows "News", "news", "Tech" add only "News" and "Tech", because
                        // the first spelling seen is the one kept.
                        foreach (UserTag ut in bookmark.Tags)
                        {
                            if (ut.TagName.Equals(tag.TagName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                isExist = true;
                                break;
                            }
                        }

                        if (!isExist)
                            bookmark.Tags.Add(tag);
                    }
                }
                reader.Close();

                cmd.Dispose();
                conn.Close();

                return bookmark;
            }
        }

        /// <summary>
        /// Loads one user bookmark and, when asked, its tags. Tags are read only if a row was
        /// found, and unlike GetBookmark they are appended without checking for duplicate names.
        /// </summary>
        public override UserBookmark GetUserBookmark(int userBookmarkID, bool includeTags)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_UserBookmark_Get", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@UserBookmarkID", SqlDbType.Int).Value = userBookmarkID;
                cmd.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = includeTags;

                UserBookmark userBookmark = null;
                conn.Open();
                SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                if (reader.Read())
                {
                    userBookmark = PopulateUserBookmarkFromIDataReader(reader);
                }

                if (includeTags && userBookmark != null)
                {
                    reader.NextResult();
                    // Creates the tag list if population left it null, so Add below has a target.
                    if (userBookmark.Tags == null)
                        userBookmark.Tags = new ArrayList();

                    while (reader.Read())
                    {
                        userBookmark.Tags.Add(TagDataProvider.PopulateUserTagFromIDataReader(reader, false));
                    }
                }
                reader.Close();

                cmd.Dispose();
                conn.Close();

                return userBookmark;
            }
        }

        /// <summary>
        /// Builds the ID selection as text in five parts: an isolation prefix, a select with
        /// optional TOP, FROM, WHERE and ORDER BY. For example, UserID 5 sorted by HitTimes
        /// descending, with other filters off, gives "SET ... select B.BookmarkID FROM
        /// dbo.wl_Bookmarks B WHERE 1 = 1 and B.UserID = 5 ORDER BY B.HitTimes desc".
        /// </summary>
        public override PagingDataSet<Bookmark> GetBookmarks(BookmarkQuery query)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_Bookmarks_GetSet", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                // READ UNCOMMITTED lets the selection read without waiting on locks, at the cost
                // of possibly seeing uncommitted rows.
                StringBuilder sb1 = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");
                StringBuilder sb2 = new StringBuilder(" select ");
                // With IgnorePaging only the first PageSize rows are selected. Otherwise a
                // positive MaxRecords caps the set, and with neither there is no TOP at all.
                if (query.IgnorePaging)
                    sb2.AppendFormat(" Top {0} ", query.PageSize);
                else if (query.MaxRecords > 0)
                    sb2.AppendFormat(" Top {0} ", query.MaxRecords);

                sb2.Append(" B.BookmarkID ");
                StringBuilder sb3 = new StringBuilder(" FROM " + databaseOwner + ".wl_Bookmarks B ");
                // The always-true condition lets every optional filter start with "and", whichever
                // of them are present.
                StringBuilder sb4 = new StringBuilder(" WHERE 1 = 1 ");
                if (query.Category != BookmarkCategory.All)
                    sb4.AppendFormat(" and B.CategoryID = {0} ", (int)query.Category);

                // The enum's integer is compared directly with the IsPrivate column.
                if (query.PrivateType != PrivateType.All)
                    sb4.AppendFormat(" and B.IsPrivate = {0} ", (int)query.PrivateType);

                // A UserID of zero or less means no user filter.
                if (query.UserID > 0)
                    sb4.AppendFormat(" and B.UserID = {0} ", query.UserID);

                // Keeps bookmarks where any user bookmark carries a tag with this exact name.
                // Single quotes are doubled so a name such as O'Neil stays inside the string
                // literal.
                if (!ValueHelper.IsNullOrEmpty(query.TagName))
                    sb4.AppendFormat(" and B.BookmarkID in (select UB.BookmarkID from wl_UserTags u inner join wl_ItemsInUserTags I on U.TagID = I.TagID inner join wl_UserBookmarks UB on I.ItemID = UB.UserBookmarkID where u.TagType=13 and u.TagName='{0}') ", query.TagName.Replace("'", "''"));

                // Substring match on the title. Only quotes are escaped, so % or _ in the keywords
                // still act as LIKE wildcards.
                if (!ValueHelper.IsNullOrEmpty(query.TitleKeywords))
                    sb4.AppendFormat(" and B.Title like '%{0}%' ", query.TitleKeywords.Replace("'", "''"));

                StringBuilder sb5 = new StringBuilder(" ORDER BY ");
                // Unknown sort values fall back to creation date, so ORDER BY always gets a
                // column.
                switch (query.SortBy)
                {
                    case SortBookmarksBy.CreateDate:
                        sb5.Append(" B.CreateDate ");
                        break;
                    case SortBookmarksBy.UserCount:
                        sb5.Append(" B.UserCount ");
                        break;
                    case SortBookmarksBy.HitTimes:
                        sb5.Append(" B.HitTimes ");
                        break;
                    case SortBookmarksBy.DayHitTimes:
                        sb5.Append(" B.DayHitTimes ");
                        break;
                    case SortBookmarksBy.WeekHitTimes:
                        sb5.Append(" B.WeekHitTimes ");
                        break;
                    case SortBookmarksBy.CommentCount:
                        sb5.Append(" B.CommentCount ");
                        break;
                    case SortBookmarksBy.BackerCount:
                        sb5.Append(" B.BackerCount ");
                        break;
                    default:
                        sb5.Append(" B.CreateDate ");
                        break;
                }
                // Only Descending adds "desc"; any other value leaves SQL's default ascending
                // order.
                if (query.SortOrder == SpaceBuilder.Components.SortOrder.Descending)
                    sb5.Append(" desc ");

                sb1.Append(sb2.ToString());
                sb1.Append(sb3.ToString());
                sb1.Append(sb4.ToString());
                sb1.Append(sb5.ToString());

                // The procedure runs this text and does the paging itself with the index and size
                // that follow.
                cmd.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sb1.ToString();
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = query.IncludeTags;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<Bookmark> pagingDataSet = new PagingDataSet<Bookmark>();
                conn.Open();
                SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    pagingDataSet.Records.Add(PopulateBookmarkFromIDataReader(reader));
                }

                // Each tag row carries its BookmarkID and is matched by a linear scan of the
                // page's records, then deduplicated by name as in GetBookmark. Rows for bookmarks
                // that are not on the page are dropped.
                if (query.IncludeTags)
                {
                    reader.NextResult();
                    while (reader.Read())
                    {
                        int bookmarkID = Convert.ToInt32(reader["BookmarkID"]);
                        foreach (Bookmark bookmark in pagingDataSet.Records)
                        {
                            if (bookmark.BookmarkID == bookmarkID)
                            {
                                bool isExist = false;
                                UserTag tag = TagDataProvider.PopulateUserTagFromIDataReader(reader, false);
                                foreach (UserTag ut in bookmark.Tags)
                                {
                                    if (ut.TagName.Equals(tag.TagName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        isExist = true;
                                        break;
                                    }
                                }

                                if (!isExist)
                                    bookmark.Tags.Add(tag);
                                // Stops the scan at the first bookmark with this ID, since IDs are
                                // unique within the page.
                                break;
                            }
                        }
                    }
                }
                // SqlClient fills output parameters only after the reader is closed, so the total
                // must be read after this line and not before.
                reader.Close();

                pagingDataSet.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;

                cmd.Dispose();
                conn.Close();

                return pagingDataSet;
            }
        }

        /// <summary>
        /// Same text-building scheme as GetBookmarks, over user bookmarks, with filters on user,
        /// bookmark, category, privacy and tag.
        /// </summary>
        public override PagingDataSet<UserBookmark> GetUserBookmarks(UserBookmarkQuery query)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_UserBookmarks_GetSet", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                StringBuilder sb1 = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");
                StringBuilder sb2 = new StringBuilder(" select ");
                if (query.IgnorePaging)
                    sb2.AppendFormat(" Top {0} ", query.PageSize);
                else if (query.MaxRecords > 0)
                    sb2.AppendFormat(" Top {0} ", query.MaxRecords);

                sb2.Append(" B.UserBookmarkID ");
                StringBuilder sb3 = new StringBuilder(" FROM " + databaseOwner + ".wl_UserBookmarks B ");
                StringBuilder sb4 = new StringBuilder(" WHERE 1 = 1 ");
                // Zero or negative IDs disable the matching filter, so an empty query selects
                // every user bookmark.
                if (query.UserID > 0)
                    sb4.AppendFormat(" and B.UserID = {0} ", query.UserID);

                if (query.BookmarkID > 0)
                    sb4.AppendFormat(" and B.BookmarkID = {0} ", query.BookmarkID);

                if (query.Category != BookmarkCategory.All)
                    sb4.AppendFormat(" and B.CategoryID = {0} ", (int)query.Category);

                if (query.PrivateType != PrivateType.All)
                    sb4.AppendFormat(" and B.IsPrivate = {0} ", (int)query.PrivateType);

                // Matches tagged items directly by user-bookmark ID. Quotes in the tag name are
                // doubled before it goes into the literal.
                if (!ValueHelper.IsNullOrEmpty(query.TagName))
                    sb4.AppendFormat(" and B.UserBookmarkID in (select I.ItemID from wl_UserTags u inner join wl_ItemsInUserTags I on U.TagID = I.TagID where u.TagType=13 and u.TagName='{0}') ", query.TagName.Replace("'", "''"));

                StringBuilder sb5 = new StringBuilder(" ORDER BY ");
                // Only creation date and rate map to a column.
                switch (query.SortBy)
                {
                    case SortUserBookmarksBy.CreateDate:
                        sb5.Append(" B.CreateDate ");
                        break;
                    case SortUserBookmarksBy.Rate:
                        sb5.Append(" B.Rate ");
                        break;
                }
                if (query.SortOrder == SpaceBuilder.Components.SortOrder.Descending)
                    sb5.Append(" desc ");

                sb1.Append(sb2.ToString());
                sb1.Append(sb3.ToString());
                sb1.Append(sb4.ToString());
                sb1.Append(sb5.ToString());

                cmd.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sb1.ToString();
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = query.IncludeTags;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<UserBookmark> pagingDataSet = new PagingDataSet<UserBookmark>();
                conn.Open();
                SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    pagingDataSet.Records.Add(PopulateUserBookmarkFromIDataReader(reader));
                }

                // The NextResult return value is checked here, so a missing tag result set is
                // skipped instead of read.
                if (query.IncludeTags && reader.NextResult())
                {
                    while (reader.Read())
                    {
                        // Each tag row is attached to the first page record with the same
                        // user-bookmark ID. Repeated names are kept, and rows for records not on
                        // the page are dropped.
                        int userBookmarkID = Convert.ToInt32(reader["UserBookmarkID"]);
                        foreach (UserBookmark userBookmark in pagingDataSet.Records)
                        {
                            if (userBookmark.UserBookmarkID == userBookmarkID)
                            {
                                // Creates the list on first use, because population may leave Tags
                                // null.
                                if (userBookmark.Tags == null)
                                    userBookmark.Tags = new ArrayList();

                                userBookmark.Tags.Add(TagDataProvider.PopulateUserTagFromIDataReader(reader, false));
                                break;
                            }
                        }
                    }
                }
                reader.Close();

                // Read after reader.Close, which is when the output value becomes available.
                pagingDataSet.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;

                cmd.Dispose();
                conn.Close();

                return pagingDataSet;
            }
        }

        /// <summary>
        /// Pages comments with optional filters on user, bookmark and body text, using the same
        /// procedure contract as the other list methods but with no tag result set.
        /// </summary>
        public override PagingDataSet<BookmarkComment> GetBookmarkComments(BookmarkCommentQuery query)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_BookmarkComments_GetSet", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                StringBuilder sb1 = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");
                StringBuilder sb2 = new StringBuilder(" select ");
                if (query.IgnorePaging)
                    sb2.AppendFormat(" Top {0} ", query.PageSize);
                else if (query.MaxRecords > 0)
                    sb2.AppendFormat(" Top {0} ", query.MaxRecords);

                sb2.Append(" C.CommentID ");
                StringBuilder sb3 = new StringBuilder(" FROM " + databaseOwner + ".wl_BookmarkComments C ");
                StringBuilder sb4 = new StringBuilder(" WHERE 1 = 1 ");
                if (query.UserID > 0)
                    sb4.AppendFormat(" and C.UserID = {0} ", query.UserID);

                if (query.BookmarkID > 0)
                    sb4.AppendFormat(" and C.BookmarkID = {0} ", query.BookmarkID);

                // Substring search in the comment body; quotes are doubled, and % and _ stay
                // active as wildcards.
                if (!ValueHelper.IsNullOrEmpty(query.BodyKeywords))
                    sb4.AppendFormat(" and C.Comment like '%{0}%' ", query.BodyKeywords.Replace("'", "''"));

                StringBuilder sb5 = new StringBuilder(" ORDER BY ");
                // Sorts by creation date unless BackerCount is asked for.
                switch (query.SortBy)
                {
                    case SortBookmarkCommentsBy.CreateDate:
                        sb5.Append(" C.CreateDate ");
                        break;
                    case SortBookmarkCommentsBy.BackerCount:
                        sb5.Append(" C.BackerCount ");
                        break;
                    default:
                        sb5.Append(" C.CreateDate ");
                        break;
                }
                if (query.SortOrder == SpaceBuilder.Components.SortOrder.Descending)
                    sb5.Append(" desc ");

                sb1.Append(sb2.ToString());
                sb1.Append(sb3.ToString());
                sb1.Append(sb4.ToString());
                sb1.Append(sb5.ToString());

                cmd.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sb1.ToString();
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<BookmarkComment> pagingDataSet = new PagingDataSet<BookmarkComment>();
                conn.Open();
                SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    pagingDataSet.Records.Add(PopulateBookmarkCommentFromIDataReader(reader));
                }
                reader.Close();

                // Only valid once the reader above has been closed.
                pagingDataSet.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;

                cmd.Dispose();
                conn.Close();

                return pagingDataSet;
            }
        }

        /// <summary>
        /// Pages votes for a user and/or bookmark, optionally limited to one side of the vote.
        /// </summary>
        public override PagingDataSet<BookmarkVote> GetBookmarkVotes(BookmarkVoteQuery query)
        {
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_BookmarkVotes_GetSet", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                StringBuilder sb1 = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");
                StringBuilder sb2 = new StringBuilder(" select ");
                if (query.IgnorePaging)
                    sb2.AppendFormat(" Top {0} ", query.PageSize);
                else if (query.MaxRecords > 0)
                    sb2.AppendFormat(" Top {0} ", query.MaxRecords);

                sb2.Append(" V.VoteID ");
                StringBuilder sb3 = new StringBuilder(" FROM " + databaseOwner + ".wl_BookmarkVotes V ");
                StringBuilder sb4 = new StringBuilder(" WHERE 1 = 1 ");
                if (query.UserID > 0)
                    sb4.AppendFormat(" and V.UserID = {0} ", query.UserID);

                if (query.BookmarkID > 0)
                    sb4.AppendFormat(" and V.BookmarkID = {0} ", query.BookmarkID);

                if (query.VoteType != VoteType.All)
                    sb4.AppendFormat(" and V.IsBacker = {0} ", query.VoteType == VoteType.Backer ? 1 : 0); // IsBacker is 1 for a backer, 0 for a dissenter

                StringBuilder sb5 = new StringBuilder(" ORDER BY ");
                // The switch has only a default, so every SortBy value orders votes by creation
                // date.
                switch (query.SortBy)
                {
                    default:
                        sb5.Append(" V.CreateDate ");
                        break;
                }
                if (query.SortOrder == SpaceBuilder.Components.SortOrder.Descending)
                    sb5.Append(" desc ");

                sb1.Append(sb2.ToString());
                sb1.Append(sb3.ToString());
                sb1.Append(sb4.ToString());
                sb1.Append(sb5.ToString());

                cmd.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sb1.ToString();
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<BookmarkVote> pagingDataSet = new PagingDataSet<BookmarkVote>();
                conn.Open();
                SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    pagingDataSet.Records.Add(PopulateBookmarkVoteFromIDataReader(reader));
                }
                reader.Close();

                // Read after the reader is closed, when SqlClient has filled the output value.
                pagingDataSet.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;

                cmd.Dispose();
                conn.Close();

                return pagingDataSet;
            }
        }

		/// <summary>
		/// Builds an unopened connection from the current ConnectionString. Any exception from the
		/// constructor, such as a malformed string, is replaced by a configuration SBException. An
		/// unreachable server only fails later, at Open, and is not wrapped here.
		/// </summary>
		private SqlConnection GetSqlConnection()
		{
			try
			{
				return new SqlConnection(ConnectionString);
			}
			catch
			{
				throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid.");
			}
		}

		/// <summary>
		/// Sql Base Provider ConnectionString
		/// </summary>
		public string ConnectionString
		{
			// Replacing the value affects only connections created after the change.
			set{this.connectionString = value;}
			get{return this.connectionString;}
		}
	}
}
