using System;
using System.Data;
using System.Data.SqlClient;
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

        private string databaseOwner = "dbo";
        private string connectionString = null;

        public SqlCommendDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        private SqlConnection GetSqlConnection()
        {
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        private SqlCommand StoredProcedure(string name, SqlConnection connection)
        {
            SqlCommand cmd = new SqlCommand(databaseOwner + "." + name, connection);
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        #endregion

        #region Commended items

        public override PagingDataSet<CommendedItem> GetCommendedItems(CommendedItemQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_CommendedItems_GetSet", sqlConnection);
                cmd.Parameters.Add("@CommendType", SqlDbType.Int).Value = (int)query.CommendType;
                cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = query.TypeID;
                cmd.Parameters.Add("@ItemID", SqlDbType.Int).Value = query.ItemID;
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
                cmd.Parameters.Add("@ItemName", SqlDbType.NVarChar, 256).Value = item.ItemName ?? string.Empty;
                cmd.Parameters.Add("@ApplicationKey", SqlDbType.NVarChar, 256).Value = item.ApplicationKey ?? string.Empty;
                cmd.Parameters.Add("@AuthorUserID", SqlDbType.Int).Value = item.AuthorUserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = item.Author ?? string.Empty;
                cmd.Parameters.Add("@CommenderUserID", SqlDbType.Int).Value = item.CommenderUserID;
                cmd.Parameters.Add("@Commender", SqlDbType.NVarChar, 256).Value = item.Commender ?? string.Empty;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = item.SortOrder;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                return Convert.ToInt32(cmd.Parameters["@CommendID"].Value);
            }
        }

        #endregion
    }
}
