using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SpaceBuilder.Components;

namespace SpaceBuilder.SqlProviders
{
    /// <summary>
    /// SQL Server 上的用户、角色和站点设置数据
    /// Users, roles and the site settings in SQL Server.
    /// </summary>
    public sealed class SqlCommonDataProvider : CommonDataProvider
    {
        #region Construction

        string databaseOwner = "dbo";
        string connectionString = null;

        public SqlCommonDataProvider(string databaseOwner, string connectionString)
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

        #region Users

        public override int CreateUser(User user)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_User_Create", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Direction = ParameterDirection.Output;
                myCommand.Parameters.Add("@UserName", SqlDbType.NVarChar, 64).Value = user.UserName;
                myCommand.Parameters.Add("@Password", SqlDbType.NVarChar, 256).Value = user.Password;
                myCommand.Parameters.Add("@PasswordFormat", SqlDbType.Int).Value = (int)user.PasswordFormat;
                myCommand.Parameters.Add("@Email", SqlDbType.NVarChar, 256).Value = user.Email;
                myCommand.Parameters.Add("@NickName", SqlDbType.NVarChar, 64).Value = user.NickName;
                myCommand.Parameters.Add("@UserType", SqlDbType.Int).Value = (int)user.UserType;
                myCommand.Parameters.Add("@AccountStatus", SqlDbType.Int).Value = (int)user.AccountStatus;

                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(myCommand.Parameters["@UserID"].Value);
            }
        }

        public override User GetUser(string username)
        {
            return GetUser(".wl_User_Get", "@UserName", username);
        }

        public override User GetUserByEmail(string email)
        {
            return GetUser(".wl_User_GetByEmail", "@Email", email);
        }

        private User GetUser(string procedure, string parameterName, string value)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + procedure, myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add(parameterName, SqlDbType.NVarChar, 256).Value = value;

                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                        return PopulateUserFromIDataReader(reader);
                }
                return null;
            }
        }

        public override string[] GetUserRoleNames(int userID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Roles_GetRoleNamesOfUser", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;

                List<string> roleNames = new List<string>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        roleNames.Add(Convert.ToString(reader["RoleName"]));
                }
                return roleNames.ToArray();
            }
        }

        public override List<Role> GetRoles()
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Roles_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;

                List<Role> roles = new List<Role>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        Role role = new Role();
                        role.RoleID = Convert.ToInt32(reader["RoleID"]);
                        role.RoleName = Convert.ToString(reader["RoleName"]);
                        role.Description = Convert.ToString(reader["Description"]);
                        roles.Add(role);
                    }
                }
                return roles;
            }
        }

        #endregion

        #region Site Settings

        public override string GetSiteSettings(int settingsID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_SiteSettings_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@SettingsID", SqlDbType.Int).Value = settingsID;

                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                        return Convert.ToString(reader["SettingsXML"]);
                }
                return null;
            }
        }

        public override void SaveSiteSettings(int settingsID, string settingsXml)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_SiteSettings_Save", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@SettingsID", SqlDbType.Int).Value = settingsID;
                myCommand.Parameters.Add("@SettingsXML", SqlDbType.NText).Value = settingsXml;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        #endregion

        #region Users by ID and areas

        public override User GetUser(int userID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_User_GetByUserID", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;

                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                        return PopulateUserFromIDataReader(reader);
                }
                return null;
            }
        }

        public override List<AreaStatistics> GetAreas()
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Areas_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;

                List<AreaStatistics> areas = new List<AreaStatistics>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        areas.Add(PopulateAreaStatisticsFromIDataReader(reader));
                }
                return areas;
            }
        }

        public override void AddWebCount(ViewObject viewObject, int objectID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Views_AddWebCount", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@ViewObject", SqlDbType.Int).Value = (int)viewObject;
                myCommand.Parameters.Add("@ObjectID", SqlDbType.Int).Value = objectID;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        public override void DeleteArea(int areaID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Area_Delete", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@AreaID", SqlDbType.Int).Value = areaID;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
