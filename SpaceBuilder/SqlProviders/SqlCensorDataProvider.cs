/*
 * Reads the censored word list and writes single entries to SQL Server through two stored
 * procedures; each entry is a word and its replacement. Each method makes its own connection and
 * builds its command inline with the owner prefix. Nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TunyNet.Common;
using SpaceBuilder.Components;

namespace SpaceBuilder.SqlProviders
{
    /// <summary>
    /// SQL Server 上的敏感词数据
    /// The censored words in SQL Server.
    /// </summary>
    public sealed class SqlCensorDataProvider : CensorDataProvider
    {
        #region Construction

        string databaseOwner = "dbo";
        string connectionString = null;

        public SqlCensorDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Any exception raised while the connection is built becomes an SBException of type
        /// ConfigurationError. Open is called later and is not wrapped.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        #endregion

        /// <summary>
        /// Returns every row as a Censor in the order the procedure yields them. Convert.ToString
        /// turns a NULL Word or Replacement into an empty string, and no rows give an empty list.
        /// </summary>
        public override List<Censor> GetCensors()
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Censorship_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;

                List<Censor> censors = new List<Censor>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        Censor censor = new Censor();
                        censor.Word = Convert.ToString(reader["Word"]);
                        censor.Replacement = Convert.ToString(reader["Replacement"]);
                        censors.Add(censor);
                    }
                }
                return censors;
            }
        }

        /// <summary>
        /// The action code picks create, update or delete. Word and Replacement are sent for every
        /// action, including delete. They are passed as they are, without the null-to-empty
        /// substitution other providers here use.
        /// </summary>
        public override void CreateUpdateDeleteCensor(Censor censor, DataProviderAction action)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Censorship_CreateUpdateDelete", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                myCommand.Parameters.Add("@Word", SqlDbType.NVarChar, 64).Value = censor.Word;
                myCommand.Parameters.Add("@Replacement", SqlDbType.NVarChar, 64).Value = censor.Replacement;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }
    }
}
