/*
 * Stores and reads gallery data in SQL Server: sections, picture threads, comments, post
 * categories, section permissions and picture metadata. Every public method creates a fresh
 * connection through GetSqlConnection and calls one stored procedure whose name is prefixed with
 * the configured owner schema. Returned rows are mapped through the static Populate helpers of
 * GalleryDataProvider and related providers. Writes send entity fields as typed parameters plus
 * the entity's serialized extra properties, and some copy generated IDs back from output
 * parameters. List queries build a SELECT statement as text and hand it to a set-returning
 * procedure along with page index and size, then read the total count from an output parameter
 * once the rows are consumed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SortOrder = SpaceBuilder.Components.SortOrder; // System.Data.SqlClient has a SortOrder too since .NET 4.5
using System.Text;
using SpaceBuilder.Components;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Providers;
using TunyNet.Common;
using TunyNet.Data.Utils;
using TunyNet.Serialization;
using TunyNet.Utils;
using TunyNet.ImageMetadata;

namespace SpaceBuilder.Galleries.SqlProviders
{
    /// <summary>
    /// Sealed SQL Server implementation of GalleryDataProvider whose only state is the owner schema
    /// and the connection string; each call works on its own connection object.
    /// </summary>
    public sealed class SqlGalleryDataProvider : GalleryDataProvider
    {
        /// <summary>
        /// Schema prefix joined with a dot onto every procedure and table name, e.g. "dbo" gives
        /// dbo.wl_GallerySection_Get; the constructor always overwrites this default.
        /// </summary>
        private string databaseOwner = "dbo";
        /// <summary>
        /// Read by GetSqlConnection on each call, so a value set later through ConnectionString
        /// affects only connections created afterwards.
        /// </summary>
        private string connectionString = null;


        /// <summary>
        /// Both values are stored as given and neither is checked here, so a malformed connection
        /// string only surfaces at the first GetSqlConnection call.
        /// </summary>
        public SqlGalleryDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }


        /// <summary>
        /// Creates but does not open the connection; callers open it right before executing and
        /// dispose it through their using block. Any exception from the SqlConnection constructor,
        /// such as one for a malformed connection string, is replaced by an SBException tagged for
        /// galleries.
        /// </summary>
        private SqlConnection GetSqlConnection()
        { 
            try
            {
                return new SqlConnection(this.ConnectionString);
            }
            catch
            { 
                throw new SBException(SBExceptionType.Galleries,"SQL Connection String is invalid.");
            }
        }



        /// <value>The connection string.</value>
        public string ConnectionString
        { 
            get
            {
                return this.connectionString;
            }
            set
            {
                this.connectionString = value;
            }
        }

        #region Galleries
        /// <summary>
        /// 创建帖子
        /// </summary>
        /// <param name="picture">帖子实体</param>
        public override void CreatePicture(Picture picture)
        {
            // Shares its procedure with UpdatePicture, the two told apart by @Action; here PostID
            // and ThreadID are output parameters, copied back onto the picture once the command
            // has run.
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner+".wl_GalleryThread_CreateUpdate", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Create;
                // Both statistics flags are always sent as true for pictures, on create and on
                // update alike.
                command.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;
                command.Parameters.Add("@EnableUserStatistics", SqlDbType.Bit).Value = true;
                command.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;
                command.Parameters.Add("@ThreadID", SqlDbType.Int).Direction = ParameterDirection.Output;
                command.Parameters.Add("@SectionID", SqlDbType.Int).Value = picture.SectionID;
                command.Parameters.Add("@UserID", SqlDbType.Int).Value = picture.UserID;
                command.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = picture.Author;
                command.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = picture.Subject;
                command.Parameters.Add("@Body", SqlDbType.NText).Value = picture.Body;
                // Extra properties without a column of their own travel as a pair of NText
                // strings, the serialized keys and the serialized values.
                SerializerData data = picture.GetSerializerData();
                command.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                command.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;
                command.Parameters.Add("@UserHostAddress", SqlDbType.NVarChar, 64).Value = picture.UserHostAddress;
                command.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = picture.IsApproved;
                command.Parameters.Add("@IsPublic", SqlDbType.Bit).Value = picture.IsPublic;
                command.Parameters.Add("@IsLocked", SqlDbType.Bit).Value = picture.IsLocked;
                command.Parameters.Add("@CategoryID", SqlDbType.Int).Value = picture.CategoryID;
                command.Parameters.Add("@IsSticky", SqlDbType.Bit).Value = picture.IsSticky;
                command.Parameters.Add("@StickyDate", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(picture.StickyDate);
                connection.Open();
                command.ExecuteNonQuery();
                connection.Close();

                // Output values are available only after ExecuteNonQuery has run; unlike
                // CreateComment and CreateUpdateSection there is no catch here, so a DBNull output
                // makes Convert.ToInt32 throw.
                picture.ThreadID = Convert.ToInt32(command.Parameters["@ThreadID"].Value);
                picture.PostID = Convert.ToInt32(command.Parameters["@PostID"].Value);
            }
        }

        /// <summary>
        /// 更新帖子
        /// </summary>
        /// <param name="picture">帖子实体</param>
        public override void UpdatePicture(Picture picture)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                // Same procedure as CreatePicture with @Action set to Update; the existing PostID
                // and ThreadID go in as inputs, and SectionID, UserID, Author and UserHostAddress
                // are not sent at all.
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryThread_CreateUpdate", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Update;
                command.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;
                command.Parameters.Add("@EnableUserStatistics", SqlDbType.Bit).Value = true;
                command.Parameters.Add("@PostID", SqlDbType.Int).Value = picture.PostID;
                command.Parameters.Add("@ThreadID", SqlDbType.Int).Value = picture.ThreadID;
                command.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = picture.Subject;
                command.Parameters.Add("@Body", SqlDbType.NText).Value = picture.Body;
                command.Parameters.Add("@CategoryID", SqlDbType.Int).Value = picture.CategoryID;
                SerializerData data = picture.GetSerializerData();
                command.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                command.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;
                command.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = picture.IsApproved;
                command.Parameters.Add("@IsPublic", SqlDbType.Bit).Value = picture.IsPublic;
                command.Parameters.Add("@IsLocked", SqlDbType.Bit).Value = picture.IsLocked;
                command.Parameters.Add("@IsSticky", SqlDbType.Bit).Value = picture.IsSticky;
                command.Parameters.Add("@StickyDate", SqlDbType.DateTime).Value = ValueHelper.GetSafeSqlDateTime(picture.StickyDate);
                connection.Open();
                command.ExecuteNonQuery();
                connection.Close();

            }
        }


        /// <summary>
        /// 删除帖子
        /// </summary>
        /// <param name="postID">帖子ID</param>
        public override void DeletePost(int postID)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                // Only the post ID is sent; this method does no work of its own before or after
                // the procedure call.
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryPost_Delete", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                connection.Open();
                command.ExecuteNonQuery();
                connection.Close();

            }
        }

        /// <summary>
        /// 创建更新版区
        /// </summary>
        /// <param name="gallery">版区实体</param>
        /// <param name="action">操作类型</param>
        /// <returns>返回更改后的版区实体</returns>
        public override Gallery CreateUpdateSection(Gallery gallery, DataProviderAction action)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {

                // One procedure serves create, update and delete of sections; DeleteSection below
                // calls it with only @Action and @SectionID.
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GallerySection_CreateUpdateDelete", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                // On Create the section ID is an output the procedure fills; on Update or Delete
                // the gallery's current SectionID identifies the row.
                if (action == DataProviderAction.Create)
                    command.Parameters.Add("@SectionID", SqlDbType.Int).Direction = ParameterDirection.Output;
                else
                    command.Parameters.Add("@SectionID", SqlDbType.Int).Value = gallery.SectionID;
                command.Parameters.Add("@ClubID", SqlDbType.Int).Value = gallery.ClubID;
                command.Parameters.Add("@ApplicationKey", SqlDbType.NVarChar, 256).Value = gallery.ApplicationKey;
                command.Parameters.Add("@SectionName", SqlDbType.NVarChar, 512).Value = gallery.SectionName;
                command.Parameters.Add("@Description", SqlDbType.NVarChar, 2000).Value = gallery.Description;
                command.Parameters.Add("@IsActive", SqlDbType.Bit).Value = gallery.IsActive;
                command.Parameters.Add("@IsSearchable", SqlDbType.Bit).Value = gallery.IsSearchable;
                command.Parameters.Add("@EnableAnonymousPosting", SqlDbType.Bit).Value = gallery.EnableAnonymousPosting;
                SerializerData data = gallery.GetSerializerData();
                command.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                command.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;
                connection.Open();
                command.ExecuteNonQuery();
                connection.Close();

                // The new ID is copied back only for Create; if the output cannot be converted,
                // for example because it is DBNull, the exception is swallowed and SectionID keeps
                // whatever value the caller had set.
                if (action == DataProviderAction.Create)
                {
                    try
                    {
                        gallery.SectionID = Convert.ToInt32(command.Parameters["@SectionID"].Value);
                    }
                    catch
                    { }
                }

                // Returns the same instance that was passed in, possibly carrying the new
                // SectionID, not a copy reloaded from the database.
                return gallery;
            }
        }

        /// <summary>
        /// 删除版区信息
        /// </summary>
        /// <param name="sectionID">版区ID</param>
        public override void DeleteSection(int sectionID)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {

                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GallerySection_CreateUpdateDelete", connection);
                command.CommandType = CommandType.StoredProcedure;
                // Sends only the two parameters this action needs; the name, flags and serialized
                // properties that create and update pass are left out.
                command.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Delete;
                command.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                connection.Open();
                command.ExecuteNonQuery();
                connection.Close();
            }
        }

        public override Gallery GetGallery(string applicationKey)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GallerySection_Get", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@ApplicationKey", SqlDbType.NVarChar, 256).Value = applicationKey;
                Gallery gallery = null;
                connection.Open();
                // CloseConnection makes closing the reader close the connection too, so the later
                // connection.Close finds it already closed and the using block then disposes it.
                using (IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                        gallery = GalleryDataProvider.PopulateGalleryFromIDataReader(reader);
                    reader.Close();
                }
                connection.Close();

                return gallery;
            }
        }

        /// <summary>
        /// 获取相册版区信息
        /// </summary>
        /// <param name="sectionID">版区ID</param>
        /// <returns>相册版区实体</returns>
        public override Gallery GetGallery(int sectionID)
        {
            // Same as the application-key overload but keyed by section ID; a null result means no
            // section matched.
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GallerySection_Get", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                Gallery gallery = null;
                connection.Open();
                using (IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                        gallery = GalleryDataProvider.PopulateGalleryFromIDataReader(reader);
                    reader.Close();
                }
                connection.Close();

                return gallery;
            }
        }

        /// <summary>
        /// 获取相册列表
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <returns></returns>
        public override PagingDataSet<Gallery> GetGalleries(GalleryQuery query)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                // The procedure receives the SELECT of section IDs built below as text together
                // with the paging values, and each row it returns is mapped as a full Gallery.
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_Galleries_GetSet", connection);
                command.CommandType = CommandType.StoredProcedure;

                // READ UNCOMMITTED lets the listing read rows that other transactions have not
                // committed yet, instead of waiting on their locks.
                StringBuilder sb = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");
                StringBuilder top = new StringBuilder(" select ");
                // With IgnorePaging the page size becomes a hard TOP limit; otherwise a positive
                // MaxRecords caps the rows, and zero or less leaves the selection without TOP.
                if (query.IgnorePaging)
                    top.AppendFormat(" Top {0} ", query.PageSize);
                else if (query.MaxRecords > 0)
                    top.AppendFormat(" Top {0} ", query.MaxRecords);

                top.Append(" S.SectionID ");

                StringBuilder from = new StringBuilder();
                from.AppendFormat(" FROM {0}.wl_GallerySections S ", this.databaseOwner);

                // WHERE 1=1 lets every optional filter below begin with "and" no matter which of
                // them apply.
                StringBuilder where = new StringBuilder(" WHERE 1=1 ");
                StringBuilder order = new StringBuilder(" ORDER BY ");


                if (query.OnlyShowHasContent)
                    where.Append(" and S.PostCount>0 ");
                // Any status other than All is written into the SQL as its integer enum value
                // compared with S.IsActive.
                if (query.ActiveStatus != GalleryActiveStatus.All)
                    where.AppendFormat(" and S.IsActive = {0} ", (int)query.ActiveStatus);


                // Unknown sort values fall back to creation date, the same as CreateDate. Order is
                // ascending unless SortOrder is Descending, which appends desc.
                switch (query.SortBy)
                {
                    case SortGalleriesBy.CreateDate:
                        order.Append(" S.CreateDate ");
                        break;
                    case SortGalleriesBy.Points:
                        order.Append(" S.Points ");
                        break;
                    case SortGalleriesBy.PictureCount:
                        order.Append(" S.PostCount ");
                        break;
                    case SortGalleriesBy.CommentCount:
                        order.Append(" S.CommentCount ");
                        break;
                    case SortGalleriesBy.WeekHitTimes:
                        order.Append(" S.WeekHitTimes ");
                        break;
                    case SortGalleriesBy.HitTimes:
                        order.Append(" S.HitTimes ");
                        break;
                    default:
                        order.Append(" S.CreateDate ");
                        break;
                }

                if (query.SortOrder == SortOrder.Descending)
                    order.Append(" desc");

                // For example, with owner dbo, IgnorePaging false, MaxRecords 50,
                // OnlyShowHasContent true, ActiveStatus All, SortBy CommentCount and Descending,
                // the text after the isolation prefix reads: select Top 50 S.SectionID FROM
                // dbo.wl_GallerySections S WHERE 1=1 and S.PostCount>0 ORDER BY S.CommentCount
                // desc.
                sb.Append(top.ToString());
                sb.Append(from.ToString());
                sb.Append(where.ToString());
                sb.Append(order.ToString());
                command.Parameters.Add("@SqlPopulate", SqlDbType.NText).Value = sb.ToString();

                command.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                command.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                command.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;
                PagingDataSet<Gallery> userList = new PagingDataSet<Gallery>();

                connection.Open();
                using (IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        userList.Records.Add(GalleryDataProvider.PopulateGalleryFromIDataReader(reader));
                    }
                    reader.Close();
                    // Output parameters of a command run through a data reader are populated only
                    // after the reader is closed, which is why the total is read after
                    // reader.Close; the cast needs an int there, since a DBNull would fail to
                    // unbox.
                    userList.TotalRecords = (int)command.Parameters["@TotalRecords"].Value;
                }
                command.Dispose();
                connection.Close();

                return userList;
            }
        }

        /// <summary>
        /// Sends the category list of one post in a section to the procedure as an XML document
        /// built by PostDataProvider.ConvertCategoriesToXML, bound as NVarChar with a size of 4000.
        /// </summary>
        public override void UpdatePictureCategories(int sectionID, int postID, string[] categoryList)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryThread_UpdatePostInCategories", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                command.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                command.Parameters.Add("@CategoryList", SqlDbType.NVarChar, 4000).Value = PostDataProvider.ConvertCategoriesToXML(categoryList);
                connection.Open();
                command.ExecuteNonQuery();
                connection.Close();

            }
        }

        /// <summary>
        /// 获取帖子分类
        /// </summary>
        /// <param name="CategoryID">分类ID</param>
        /// <returns>帖子分类实体</returns>
        public override GalleryPostCategory GetPictureCategory(int CategoryID)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryPostCategory_Get", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@CategoryID", SqlDbType.Int).Value = CategoryID;
                // Starts as an empty category rather than null, so an ID with no row yields a
                // default instance; if several rows come back, each is parsed in turn and the last
                // one wins.
                GalleryPostCategory postCategory = new GalleryPostCategory();
                connection.Open();
                // No CloseConnection behavior here, so the connection is closed explicitly inside
                // the reader block once reading is done.
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        postCategory = GalleryPostCategory.Parse( PopulatePostCategoryDataFromIDataRecord(reader,ApplicationType.Gallery) );
                    }
                    reader.Close();
                    connection.Close();
                }
                return postCategory;
            }
        }

        /// <summary>
        /// Pages picture threads using the SELECT text from BuildGalleryThreadQuery, then
        /// optionally attaches tags from a second result set. Pictures keep the order in which the
        /// procedure returns them, and TotalRecords comes from the output parameter.
        /// </summary>
        public override PagingDataSet<Picture> GetPictures(GalleryThreadQuery query)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {

                using (SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryThreads_GetSet", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add("@sqlPopulate", SqlDbType.NText).Value = this.BuildGalleryThreadQuery(query, this.databaseOwner);
                    command.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                    command.Parameters.Add("@PageSize", SqlDbType.Int).Value = ValueHelper.GetSafeSqlInt(query.PageSize);
                    command.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;
                    // When this is true, the code below reads a second result set of tag rows,
                    // each carrying a PostID column.
                    command.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = query.IncludeTags;

                    PagingDataSet<Picture> pictureList = new PagingDataSet<Picture>();

                    connection.Open();

                    using (IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            pictureList.Records.Add(GalleryDataProvider.PopulatePictureFromIDataReader(reader));
                        }

                        // Each tag row is matched to its picture by a linear scan of the page,
                        // stopping at the first picture with that PostID; a tag whose PostID is
                        // not on the page is dropped. For example, tag rows for posts 12, 12 and
                        // 30 on a page holding posts 12 and 15 add two tags to post 12 and ignore
                        // the one for 30.
                        if (query.IncludeTags && reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                int _postID = Convert.ToInt32(reader["PostID"]);
                                foreach (Picture picture in pictureList.Records)
                                {
                                    if (picture.PostID == _postID)
                                    {
                                        picture.Tags.Add(TagDataProvider.PopulateUserTagFromIDataReader(reader, true));
                                        break;
                                    }
                                }
                            }
                        }

                        reader.Close();
                        // Read after the reader is closed, when output parameter values become
                        // available.
                        pictureList.TotalRecords = (int)command.Parameters["@TotalRecords"].Value;
                    }

                    return pictureList;
                }
            }

        }

        /// <summary>
        /// Loads one picture by post ID and returns null if no row comes back. Tags are read from
        /// the second result set only when includeTags is true and a picture was found.
        /// </summary>
        public override Picture GetPicture(int postID, bool isPublicFilter, bool includeTags)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryThread_GetByPostID", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                command.Parameters.Add("@IsPublicFilter", SqlDbType.Bit).Value = isPublicFilter;
                command.Parameters.Add("@IncludeTags", SqlDbType.Bit).Value = includeTags;
                Picture picture = null;
                connection.Open();

                using (IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                    {
                        picture = GalleryDataProvider.PopulatePictureFromIDataReader(reader);

                        // Every row of the second result set is added to this single picture
                        // without checking its PostID.
                        if (includeTags && reader.NextResult())
                        { 
                            while (reader.Read())
                            {
                                picture.Tags.Add(TagDataProvider.PopulateUserTagFromIDataReader(reader));
                            }
                        }
                    }
                }
                connection.Close();
                return picture;
            }
        }

        /// <summary>
        /// 获取帖子的序号
        /// </summary>
        /// <param name="postID"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public override int GetPictureSortOrder(int postID, GalleryThreadQuery query)
        {
            // Sends the same thread SELECT text as GetPictures, so the procedure receives exactly
            // the filters and ordering that the list page used.
            using (SqlConnection connection = this.GetSqlConnection())
            {
                using (SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryThread_GetSortOrder", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                    command.Parameters.Add("@sqlPopulate", SqlDbType.NText).Value = this.BuildGalleryThreadQuery(query, this.databaseOwner);
                    connection.Open();
                    // ExecuteScalar returns the first column of the first row; the direct cast
                    // requires a non-null int there, and a null, DBNull or differently typed
                    // result makes it throw.
                    int sortOrder = (int)command.ExecuteScalar();
                    connection.Close();
                    return sortOrder;
                }
            }
        }

        /// <summary>
        /// 获取随机的帖子ID
        /// </summary>
        /// <param name="sectionID">版块ID</param>
        /// <param name="categoryID">帖子分类ID</param>
        /// <returns></returns>
        public override int GetRandomPostID(int sectionID, int categoryID)
        {
            // Returns the PostID column of the first row, or -1 when the procedure yields none;
            // the early return still disposes the reader and the connection through the enclosing
            // using blocks.
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryThread_GetRandomPostID", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                command.Parameters.Add("@CategoryID", SqlDbType.Int).Value = categoryID;
                int postID;
                connection.Open();
                using (IDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                        postID = Convert.ToInt32(reader["PostID"]);
                    else
                        return postID = -1;
                    reader.Close();
                    connection.Close();
                }
                return postID;
            }
        }

        /// <summary>
        /// Lists comments, meaning posts with ParentID above zero, as opposed to the root posts
        /// with ParentID 0 that BuildGalleryThreadQuery selects. Filters, TOP limit and sort are
        /// composed as SQL text and paged by the procedure.
        /// </summary>
        public override PagingDataSet<GalleryComment> GetComments(GalleryCommentQuery query)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {

                StringBuilder sb = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");

                StringBuilder top = new StringBuilder(" select ");
                // Unlike GetGalleries, both TOP values pass through ValueHelper.GetSafeSqlInt
                // before they are formatted into the text.
                if (query.IgnorePaging)
                    top.AppendFormat(" Top {0} ", ValueHelper.GetSafeSqlInt(query.PageSize));
                else if (query.MaxRecords > 0)
                    top.AppendFormat(" Top {0} ", ValueHelper.GetSafeSqlInt(query.MaxRecords));

                top.Append(" P.PostID ");

                StringBuilder from = new StringBuilder(" FROM " + this.databaseOwner + ".wl_GalleryPosts P ");
                StringBuilder where = new StringBuilder(" WHERE P.ParentID > 0 ");
                StringBuilder order = new StringBuilder(" ORDER BY ");

                if (query.SectionID > 0)
                    where.AppendFormat(" and P.SectionID = {0} ", query.SectionID);
                // The thread filter uses -1 as its off value, so a ThreadID of 0 still filters to
                // thread 0, whereas the SectionID and UserID filters apply only when positive.
                if (query.ThreadID > -1)
                    where.AppendFormat(" and P.ThreadID = {0} ", query.ThreadID);
                // ApproveStatus is nullable: null leaves approved and unapproved comments alike,
                // otherwise its enum value is compared as an integer.
                if (query.ApproveStatus != null)
                    where.AppendFormat(" and P.IsApproved = {0} ", (int)query.ApproveStatus.Value);
                if (query.UserID > 0)
                    where.AppendFormat(" and P.UserID = {0} ", query.UserID);
                // Single quotes in the keywords are doubled for the SQL string literal, so it's is
                // written as '%it''s%'.
                if (!ValueHelper.IsNullOrEmpty(query.BodyKeywords))
                    where.AppendFormat(" and P.Body like '%{0}%' ", query.BodyKeywords.Replace("'", "''"));
                // Every sort value, including unknown ones, orders by post date; only the
                // direction varies.
                switch (query.SortBy)
                {
                    case GalleryCommentsSortBy.PostDate:
                        order.Append(" P.PostDate ");
                        break;
                    default:
                        order.Append(" P.PostDate ");
                        break;

                }
                if (query.SortOrder == SortOrder.Descending)
                    order.Append(" desc ");


                sb.Append(top.ToString());
                sb.Append(from.ToString());
                sb.Append(where.ToString());
                sb.Append(order.ToString());

                // The command is created once the SQL text is complete and receives it as
                // @sqlPopulate.
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryPosts_GetSet", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@sqlPopulate", SqlDbType.NText).Value = sb.ToString();
                command.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                command.Parameters.Add("@PageSize", SqlDbType.Int).Value = ValueHelper.GetSafeSqlInt(query.PageSize);
                command.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;
                PagingDataSet<GalleryComment> commentList = new PagingDataSet<GalleryComment>();

                connection.Open();
                using (IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        commentList.Records.Add(GalleryDataProvider.PopulateGalleryCommentFromIDataReader(reader));
                    }
                    reader.Close();
                    commentList.TotalRecords = (int)command.Parameters["@TotalRecords"].Value;
                }
                connection.Close();
                return commentList;
            }
        }

        /// <summary>
        /// 创建评论
        /// </summary>
        /// <param name="comment">评论实体</param>
        public override void CreateComment(GalleryComment comment)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                // Writes through the post procedure rather than the thread one, sending ParentID
                // as given and only the section statistics flag; unlike CreatePicture there is no
                // @EnableUserStatistics parameter.
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryPost_CreateUpdate", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@Action", SqlDbType.Int).Value = (int)DataProviderAction.Create;
                command.Parameters.Add("@UpdateSectionStatistics", SqlDbType.Bit).Value = true;
                command.Parameters.Add("@PostID", SqlDbType.Int).Direction = ParameterDirection.Output;
                command.Parameters.Add("@ParentID", SqlDbType.Int).Value = comment.ParentID;
                command.Parameters.Add("@UserID", SqlDbType.Int).Value = comment.UserID;
                command.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = comment.Author;
                command.Parameters.Add("@Subject", SqlDbType.NVarChar, 512).Value = comment.Subject;
                command.Parameters.Add("@Body", SqlDbType.NText).Value = comment.Body;
                SerializerData data = comment.GetSerializerData();
                command.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                command.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;
                command.Parameters.Add("@UserHostAddress", SqlDbType.NVarChar, 64).Value = comment.UserHostAddress;
                command.Parameters.Add("@IsApproved", SqlDbType.Bit).Value = comment.IsApproved;
                connection.Open();
                command.ExecuteNonQuery();
                connection.Close();
                // Copying the generated ID back is best-effort: if the output is DBNull or
                // otherwise unconvertible, the exception is swallowed and comment.PostID keeps its
                // prior value.
                try
                {
                    comment.PostID = Convert.ToInt32(command.Parameters["@PostID"].Value);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// 审核帖子
        /// </summary>
        /// <param name="postID">帖子ID</param>
        /// <param name="isApproved">是否审核</param>
        public override void ApprovePost(int postID, bool isApproved)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                // The bool value is bound to an Int parameter named @ISApproved and is converted
                // to the integer type when sent.
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryPost_Approve", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                command.Parameters.Add("@ISApproved", SqlDbType.Int).Value = isApproved;
                connection.Open();
                command.ExecuteNonQuery();
                connection.Close();
            }
        }

        /// <summary>
        /// 获取版区权限列表
        /// </summary>
        /// <param name="galleryID">版区ID</param>
        /// <returns></returns>
        public override Dictionary<string, PermissionBase> GetPermissions(int galleryID)
        {
            // Reads the permission rows of one section for the gallery application type and groups
            // them by role name case-insensitively through ToLower, so the dictionary keys are
            // always lowercase.
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_Section_Permissions_Get", connection);
                command.CommandType = CommandType.StoredProcedure;
                Dictionary<string, PermissionBase> permissionList = new Dictionary<string, PermissionBase>();
                command.Parameters.Add("@SectionID", SqlDbType.Int).Value = galleryID;
                // The enum is bound as TinyInt, so its integer value has to fit in 0 to 255.
                command.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)ApplicationType.Gallery;
                connection.Open();
                using (IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        GalleryPermission permission = new GalleryPermission();
                        PopulatePermissionFromIDataReader(permission, reader);
                        // A repeated role name is merged into the first permission stored for it
                        // instead of replacing it; e.g. rows for Editors and editors end up as one
                        // entry under editors.
                        if (permissionList.ContainsKey(permission.RoleName.ToLower()))
                        {
                            PermissionBase p = permissionList[permission.RoleName.ToLower()];
                            p.Merge(permission);

                        }
                        else
                            permissionList.Add(permission.RoleName.ToLower(), permission);
                    }
                    reader.Close();
                    connection.Close();
                }
                return permissionList;
            }
        }

        #region ExifProperties
        /// <summary>
        /// Writes a picture's image metadata in one call, serialized to XML by
        /// GalleryDataProvider.ConvertMetadataToXML and bound as NText.
        /// </summary>
        public override void UpdatePictureMetadata(int postID, Metadata metadata)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryPostMetaData_Update", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                command.Parameters.Add("@MetadataList", SqlDbType.NText).Value = GalleryDataProvider.ConvertMetadataToXML(metadata);
                connection.Open();
                command.ExecuteNonQuery();
                connection.Close();

            }
        }

        /// <summary>
        /// Builds one Metadata object from every row the procedure returns: each row is added to
        /// the same instance by PopulateMetadataFromIDataReader, and a post with no rows yields an
        /// empty Metadata rather than null.
        /// </summary>
        public override Metadata GetPictureMetadata(int postID)
        {
            using (SqlConnection connection = this.GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(this.databaseOwner + ".wl_GalleryPostMetaData_Get", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                Metadata metadata = new Metadata();
                connection.Open();
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        GalleryDataProvider.PopulateMetadataFromIDataReader(reader, metadata);
                    }
                    reader.Close();

                    connection.Close();
                }
                return metadata;
            }
        }

        #endregion

        #endregion

        #region Private
        /// <summary>
        /// 构造返回帖子列表的SQL
        /// </summary>
        /// <param name="query"></param>
        /// <param name="databaseOwner"></param>
        /// <returns></returns>
        private string BuildGalleryThreadQuery(GalleryThreadQuery query, string databaseOwner)
        {
            // Shared by GetPictures and GetPictureSortOrder so both send identical filters and
            // ordering. It selects thread IDs only; the posts and sections are joined for
            // filtering and sorting.
            StringBuilder sb = new StringBuilder("SET Transaction Isolation Level Read UNCOMMITTED ");

            StringBuilder top = new StringBuilder(" select ");
            // TOP follows the same rule as in GetGalleries: PageSize when paging is ignored,
            // otherwise a positive MaxRecords, otherwise none.
            if (query.IgnorePaging)
                top.AppendFormat(" Top {0} ", query.PageSize);
            else if (query.MaxRecords > 0)
                top.AppendFormat(" Top {0} ", query.MaxRecords);

            top.Append(" T.ThreadID ");

            StringBuilder from = new StringBuilder();
            from.AppendFormat(" from {0}.wl_GalleryThreads T join {0}.wl_GalleryPosts P on T.ThreadID = P.ThreadID join {0}.wl_GallerySections S on S.SectionID = T.SectionID ", databaseOwner);

            // ParentID = 0 restricts the joined posts to root posts, so replies do not add rows to
            // the result.
            StringBuilder where = new StringBuilder(" WHERE P.ParentID = 0 ");
            StringBuilder order = new StringBuilder(" ORDER BY ");

            // A tag filter adds joins through the item-to-tag table and matches the tag name
            // exactly, limited to gallery tags; quotes in the name are doubled, so a tag it's is
            // written as 'it''s'.
            if (!ValueHelper.IsNullOrEmpty(query.TagName))
            {
                from.AppendFormat(" join {0}.wl_ItemsInUserTags Item on Item.ItemID = P.PostID inner join {0}.wl_UserTags Tag on Item.TagID = Tag.TagID ", databaseOwner);
                where.AppendFormat(" and P.ParentID = 0 and Tag.TagName = '{0}' and Tag.TagType = {1} ", query.TagName.Replace("'", "''"), (int)TagType.Gallery);
            }

            if (query.SectionID > 0)
                where.AppendFormat(" and T.SectionID = {0} ", query.SectionID);
            if (query.UserID > 0)
                where.AppendFormat(" and T.UserID = {0} ", query.UserID);
            // IsGalleryEnabled limits the results to threads whose section is active.
            if (query.IsGalleryEnabled)
                where.Append(" and S.IsActive = 1 ");
            if (query.CategoryID > 0)
                where.AppendFormat(" and T.CategoryID={0} ", query.CategoryID);

            // OnlyApproved is applied as a filter on T.IsPublic = 1.
            if (query.OnlyApproved)
                where.AppendFormat(" and T.IsPublic = 1 ", new object[0]);
            // FilterKey is a comma-separated list of section IDs, first reduced to valid integers;
            // if nothing survives, "and 1=0" makes the query return no rows instead of dropping
            // the filter. For example, "3, x,7" becomes in (3,7), while "x,y" becomes and 1=0.
            if (query.FilterKey != null && query.FilterKey.Length > 0)
            {
                string sectionIDs = ToIntegerList(query.FilterKey);
                if (sectionIDs.Length > 0)
                    where.AppendFormat(" and S.SectionID in ({0}) ", sectionIDs);
                else
                    where.Append(" and 1=0 ");
            }
            if (!ValueHelper.IsNullOrEmpty(query.SubjectKeywords))
                where.AppendFormat(" and P.Subject like '%{0}%' ", query.SubjectKeywords.Replace("'", "''"));

            string orderColumn = string.Empty;
            // Unknown sort values fall back to the root post's date P.PostDate, whereas MostRecent
            // orders by the thread's T.PostDate.
            switch (query.SortBy)
            {
                case GalleryThreadSortBy.MostRecent:
                    order.Append(" T.PostDate");
                    orderColumn = "T.PostDate";
                    break;
                case GalleryThreadSortBy.TotalReplies:
                    order.Append(" T.ReplyCount ");
                    orderColumn = "T.ReplyCount";
                    break;
                case GalleryThreadSortBy.TotalViews:
                    order.Append(" T.HitTimes ");
                    orderColumn = "T.HitTimes";
                    break;
                case GalleryThreadSortBy.TotalRatings:
                    order.Append(" T.RatingSum ");
                    orderColumn = "T.RatingSum";
                    break;
                case GalleryThreadSortBy.Subject:
                    order.Append(" P.Subject ");
                    orderColumn = "P.Subject";
                    break;
                default:
                    order.Append(" P.PostDate");
                    orderColumn = "P.PostDate";
                    break;
            }
            if (query.SortOrder == SortOrder.Descending)
                order.Append(" desc");

            // The pieces are joined in a fixed order of prefix, select list, from, where and
            // order, so a filter that needs extra joins must write them into from rather than
            // where.
            sb.Append(top.ToString());
            sb.Append(from.ToString());
            sb.Append(where.ToString());
            sb.Append(order.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// 将逗号分隔的ID列表转换为只包含整数的列表
        /// </summary>
        private static string ToIntegerList(string idList)
        {
            // Each comma-separated piece is trimmed and kept only if int.TryParse accepts it, then
            // rewritten from the parsed value, so " 007" becomes "7" and "+5" becomes "5".
            // Duplicates are kept, and an empty string or a list with no valid numbers gives an
            // empty string.
            List<string> ids = new List<string>();
            foreach (string item in idList.Split(','))
            {
                int id;
                if (int.TryParse(item.Trim(), out id))
                    ids.Add(id.ToString());
            }
            return string.Join(",", ids.ToArray());
        }
        #endregion
    }
}
