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

        string databaseOwner = "dbo";
        string connectionString = null;

        public SqlPostDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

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
                object content = DBNull.Value;
                if (attachment.Content != null)
                {
                    MemoryStream bytes = new MemoryStream();
                    attachment.Content.Position = 0;
                    attachment.Content.CopyTo(bytes);
                    content = bytes.ToArray();
                }
                myCommand.Parameters.Add("@Content", SqlDbType.VarBinary, -1).Value = content;

                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(myCommand.Parameters["@AttachmentID"].Value);
            }
        }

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

        #endregion

        #region Attachments of posts and temporary attachments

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
                    {
                        PostAttachment attachment = new PostAttachment();
                        PopulatePostAttachmentFromIDataReader(attachment, reader);
                        attachments.Add(attachment);
                    }
                }
                return attachments;
            }
        }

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

        private static List<TempPostAttachment> ReadTemporaryAttachments(SqlConnection myConnection, SqlCommand myCommand)
        {
            List<TempPostAttachment> attachments = new List<TempPostAttachment>();
            myConnection.Open();
            using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
            {
                while (reader.Read())
                {
                    TempPostAttachment attachment = new TempPostAttachment();
                    PopulatePostAttachmentFromIDataReader(attachment, reader);
                    attachment.AttachmentGuid = new Guid(Convert.ToString(reader["AttachmentGuid"]));
                    attachments.Add(attachment);
                }
            }
            return attachments;
        }

        #endregion
    }
}
