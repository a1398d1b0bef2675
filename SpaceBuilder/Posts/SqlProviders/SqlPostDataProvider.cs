/*
 * SQL Server implementation of PostDataProvider, covering attachments, temporary attachments and
 * post categories. Every method gets a new connection from GetSqlConnection and builds a command
 * naming a stored procedure prefixed with the database owner. It opens the connection just before
 * executing and maps rows through the base class's static Populate helpers. Inserts return the new
 * ID from an output parameter, single reads return null when no row comes back, and list reads
 * return an empty list. The only shared state is the owner and connection string fixed by the
 * constructor, so an instance keeps no open connection between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Providers;

namespace SpaceBuilder.Posts.SqlProviders
{
    /// <summary>
    /// SQL Server 上各应用共用的帖子数据
    /// The shared post data in SQL Server.
    /// </summary>
    public sealed class SqlPostDataProvider : PostDataProvider
    {
        #region Construction

        /// <summary>
        /// Prefixed to every procedure name below, so it must name the schema that holds the wl_
        /// procedures; the "dbo" initializer is always replaced by the constructor's argument.
        /// </summary>
        string databaseOwner = "dbo";
        string connectionString = null;

        public SqlPostDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Returns a new, unopened connection that the caller opens and disposes through its using
        /// block. Any exception from the SqlConnection constructor, such as one for a malformed
        /// connection string, becomes an SBException of type ConfigurationError. Failures in Open
        /// happen later in the callers and are not wrapped here.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        #endregion

        #region Attachments

        public override int AddPostAttachment(PostAttachment attachment, ApplicationType applicationType)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostAttachment_Add", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@AttachmentID", SqlDbType.Int).Direction = ParameterDirection.Output;
                myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = attachment.PostID;
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = attachment.SectionID;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = attachment.UserID;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)applicationType;
                myCommand.Parameters.Add("@FileName", SqlDbType.NVarChar, 256).Value = attachment.FileName;
                myCommand.Parameters.Add("@FriendlyFileName", SqlDbType.NVarChar, 256).Value = attachment.FriendlyFileName;
                myCommand.Parameters.Add("@ContentType", SqlDbType.NVarChar, 64).Value = attachment.ContentType;
                myCommand.Parameters.Add("@ContentSize", SqlDbType.Int).Value = attachment.Length;
                myCommand.Parameters.Add("@Width", SqlDbType.Int).Value = attachment.Width;
                myCommand.Parameters.Add("@Height", SqlDbType.Int).Value = attachment.Height;
                myCommand.Parameters.Add("@IsRemote", SqlDbType.Bit).Value = attachment.IsRemote;
                // Without a Content stream the column gets DBNull; otherwise the whole stream goes
                // into the database as a byte array.
                object content = DBNull.Value;
                if (attachment.Content != null)
                {
                    MemoryStream bytes = new MemoryStream();
                    // Rewinding first makes the copy hold the entire stream even if it was already
                    // read. This needs a seekable stream, and it leaves the stream's position at
                    // its end afterwards.
                    attachment.Content.Position = 0;
                    attachment.Content.CopyTo(bytes);
                    content = bytes.ToArray();
                }
                // A size of -1 makes this a varbinary(max) parameter, so the content's length is
                // not capped here.
                myCommand.Parameters.Add("@Content", SqlDbType.VarBinary, -1).Value = content;
                // An empty Guid means no Guid at all: the parameter is then left out of the
                // command rather than sent as an all-zero value.
                if (attachment.AttachmentGuid != Guid.Empty)
                    myCommand.Parameters.Add("@AttachmentGuid", SqlDbType.UniqueIdentifier).Value = attachment.AttachmentGuid;

                myConnection.Open();
                myCommand.ExecuteNonQuery();
                // Output parameters are filled only after the command has run, so this read must
                // stay after ExecuteNonQuery.
                return Convert.ToInt32(myCommand.Parameters["@AttachmentID"].Value);
            }
        }

        /// <summary>
        /// Removes the attachments by post and application type together, so the same post ID under
        /// another application is not touched.
        /// </summary>
        public override void DeleteAttachments(int postID, ApplicationType applicationType)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostAttachments_Delete", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)applicationType;

                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Binds the temporary attachment with that Guid to the post and returns the single row the
        /// procedure sends back, or null when it returns none. A null friendlyFileName is sent as
        /// DBNull, which is how a missing name reaches the procedure.
        /// </summary>
        public override PostAttachment ToggleTemporaryPostAttachment(ApplicationType applicationType, Guid attachmentGuid, string friendlyFileName, bool deleteContent, int postID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostAttachment_ToggleTemporary", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)applicationType;
                myCommand.Parameters.Add("@AttachmentGuid", SqlDbType.UniqueIdentifier).Value = attachmentGuid;
                myCommand.Parameters.Add("@FriendlyFileName", SqlDbType.NVarChar, 256).Value = (object)friendlyFileName ?? DBNull.Value;
                myCommand.Parameters.Add("@DeleteContent", SqlDbType.Bit).Value = deleteContent;
                myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;

                myConnection.Open();
                // CloseConnection ties the connection to the reader: disposing the reader closes
                // the connection, and the outer using still disposes it. Populate copies any
                // Content into a MemoryStream, so the returned object stays usable after the
                // reader is gone.
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    return reader.Read() ? PopulatePostAttachmentFromIDataReader(reader) : null;
                }
            }
        }

        /// <summary>
        /// Builds the list row by row in the order the procedure returns them. A post with no
        /// attachments yields an empty list, never null.
        /// </summary>
        public override List<PostAttachment> GetPostAttachments(int postID, ApplicationType applicationType)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostAttachments_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)applicationType;

                List<PostAttachment> attachments = new List<PostAttachment>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        attachments.Add(PopulatePostAttachmentFromIDataReader(reader));
                }
                return attachments;
            }
        }

        /// <summary>
        /// Unlike the overload that takes an ApplicationType, this looks up by ID alone through
        /// wl_PostAttachment_Get. Populate fills Content whenever the returned row has a non-null
        /// Content column.
        /// </summary>
        public override PostAttachment GetPostAttachment(int attachmentID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostAttachment_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@AttachmentID", SqlDbType.Int).Value = attachmentID;

                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    return reader.Read() ? PopulatePostAttachmentFromIDataReader(reader) : null;
                }
            }
        }

        #endregion

        #region Categories

        public override int CreatePostCategory(PostCategory category)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostCategory_Create", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@CategoryID", SqlDbType.Int).Direction = ParameterDirection.Output;
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = category.SectionID;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)category.ApplicationType;
                myCommand.Parameters.Add("@CategoryName", SqlDbType.NVarChar, 256).Value = category.CategoryName;
                myCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = category.Description;
                myCommand.Parameters.Add("@ParentID", SqlDbType.Int).Value = category.ParentID;
                myCommand.Parameters.Add("@IsEnabled", SqlDbType.Bit).Value = category.IsEnabled;
                myCommand.Parameters.Add("@FeaturedPostID", SqlDbType.Int).Value = category.FeaturedPostID;

                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(myCommand.Parameters["@CategoryID"].Value);
            }
        }

        /// <summary>
        /// Returns the first matching row, or null. The application type is passed on to the
        /// populator because it is stamped onto the category from this argument, not read from the
        /// row.
        /// </summary>
        public override PostCategory GetPostCategory(ApplicationType applicationType, string categoryName, int sectionID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostCategory_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)applicationType;
                myCommand.Parameters.Add("@CategoryName", SqlDbType.NVarChar, 256).Value = categoryName;
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;

                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    return reader.Read() ? PopulatePostCategoryDataFromIDataRecord(reader, applicationType) : null;
                }
            }
        }

        #endregion

        #region Temporary attachments

        /// <summary>
        /// Unlike the other lookups, this one takes no application type: it filters only by section
        /// and user.
        /// </summary>
        public override List<TempPostAttachment> GetTemporaryPostAttachments(int sectionID, int userID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostAttachments_GetTemporary", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                return ReadTemporaryAttachments(myConnection, myCommand);
            }
        }

        /// <summary>
        /// Binds the user's temporary attachments in the section to postID. It returns the rows the
        /// procedure sends back, read the same way as GetTemporaryPostAttachments.
        /// </summary>
        public override List<TempPostAttachment> ToggleTemporaryPostAttachments(ApplicationType applicationType, int sectionID, int postID, int userID, bool removeContent)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostAttachments_ToggleTemporary", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)applicationType;
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                myCommand.Parameters.Add("@PostID", SqlDbType.Int).Value = postID;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                myCommand.Parameters.Add("@RemoveContent", SqlDbType.Bit).Value = removeContent;
                return ReadTemporaryAttachments(myConnection, myCommand);
            }
        }

        /// <summary>
        /// Shared reader for both temporary-attachment calls. It opens the connection it is given,
        /// but the caller's using block owns that connection and disposes it.
        /// </summary>
        private static List<TempPostAttachment> ReadTemporaryAttachments(SqlConnection myConnection, SqlCommand myCommand)
        {
            List<TempPostAttachment> attachments = new List<TempPostAttachment>();
            myConnection.Open();
            using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
            {
                while (reader.Read())
                {
                    TempPostAttachment attachment = new TempPostAttachment();
                    // TempPostAttachment is passed to the PostAttachment populator, so it picks up
                    // every common column, including Content when the row carries it.
                    PopulatePostAttachmentFromIDataReader(attachment, reader);
                    // This sets the Guid again without the DBNull check the populator makes. A
                    // null AttachmentGuid in any row therefore makes the parse throw a
                    // FormatException and aborts the whole read.
                    attachment.AttachmentGuid = new Guid(Convert.ToString(reader["AttachmentGuid"]));
                    attachments.Add(attachment);
                }
            }
            return attachments;
        }

        #endregion

        #region 内容选择器用到的方法 Methods the content selector uses

        /// <summary>
        /// Attachments of one section and application, added in the order the procedure returns
        /// them; no sorting is done here. A section with none yields an empty list.
        /// </summary>
        public override List<PostAttachment> GetPostAttachmentsBySectionID(int sectionID, ApplicationType applicationType)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostAttachments_GetBySectionID", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)applicationType;

                List<PostAttachment> attachments = new List<PostAttachment>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        attachments.Add(PopulatePostAttachmentFromIDataReader(reader));
                }
                return attachments;
            }
        }

        /// <summary>
        /// Reads through wl_PostAttachment_GetMetaData and also filters by application type. An ID
        /// that belongs to another application therefore gives null, the same as one that does not
        /// exist.
        /// </summary>
        public override PostAttachment GetPostAttachment(int attachmentID, ApplicationType applicationType)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostAttachment_GetMetaData", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@AttachmentID", SqlDbType.Int).Value = attachmentID;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)applicationType;

                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    return reader.Read() ? PopulatePostAttachmentFromIDataReader(reader) : null;
                }
            }
        }

        /// <summary>
        /// Every category row of the section for that application, each stamped with the given
        /// application type. The list is empty, not null, when the section has none.
        /// </summary>
        public override List<PostCategory> GetPostCategories(ApplicationType applicationType, int sectionID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_PostCategories_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@ApplicationType", SqlDbType.TinyInt).Value = (int)applicationType;
                myCommand.Parameters.Add("@SectionID", SqlDbType.Int).Value = sectionID;

                List<PostCategory> categories = new List<PostCategory>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        categories.Add(PopulatePostCategoryDataFromIDataRecord(reader, applicationType));
                }
                return categories;
            }
        }

        #endregion
    }
}
