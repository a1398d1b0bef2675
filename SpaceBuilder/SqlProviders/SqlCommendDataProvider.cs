/*
 * Reads and writes commended items, commended users, and the types that group each of them, all
 * through SQL Server stored procedures. Each call builds a fresh connection with GetSqlConnection,
 * names its procedure with StoredProcedure, adds the parameters, then opens the connection and
 * runs the command. Only the owner and connection string are shared between calls. Rows are mapped
 * by the base class's Populate methods. List methods return a PagingDataSet whose TotalRecords
 * comes from an output parameter. Create methods return the new ID from an output parameter read
 * after execution.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TunyNet.Common;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.SqlProviders
{
    /// <summary>
    /// SQL Server 上的推荐数据
    /// Commended things in SQL Server.
    /// </summary>
    public sealed class SqlCommendDataProvider : CommendDataProvider
    {
        #region Construction

        /// <summary>
        /// Schema owner for every procedure name. The constructor always overwrites this default,
        /// and a null owner makes names that begin with a dot.
        /// </summary>
        private string databaseOwner = "dbo";
        /// <summary>
        /// Used only by GetSqlConnection, which builds a new connection from it on every call.
        /// </summary>
        private string connectionString = null;

        public SqlCommendDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Returns an unopened connection. Any exception raised while it is built becomes a
        /// ConfigurationError SBException, but failures in the later Open call pass through as they
        /// are.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        /// <summary>
        /// Combines owner and name with a dot: owner "dbo" and "wl_CommendedItem_Get" give
        /// "dbo.wl_CommendedItem_Get". The command is marked as a stored procedure, and the caller
        /// opens the connection.
        /// </summary>
        private SqlCommand StoredProcedure(string name, SqlConnection connection)
        {
            SqlCommand cmd = new SqlCommand(databaseOwner + "." + name, connection);
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        #endregion

        #region Commended items

        /// <summary>
        /// Filters by commend type, type ID and item ID, and returns one sorted page together with
        /// the total number of matching rows.
        /// </summary>
        public override PagingDataSet<CommendedItem> GetCommendedItems(CommendedItemQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedItems_GetSet", sqlConnection);
                cmd.Parameters.Add("@CommendType", SqlDbType.Int).Value = (int)query.CommendType;
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = query.TypeID;
                cmd.Parameters.Add("@ItemID", SqlDbType.Int).Value = query.ItemID;
                cmd.Parameters.Add("@SortBy", SqlDbType.Int).Value = (int)query.SortBy;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                // With IgnorePaging, page 0 is requested and the page size is left as it is. For
                // example, PageIndex 3 with PageSize 20 sends 0 and 20, while the returned set
                // still reports PageIndex 3.
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.IgnorePaging ? 0 : query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<CommendedItem> items = new PagingDataSet<CommendedItem>();
                items.PageIndex = query.PageIndex;
                items.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        items.Records.Add(PopulateCommendedItemFromIDataReader(dr));
                }
                // Output parameters are filled only after the reader closes, so TotalRecords is
                // read after the using block. A NULL total makes Convert.ToInt32 throw.
                items.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return items;
            }
        }

        public override int CreateCommendedItem(CommendedItem item)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedItem_Create", sqlConnection);
                cmd.Parameters.Add("@CommendID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@CommendType", SqlDbType.Int).Value = (int)item.CommendType;
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = item.TypeID;
                cmd.Parameters.Add("@ItemID", SqlDbType.Int).Value = item.ItemID;
                // Null names and keys are sent as empty strings, here and in the Author and
                // Commender parameters below.
                cmd.Parameters.Add("@ItemName", SqlDbType.NVarChar, 256).Value = item.ItemName ?? string.Empty;
                cmd.Parameters.Add("@ApplicationKey", SqlDbType.NVarChar, 256).Value = item.ApplicationKey ?? string.Empty;
                cmd.Parameters.Add("@AuthorUserID", SqlDbType.Int).Value = item.AuthorUserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = item.Author ?? string.Empty;
                cmd.Parameters.Add("@CommenderUserID", SqlDbType.Int).Value = item.CommenderUserID;
                cmd.Parameters.Add("@Commender", SqlDbType.NVarChar, 256).Value = item.Commender ?? string.Empty;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = item.SortOrder;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // Read only after ExecuteNonQuery returns. Convert.ToInt32 throws if the procedure
                // leaves the ID as NULL.
                return Convert.ToInt32(cmd.Parameters["@CommendID"].Value);
            }
        }

        #endregion

        #region Commended items, continued

        /// <summary>
        /// Returns the first matching row, or null when there is none. The item is assigned inside
        /// the reader block and returned after the reader has closed the connection.
        /// </summary>
        public override CommendedItem GetCommendedItem(int commendID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedItem_Get", sqlConnection);
                cmd.Parameters.Add("@CommendID", SqlDbType.Int).Value = commendID;

                CommendedItem item = null;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (dr.Read())
                        item = PopulateCommendedItemFromIDataReader(dr);
                }
                return item;
            }
        }

        /// <summary>
        /// Only the ID, type ID, item name and sort order go to the procedure. Other fields set on
        /// the item are not sent by this call.
        /// </summary>
        public override void UpdateCommendedItem(CommendedItem item)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedItem_Update", sqlConnection);
                cmd.Parameters.Add("@CommendID", SqlDbType.Int).Value = item.CommendID;
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = item.TypeID;
                cmd.Parameters.Add("@ItemName", SqlDbType.NVarChar, 256).Value = item.ItemName ?? string.Empty;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = item.SortOrder;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes by ID alone and returns nothing, so the caller cannot tell from this call
        /// whether a row existed.
        /// </summary>
        public override void DeleteCommendedItem(int commendID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedItem_Delete", sqlConnection);
                cmd.Parameters.Add("@CommendID", SqlDbType.Int).Value = commendID;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region Commended item types

        /// <summary>
        /// Returns every type for the given commend type. The list is empty, not null, when there
        /// are none.
        /// </summary>
        public override IList<CommendedItemType> GetCommendedItemTypes(CommendType commendType)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedItemTypes_Get", sqlConnection);
                cmd.Parameters.Add("@CommendType", SqlDbType.Int).Value = (int)commendType;

                List<CommendedItemType> types = new List<CommendedItemType>();
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        types.Add(PopulateCommendedItemTypeFromIDataReader(dr));
                }
                return types;
            }
        }

        /// <summary>
        /// Returns the type with this ID, or null when the procedure yields no row.
        /// </summary>
        public override CommendedItemType GetCommendedItemType(int typeID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedItemType_Get", sqlConnection);
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = typeID;

                CommendedItemType type = null;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (dr.Read())
                        type = PopulateCommendedItemTypeFromIDataReader(dr);
                }
                return type;
            }
        }

        /// <summary>
        /// Unlike the advertisement provider, every parameter is sent for every action, delete
        /// included. Nothing is read back, so the ID of a newly created type is not returned.
        /// </summary>
        public override void CreateUpdateDeleteCommendedItemType(CommendedItemType type, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedItemType_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = type.TypeID;
                cmd.Parameters.Add("@CommendType", SqlDbType.Int).Value = (int)type.CommendType;
                cmd.Parameters.Add("@TypeName", SqlDbType.NVarChar, 256).Value = type.TypeName ?? string.Empty;
                cmd.Parameters.Add("@TypeDescription", SqlDbType.NVarChar, 512).Value = type.TypeDescription ?? string.Empty;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region Commended users

        /// <summary>
        /// Filters commended users by type ID and user type, sorts them, and returns one page with
        /// the total count.
        /// </summary>
        public override PagingDataSet<CommendedUser> GetCommendedUsers(CommendedUserQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedUsers_GetSet", sqlConnection);
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = query.TypeID;
                cmd.Parameters.Add("@UserType", SqlDbType.Int).Value = (int)query.UserType;
                cmd.Parameters.Add("@SortBy", SqlDbType.Int).Value = (int)query.SortBy;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                // With IgnorePaging, page 0 is requested at the query's page size, while the
                // returned set keeps the query's PageIndex.
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.IgnorePaging ? 0 : query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<CommendedUser> users = new PagingDataSet<CommendedUser>();
                users.PageIndex = query.PageIndex;
                users.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        users.Records.Add(PopulateCommendedUserFromIDataReader(dr));
                }
                // Read after the reader is closed, since the output value is not available before
                // then.
                users.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return users;
            }
        }

        /// <summary>
        /// Returns the first row as a CommendedUser, or null when none matches.
        /// </summary>
        public override CommendedUser GetCommendedUser(int commendID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedUser_Get", sqlConnection);
                cmd.Parameters.Add("@CommendID", SqlDbType.Int).Value = commendID;

                CommendedUser user = null;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (dr.Read())
                        user = PopulateCommendedUserFromIDataReader(dr);
                }
                return user;
            }
        }

        public override int CreateUpdateDeleteCommendedUser(CommendedUser user, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedUser_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                // InputOutput sends the current CommendID in, so update and delete can find the
                // row, and lets a create hand back a new one.
                cmd.Parameters.Add("@CommendID", SqlDbType.Int).Direction = ParameterDirection.InputOutput;
                cmd.Parameters["@CommendID"].Value = user.CommendID;
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = user.TypeID;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = user.UserID;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = user.SortOrder;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                return Convert.ToInt32(cmd.Parameters["@CommendID"].Value);
            }
        }

        #endregion

        #region Commended user types

        /// <summary>
        /// Returns all types for the given user type, as an empty list when there are none.
        /// </summary>
        public override IList<CommendedUserType> GetCommendedUserTypes(UserType userType)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedUserTypes_Get", sqlConnection);
                cmd.Parameters.Add("@UserType", SqlDbType.Int).Value = (int)userType;

                List<CommendedUserType> types = new List<CommendedUserType>();
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        types.Add(PopulateCommendedUserTypeFromIDataReader(dr));
                }
                return types;
            }
        }

        /// <summary>
        /// Returns one type by ID, or null when no row comes back.
        /// </summary>
        public override CommendedUserType GetCommendedUserType(int typeID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedUserType_Get", sqlConnection);
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = typeID;

                CommendedUserType type = null;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (dr.Read())
                        type = PopulateCommendedUserTypeFromIDataReader(dr);
                }
                return type;
            }
        }

        /// <summary>
        /// Every parameter is sent for every action, including delete. No ID is read back, so a
        /// created type's ID stays unknown to the caller.
        /// </summary>
        public override void CreateUpdateDeleteCommendedUserType(CommendedUserType type, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedUserType_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = type.TypeID;
                cmd.Parameters.Add("@UserType", SqlDbType.Int).Value = (int)type.UserType;
                cmd.Parameters.Add("@TypeName", SqlDbType.NVarChar, 256).Value = type.TypeName ?? string.Empty;
                cmd.Parameters.Add("@TypeDescription", SqlDbType.NVarChar, 512).Value = type.TypeDescription ?? string.Empty;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
