/*
 * Stores trade records in SQL Server, one stored procedure for each operation. Each method opens
 * its own connection and builds a command named with the owner prefix. It sends the values as
 * typed parameters and closes the connection when the using block ends. New order numbers and page
 * totals come back through output parameters. Rows are turned into records by the base class's
 * PopulateTradeRecordFromIDataReader.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Pay.Account;
using SpaceBuilder.Pay.Providers;

namespace SpaceBuilder.Pay.SqlProviders
{
    /// <summary>
    /// SQL Server 上的交易记录
    /// The trade records in SQL Server.
    /// </summary>
    public sealed class SqlTradeDataProvider : TradeDataProvider
    {
        #region Construction

        /// <summary>
        /// Put before every procedure name, so "dbo" gives "dbo.wl_TradeRecord_Get". The
        /// constructor always overwrites this default with the value it is given.
        /// </summary>
        private string databaseOwner = "dbo";
        private string connectionString = null;

        public SqlTradeDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Any error while building the connection, such as a malformed string, is rethrown as an
        /// SBException of type ConfigurationError. Opening happens later in each caller, outside
        /// this catch.
        /// </summary>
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

        #region Trade records

        public override string CreateTradeRecord(TradeRecord record)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_TradeRecord_Create", sqlConnection);
                cmd.Parameters.Add("@TradeType", SqlDbType.Int).Value = (int)record.TradeType;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 256).Value = record.Subject ?? string.Empty;
                cmd.Parameters.Add("@Body", SqlDbType.NText).Value = record.Body ?? string.Empty;
                cmd.Parameters.Add("@TradeSum", SqlDbType.Decimal).Value = record.TradeSum;
                cmd.Parameters.Add("@PayType", SqlDbType.Int).Value = (int)record.PayType;
                cmd.Parameters.Add("@TradeStatus", SqlDbType.Int).Value = (int)record.TradeStatus;
                cmd.Parameters.Add("@SellerUserID", SqlDbType.Int).Value = record.SellerUserID;
                cmd.Parameters.Add("@Seller", SqlDbType.NVarChar, 64).Value = record.Seller ?? string.Empty;
                cmd.Parameters.Add("@SellerPayAccount", SqlDbType.NVarChar, 256).Value = record.SellerPayAccount ?? string.Empty;
                cmd.Parameters.Add("@BuyerUserID", SqlDbType.Int).Value = record.BuyerUserID;
                cmd.Parameters.Add("@Buyer", SqlDbType.NVarChar, 64).Value = record.Buyer ?? string.Empty;
                cmd.Parameters.Add("@BuyerPayAccount", SqlDbType.NVarChar, 256).Value = record.BuyerPayAccount ?? string.Empty;
                cmd.Parameters.Add("@PayLog", SqlDbType.NText).Value = record.PayLog ?? string.Empty;
                // The output is sized to 32 characters, which caps the order number that can be
                // read back.
                cmd.Parameters.Add("@OrderNumber", SqlDbType.NVarChar, 32).Direction = ParameterDirection.Output;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // Output values are set only after ExecuteNonQuery, so this read must come after
                // it. A DBNull output turns into an empty string.
                return Convert.ToString(cmd.Parameters["@OrderNumber"].Value);
            }
        }

        public override TradeRecord GetTradeRecord(string orderNumber)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_TradeRecord_Get", sqlConnection);
                cmd.Parameters.Add("@OrderNumber", SqlDbType.NVarChar, 32).Value = orderNumber;
                sqlConnection.Open();
                // CloseConnection closes the connection when the reader is disposed. The outer
                // using still disposes the connection afterwards.
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    // Only the first row is used. When there is no row, control falls through to
                    // return null.
                    if (dr.Read())
                        return PopulateTradeRecordFromIDataReader(dr);
                }
                return null;
            }
        }

        /// <summary>
        /// userID is passed as given. TradeRecords sends 0 for managers and the signed-in user's ID
        /// otherwise. PageIndex counts from 0.
        /// </summary>
        public override PagingDataSet<TradeRecord> GetTradeRecords(TradeQuery query, int userID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_TradeRecords_GetSet", sqlConnection);
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                cmd.Parameters.Add("@PayType", SqlDbType.Int).Value = (int)query.PayType;
                cmd.Parameters.Add("@TradeStatusGroup", SqlDbType.Int).Value = (int)query.TradeStatusGroup;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<TradeRecord> records = new PagingDataSet<TradeRecord>();
                // The result carries the requested page settings. With PageIndex 2 and PageSize
                // 20, it reports page 2 of size 20.
                records.PageIndex = query.PageIndex;
                records.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        records.Records.Add(PopulateTradeRecordFromIDataReader(dr));
                }
                // SqlClient fills output parameters only once the reader is closed, so
                // @TotalRecords must be read after the reader's using block.
                records.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return records;
            }
        }

        /// <summary>
        /// A null tradeLog is sent as an empty string. The call returns nothing that shows whether
        /// a row with this order number was found.
        /// </summary>
        public override void SetTradeStatus(string orderNumber, TradeStatus status, string tradeLog)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_TradeRecord_SetStatus", sqlConnection);
                cmd.Parameters.Add("@OrderNumber", SqlDbType.NVarChar, 32).Value = orderNumber;
                cmd.Parameters.Add("@TradeStatus", SqlDbType.Int).Value = (int)status;
                cmd.Parameters.Add("@TradeLog", SqlDbType.NText).Value = tradeLog ?? string.Empty;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Like SetTradeStatus, this returns nothing that shows whether a row was removed.
        /// </summary>
        public override void DeleteTradeRecord(string orderNumber)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_TradeRecord_Delete", sqlConnection);
                cmd.Parameters.Add("@OrderNumber", SqlDbType.NVarChar, 32).Value = orderNumber;
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
