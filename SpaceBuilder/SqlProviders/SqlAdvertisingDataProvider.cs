/*
 * Stores and reads advertisements and the positions they are mapped to through SQL Server stored
 * procedures, as the SQL Server side of AdvertisingDataProvider. Every method follows one order:
 * GetSqlConnection makes a new, still closed connection, StoredProcedure names the procedure under
 * the configured owner, the parameters are added, and only then is the connection opened and the
 * command run. Rows become objects through the base class's Populate methods. IDs and paging
 * totals come back through output parameters, which are read only after execution or after the
 * reader is closed. No connection or command is kept between calls.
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
    /// SQL Server 上的广告数据
    /// The advertisements' data in SQL Server.
    /// </summary>
    public sealed class SqlAdvertisingDataProvider : AdvertisingDataProvider
    {
        #region Construction

        /// <summary>
        /// Schema owner put in front of every procedure name. The only constructor always replaces
        /// this default with its argument, and a null owner makes names such as
        /// ".wl_Advertising_Get".
        /// </summary>
        private string databaseOwner = "dbo";
        /// <summary>
        /// Not checked when stored; GetSqlConnection builds a fresh connection from it on each
        /// call.
        /// </summary>
        private string connectionString = null;

        public SqlAdvertisingDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Returns a new connection that is not yet open. Any exception thrown while the connection
        /// string is parsed becomes an SBException of type ConfigurationError. Failures in the
        /// later Open call are outside this try and are not wrapped.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        /// <summary>
        /// Builds a stored-procedure command named owner.name: owner "dbo" and name
        /// "wl_Advertising_Get" give "dbo.wl_Advertising_Get". The caller still owns the connection
        /// and must open it.
        /// </summary>
        private SqlCommand StoredProcedure(string name, SqlConnection connection)
        {
            SqlCommand cmd = new SqlCommand(databaseOwner + "." + name, connection);
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        #endregion

        #region Advertisings

        public override int CreateUpdateDeleteAdvertising(Advertising advertising, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_Advertising_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                SqlParameter advertisingID = cmd.Parameters.Add("@AdvertisingID", SqlDbType.Int);
                // InputOutput sends the current ID in, which update and delete need, and lets the
                // procedure hand back a different one, which a create needs.
                advertisingID.Direction = ParameterDirection.InputOutput;
                advertisingID.Value = advertising.AdvertisingID;
                // A delete sends only the action and the ID; all the other parameters are added
                // only for create and update.
                if (action != DataProviderAction.Delete)
                {
                    cmd.Parameters.Add("@OwnerType", SqlDbType.Int).Value = (int)advertising.OwnerType;
                    cmd.Parameters.Add("@OwnerID", SqlDbType.Int).Value = advertising.OwnerID;
                    // Null strings are sent as empty strings, so these columns receive '' rather
                    // than NULL.
                    cmd.Parameters.Add("@AdvertisingName", SqlDbType.NVarChar, 256).Value = advertising.AdvertisingName ?? string.Empty;
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1024).Value = advertising.Description ?? string.Empty;
                    cmd.Parameters.Add("@AdvertisingType", SqlDbType.Int).Value = (int)advertising.AdvertisingType;
                    cmd.Parameters.Add("@Script", SqlDbType.NText).Value = advertising.Script ?? string.Empty;
                    cmd.Parameters.Add("@ResourceURL", SqlDbType.NVarChar, 256).Value = advertising.ResourceURL ?? string.Empty;
                    cmd.Parameters.Add("@ResourceRedirectURL", SqlDbType.NVarChar, 512).Value = advertising.ResourceRedirectURL ?? string.Empty;
                    // 没有填写的日期（DateTime.MinValue）：新广告从今天起，修改时不变
                    // A date not filled in (DateTime.MinValue): today for a new advertisement, unchanged in an update
                    cmd.Parameters.Add("@EffectiveDateFrom", SqlDbType.DateTime).Value = advertising.EffectiveDateFrom == DateTime.MinValue ? (object)DBNull.Value : advertising.EffectiveDateFrom;
                    // An end date left at DateTime.MinValue is also sent as DBNull instead of a
                    // date.
                    cmd.Parameters.Add("@EffectiveDateTo", SqlDbType.DateTime).Value = advertising.EffectiveDateTo == DateTime.MinValue ? (object)DBNull.Value : advertising.EffectiveDateTo;
                }

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // The ID is read only after ExecuteNonQuery returns. Convert.ToInt32 throws if the
                // procedure leaves it NULL.
                return Convert.ToInt32(advertisingID.Value);
            }
        }

        /// <summary>
        /// Returns the first row as an Advertising, or null when the procedure returns no rows.
        /// </summary>
        public override Advertising GetAdvertising(int advertisingID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_Advertising_Get", sqlConnection);
                cmd.Parameters.Add("@AdvertisingID", SqlDbType.Int).Value = advertisingID;

                sqlConnection.Open();
                // With CloseConnection, disposing the reader also closes the connection. The outer
                // using then only disposes a connection that is already closed.
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (dr.Read())
                        return PopulateAdvertisingFromIDataReader(dr);
                }
                return null;
            }
        }

        /// <summary>
        /// Fills one page of an owner's advertisements. The set's PageIndex and PageSize repeat the
        /// query's values, and TotalRecords comes from the procedure.
        /// </summary>
        public override PagingDataSet<Advertising> GetAdvertisings(AdvertisingQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_Advertisings_GetSet", sqlConnection);
                cmd.Parameters.Add("@OwnerType", SqlDbType.Int).Value = (int)query.OwnerType;
                cmd.Parameters.Add("@OwnerID", SqlDbType.Int).Value = query.OwnerID;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<Advertising> advertisings = new PagingDataSet<Advertising>();
                advertisings.PageIndex = query.PageIndex;
                advertisings.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        advertisings.Records.Add(PopulateAdvertisingFromIDataReader(dr));
                }
                // SQL Server fills output parameters only after the reader is closed, so this read
                // has to stay after the reader's using block.
                advertisings.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return advertisings;
            }
        }

        /// <summary>
        /// Returns every position row for the advertisement. The list is empty, not null, when
        /// there are none.
        /// </summary>
        public override List<AdvertisingPosition> GetAdvertisingPositions(int advertisingID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_AdvertisingPositions_Get", sqlConnection);
                cmd.Parameters.Add("@AdvertisingID", SqlDbType.Int).Value = advertisingID;

                List<AdvertisingPosition> positions = new List<AdvertisingPosition>();
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        positions.Add(PopulateAdvertisingPositionFromIDataReader(dr));
                }
                return positions;
            }
        }

        /// <summary>
        /// Sends the advertisement ID, the position code and the isUsed flag as a bit to a single
        /// procedure. This code does not choose between create and delete itself.
        /// </summary>
        public override void CreateDeleteAdvertisingMapping(int advertisingID, int positionCode, bool isUsed)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_AdvertisingMapping_CreateDelete", sqlConnection);
                cmd.Parameters.Add("@AdvertisingID", SqlDbType.Int).Value = advertisingID;
                cmd.Parameters.Add("@PositionCode", SqlDbType.Int).Value = positionCode;
                cmd.Parameters.Add("@IsUsed", SqlDbType.Bit).Value = isUsed;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
