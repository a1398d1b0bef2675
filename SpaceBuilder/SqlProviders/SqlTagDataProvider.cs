/*
 * Stores and reads user tags and club tags through stored procedures whose names are prefixed with
 * the configured database owner. Each public method builds its own connection from the stored
 * connection string, sets up a stored procedure command with typed parameters, runs it, and
 * disposes the connection when the using block ends, so no connection is shared between calls.
 * Reads turn each row into a tag through the base class populate helpers. Creates return the new
 * tag ID from an output parameter. Arrays of IDs are sent as one comma separated text built by
 * JoinIDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SpaceBuilder.Components;

namespace SpaceBuilder.SqlProviders
{
    /// <summary>
    /// SQL Server 上的用户标签数据
    /// Users' tags in SQL Server.
    /// </summary>
    public sealed class SqlTagDataProvider : TagDataProvider
    {
        #region Construction

        /// <summary>
        /// Prefix for every procedure name, so "dbo" gives "dbo.wl_UserTags_Get"; the constructor
        /// always overwrites it, so this default stands only if "dbo" is passed in.
        /// </summary>
        string databaseOwner = "dbo";
        /// <summary>
        /// Read on every call to GetSqlConnection; no connection is kept open between calls.
        /// </summary>
        string connectionString = null;

        public SqlTagDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Only constructs the connection and leaves opening to the caller; a malformed string
        /// makes the SqlConnection constructor throw, and that surfaces as an SBException of type
        /// ConfigurationError.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        #endregion

        #region User Tags

        /// <summary>
        /// Returns the user's tags of the given type in the order the reader yields them; when
        /// there are no rows the result is an empty list, not null.
        /// </summary>
        public override List<UserTag> GetUserTags(int userID, TagType tagType)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_UserTags_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                myCommand.Parameters.Add("@TagType", SqlDbType.Int).Value = (int)tagType;

                List<UserTag> tags = new List<UserTag>();
                myConnection.Open();
                // CloseConnection closes the connection when the reader is disposed, and the outer
                // using disposes it again, so the connection is closed on every path out.
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        tags.Add(PopulateUserTagFromIDataReader(reader, true));
                }
                return tags;
            }
        }

        public override int CreateUserTag(UserTag tag)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_UserTag_Create", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                // The output parameter gets its value only once ExecuteNonQuery returns, which is
                // why the return reads it after the call.
                myCommand.Parameters.Add("@TagID", SqlDbType.Int).Direction = ParameterDirection.Output;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = tag.UserID;
                myCommand.Parameters.Add("@TagName", SqlDbType.NVarChar, 64).Value = tag.TagName;
                myCommand.Parameters.Add("@TagType", SqlDbType.Int).Value = (int)tag.TagType;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(myCommand.Parameters["@TagID"].Value);
            }
        }

        /// <summary>
        /// Sends one item ID together with all tag IDs as a single text; for example, tagIDs {3, 7}
        /// goes out as "3,7".
        /// </summary>
        public override void PasteUserTag(int itemID, int[] tagIDs)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_ItemsInUserTags_Paste", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@ItemID", SqlDbType.Int).Value = itemID;
                // NText is used because the joined list has no fixed length.
                myCommand.Parameters.Add("@TagIDs", SqlDbType.NText).Value = JoinIDs(tagIDs);
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Passes the user, the tag type and the item IDs joined by JoinIDs to the delete procedure
        /// in one call.
        /// </summary>
        public override void DeleteItemsInUserTags(int userID, TagType tagType, int[] itemIDs)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_ItemsInUserTags_Delete", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                myCommand.Parameters.Add("@TagType", SqlDbType.Int).Value = (int)tagType;
                myCommand.Parameters.Add("@ItemIDs", SqlDbType.NText).Value = JoinIDs(itemIDs);
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// ID 列表以逗号分隔传给存储过程
        /// The procedures take a list of IDs as one comma separated value.
        /// </summary>
        private static string JoinIDs(int[] ids)
        {
            // For example, {5, 12, 40} becomes "5,12,40". An empty array gives an empty string,
            // and a null array makes Array.ConvertAll throw ArgumentNullException.
            return string.Join(",", Array.ConvertAll(ids, id => id.ToString()));
        }

        #endregion

        #region Club Tags

        /// <summary>
        /// Reads the club's tags the same way GetUserTags does, and returns an empty list when
        /// there are no rows.
        /// </summary>
        public override List<ClubTag> GetClubTags(int clubID)
        {
            using (SqlConnection connection = GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(databaseOwner + ".wl_ClubTags_Get", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@ClubID", SqlDbType.Int).Value = clubID;

                List<ClubTag> tags = new List<ClubTag>();
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        tags.Add(PopulateClubTagFromIDataReader(reader));
                }
                return tags;
            }
        }

        public override int CreateClubTag(ClubTag tag)
        {
            using (SqlConnection connection = GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(databaseOwner + ".wl_ClubTag_Create", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@TagID", SqlDbType.Int).Direction = ParameterDirection.Output;
                command.Parameters.Add("@ClubID", SqlDbType.Int).Value = tag.ClubID;
                // Club tag names are sent as nvarchar(128), twice the size used for user tag
                // names.
                command.Parameters.Add("@TagName", SqlDbType.NVarChar, 128).Value = tag.TagName;

                connection.Open();
                command.ExecuteNonQuery();
                // Read only after ExecuteNonQuery, the same as in CreateUserTag.
                return Convert.ToInt32(command.Parameters["@TagID"].Value);
            }
        }

        /// <summary>
        /// Sends both the tag ID and the club ID to the delete procedure.
        /// </summary>
        public override void DeleteClubTag(int tagID, int clubID)
        {
            using (SqlConnection connection = GetSqlConnection())
            {
                SqlCommand command = new SqlCommand(databaseOwner + ".wl_ClubTag_Delete", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@TagID", SqlDbType.Int).Value = tagID;
                command.Parameters.Add("@ClubID", SqlDbType.Int).Value = clubID;

                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
