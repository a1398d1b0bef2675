/*
 * Stores users, roles, site settings, areas, view counts, points, ranks, site links and their
 * categories, smilies and site statistics in SQL Server, as the SQL Server side of
 * CommonDataProvider. Every method gets its own connection from GetSqlConnection, fills a
 * stored-procedure command, opens the connection and runs the command. Methods before the console
 * region build their commands inline with the owner prefix; later ones use the private
 * StoredProcedure helper. Rows become objects field by field, through the base class's Populate
 * methods, or through UserDataProvider.PopulatePersonUserFromIDataReader. New IDs, statuses and
 * paging totals come back through output parameters, read after execution or after the reader is
 * closed.
 */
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

        /// <summary>
        /// Schema owner for procedure names. It is always replaced by the constructor argument, and
        /// a null owner gives names that begin with a dot.
        /// </summary>
        string databaseOwner = "dbo";
        /// <summary>
        /// Read on every call by GetSqlConnection; no connection is kept open between calls.
        /// </summary>
        string connectionString = null;

        public SqlCommonDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Returns a new connection that is not yet open. Any exception raised while it is built
        /// becomes an SBException of type ConfigurationError. Exceptions from Open, which each
        /// caller invokes later, are not wrapped.
        /// </summary>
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
                // Read after ExecuteNonQuery; Convert.ToInt32 throws if the procedure leaves
                // @UserID NULL.
                return Convert.ToInt32(myCommand.Parameters["@UserID"].Value);
            }
        }

        /// <summary>
        /// Looks up a user by name through the shared private GetUser.
        /// </summary>
        public override User GetUser(string username)
        {
            return GetUser(".wl_User_Get", "@UserName", username);
        }

        /// <summary>
        /// Looks up a user by email through the same helper, which changes only the procedure and
        /// parameter name.
        /// </summary>
        public override User GetUserByEmail(string email)
        {
            return GetUser(".wl_User_GetByEmail", "@Email", email);
        }

        /// <summary>
        /// The procedure argument carries its own leading dot, so owner "dbo" and ".wl_User_Get"
        /// make "dbo.wl_User_Get". The value is always sent as NVarChar(256), whatever the
        /// parameter name. Returns the first row, or null when there is none.
        /// </summary>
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

        /// <summary>
        /// Collects the RoleName column of each row into an array. No rows give an empty array, and
        /// a NULL name becomes an empty string through Convert.ToString.
        /// </summary>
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

        /// <summary>
        /// Maps each row by hand. Convert.ToInt32 throws on a NULL RoleID, while a NULL name or
        /// description becomes an empty string.
        /// </summary>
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

        /// <summary>
        /// Returns the SettingsXML column of the first row. The result is null when there is no
        /// row, and an empty string when the column holds NULL.
        /// </summary>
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

        /// <summary>
        /// Sends the whole settings text as NText under the given ID, with no null-to-empty
        /// substitution.
        /// </summary>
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

        /// <summary>
        /// Same shape as the name lookup but with an Int parameter, so it builds its command itself
        /// instead of using the string-only helper. Returns null when no row matches.
        /// </summary>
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

        /// <summary>
        /// Returns every area row mapped by the base class, as an empty list when there are none.
        /// </summary>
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

        /// <summary>
        /// Sends the view-object code and the object ID to the counting procedure; nothing is read
        /// back.
        /// </summary>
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

        /// <summary>
        /// Deletes one area by ID and reports nothing back to the caller.
        /// </summary>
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

        #region Users in the console

        /// <summary>
        /// Same pattern as the inline commands above, but the dot is added here. Names passed to
        /// this method must therefore not start with one, unlike those given to the private
        /// GetUser.
        /// </summary>
        private SqlCommand StoredProcedure(string name, SqlConnection connection)
        {
            SqlCommand myCommand = new SqlCommand(databaseOwner + "." + name, connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            return myCommand;
        }

        /// <summary>
        /// Sends ID, email, nickname and account status for every user. The seven person-only
        /// fields are added only when the object is a PersonUser, so for any other User the
        /// procedure receives just four parameters.
        /// </summary>
        public override void UpdateUser(User user)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_User_Update", myConnection);
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = user.UserID;
                myCommand.Parameters.Add("@Email", SqlDbType.NVarChar, 256).Value = user.Email ?? string.Empty;
                myCommand.Parameters.Add("@NickName", SqlDbType.NVarChar, 64).Value = user.NickName ?? string.Empty;
                myCommand.Parameters.Add("@AccountStatus", SqlDbType.Int).Value = (int)user.AccountStatus;
                PersonUser person = user as PersonUser;
                // The as-cast returns null for any User that is not a PersonUser, which skips the
                // whole block.
                if (person != null)
                {
                    myCommand.Parameters.Add("@CommonName", SqlDbType.NVarChar, 64).Value = person.CommonName ?? string.Empty;
                    myCommand.Parameters.Add("@IsAvatarApproved", SqlDbType.Bit).Value = person.IsAvatarApproved;
                    myCommand.Parameters.Add("@ForceLogin", SqlDbType.Bit).Value = person.ForceLogin;
                    myCommand.Parameters.Add("@EnableAvatar", SqlDbType.Bit).Value = person.EnableAvatar;
                    myCommand.Parameters.Add("@EnableDisplayInMemberList", SqlDbType.Bit).Value = person.EnableDisplayInMemberList;
                    myCommand.Parameters.Add("@BannedUntil", SqlDbType.DateTime).Value = person.BannedUntil;
                    myCommand.Parameters.Add("@BanReason", SqlDbType.Int).Value = (int)person.BanReason;
                }
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores the password string and its format code exactly as received. This method does not
        /// transform the password.
        /// </summary>
        public override void UpdatePassword(int userID, string password, UserPasswordFormat passwordFormat)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_User_UpdatePassword", myConnection);
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                myCommand.Parameters.Add("@Password", SqlDbType.NVarChar, 256).Value = password;
                myCommand.Parameters.Add("@PasswordFormat", SqlDbType.Int).Value = (int)passwordFormat;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        public override DeleteUserStatus DeleteUser(int userID, string newUserName, bool reassignContent)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_User_Delete", myConnection);
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                myCommand.Parameters.Add("@NewUserName", SqlDbType.NVarChar, 64).Value = newUserName ?? string.Empty;
                myCommand.Parameters.Add("@ReassignContent", SqlDbType.Bit).Value = reassignContent;
                myCommand.Parameters.Add("@Status", SqlDbType.Int).Direction = ParameterDirection.Output;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return (DeleteUserStatus)Convert.ToInt32(myCommand.Parameters["@Status"].Value);
            }
        }

        /// <summary>
        /// Filters person users by name, email, common name, nickname, role, account status and
        /// visibility, and returns one sorted page with the total count. The filter strings are
        /// sent as they are.
        /// </summary>
        public override TunyNet.Data.Utils.PagingDataSet<PersonUser> GetPersonUsers(PersonUserQuery query)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_Users_GetPersonUsers", myConnection);
                myCommand.Parameters.Add("@UserNameFilter", SqlDbType.NVarChar, 64).Value = query.UserNameFilter;
                myCommand.Parameters.Add("@EmailFilter", SqlDbType.NVarChar, 256).Value = query.EmailFilter;
                myCommand.Parameters.Add("@CommonNameFilter", SqlDbType.NVarChar, 64).Value = query.CommonNameFilter;
                myCommand.Parameters.Add("@NickNameFilter", SqlDbType.NVarChar, 64).Value = query.NickNameFilter;
                myCommand.Parameters.Add("@RoleID", SqlDbType.Int).Value = query.RoleID;
                myCommand.Parameters.Add("@AccountStatus", SqlDbType.Int).Value = (int)query.AccountStatus;
                myCommand.Parameters.Add("@IncludeHiddenUsers", SqlDbType.Bit).Value = query.IncludeHiddenUsers;
                myCommand.Parameters.Add("@SortBy", SqlDbType.Int).Value = (int)query.SortBy;
                myCommand.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                myCommand.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.IgnorePaging ? 0 : query.PageIndex;
                // When paging is off, the page size becomes MaxRecords if it is positive, and
                // int.MaxValue otherwise. For example, MaxRecords 50 sends page 0 of size 50, and
                // MaxRecords 0 sends page 0 of size 2147483647. The returned set still reports the
                // query's own PageIndex and PageSize.
                myCommand.Parameters.Add("@PageSize", SqlDbType.Int).Value = !query.IgnorePaging ? query.PageSize : (query.MaxRecords > 0 ? query.MaxRecords : int.MaxValue);
                myCommand.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                TunyNet.Data.Utils.PagingDataSet<PersonUser> users = new TunyNet.Data.Utils.PagingDataSet<PersonUser>();
                users.PageIndex = query.PageIndex;
                users.PageSize = query.PageSize;
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        users.Records.Add(UserDataProvider.PopulatePersonUserFromIDataReader(reader));
                }
                // Only valid after the reader's using block has closed it; a NULL total makes
                // Convert.ToInt32 throw.
                users.TotalRecords = Convert.ToInt32(myCommand.Parameters["@TotalRecords"].Value);
                return users;
            }
        }

        /// <summary>
        /// Removes every role membership of the user in one call. Callers that reassign roles can
        /// follow this with AddUserToRole for each role they want.
        /// </summary>
        public override void RemoveUserFromAllRoles(int userID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_Roles_RemoveUserFromAllRoles", myConnection);
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The role is named, not numbered. Matching the name to a role is left to the procedure,
        /// and nothing is returned to show whether it matched.
        /// </summary>
        public override void AddUserToRole(int userID, string roleName)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_Roles_AddUserToRole", myConnection);
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                myCommand.Parameters.Add("@RoleName", SqlDbType.NVarChar, 256).Value = roleName;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        #endregion

        #region Points and ranks

        /// <summary>
        /// Maps each row by hand. The integer ItemID and Category columns are cast to their enums,
        /// and the four point columns are read as float. A NULL in any numeric column makes Convert
        /// throw, while NULL text columns become empty strings.
        /// </summary>
        public override List<UserPointItem> GetUserPointItems()
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_UserPointItems_Get", myConnection);
                List<UserPointItem> items = new List<UserPointItem>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        UserPointItem item = new UserPointItem();
                        item.ItemID = (UserPointItemEnum)Convert.ToInt32(reader["ItemID"]);
                        item.Category = (CategoryOfPoint)Convert.ToInt32(reader["Category"]);
                        item.ItemName = Convert.ToString(reader["ItemName"]);
                        item.Description = Convert.ToString(reader["Description"]);
                        item.BasicPoints = Convert.ToSingle(reader["BasicPoints"]);
                        item.ReportPoints = Convert.ToSingle(reader["ReportPoints"]);
                        item.CreditPoints = Convert.ToSingle(reader["CreditPoints"]);
                        item.TradePoints = Convert.ToSingle(reader["TradePoints"]);
                        items.Add(item);
                    }
                }
                return items;
            }
        }

        /// <summary>
        /// Keyed by ItemID. Only the description and the four point values are sent, so ItemName
        /// and Category are not changed by this call. The points go as Real, single precision,
        /// matching the float fields read back in GetUserPointItems.
        /// </summary>
        public override void UpdateUserPointItem(UserPointItem item)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_UserPointItem_Update", myConnection);
                myCommand.Parameters.Add("@ItemID", SqlDbType.Int).Value = (int)item.ItemID;
                myCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 512).Value = item.Description ?? string.Empty;
                myCommand.Parameters.Add("@BasicPoints", SqlDbType.Real).Value = item.BasicPoints;
                myCommand.Parameters.Add("@ReportPoints", SqlDbType.Real).Value = item.ReportPoints;
                myCommand.Parameters.Add("@CreditPoints", SqlDbType.Real).Value = item.CreditPoints;
                myCommand.Parameters.Add("@TradePoints", SqlDbType.Real).Value = item.TradePoints;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        public override int CreateUserPointRecord(UserPointRecord record)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_UserPointRecord_Create", myConnection);
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = record.UserID;
                myCommand.Parameters.Add("@PointItem", SqlDbType.Int).Value = (int)record.PointItem;
                myCommand.Parameters.Add("@PointCategory", SqlDbType.Int).Value = (int)record.PointCategory;
                myCommand.Parameters.Add("@Points", SqlDbType.Real).Value = record.Points;
                myCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 512).Value = record.Description ?? string.Empty;
                myCommand.Parameters.Add("@RecordID", SqlDbType.Int).Direction = ParameterDirection.Output;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(myCommand.Parameters["@RecordID"].Value);
            }
        }

        /// <summary>
        /// Maps each row into a UserRank: the rank number, its lower and upper point bounds, and
        /// ten titles, one per numbered title column. NULL titles become empty strings, and NULL
        /// numbers make Convert throw.
        /// </summary>
        public override List<UserRank> GetUserRanks()
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_UserRanks_Get", myConnection);
                List<UserRank> ranks = new List<UserRank>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        UserRank userRank = new UserRank();
                        userRank.Rank = Convert.ToInt32(reader["Rank"]);
                        userRank.PointLower = Convert.ToInt32(reader["PointLower"]);
                        userRank.PointUpper = Convert.ToInt32(reader["PointUpper"]);
                        userRank.TitleOfUserRankType1 = Convert.ToString(reader["TitleOfUserRankType1"]);
                        userRank.TitleOfUserRankType2 = Convert.ToString(reader["TitleOfUserRankType2"]);
                        userRank.TitleOfUserRankType3 = Convert.ToString(reader["TitleOfUserRankType3"]);
                        userRank.TitleOfUserRankType4 = Convert.ToString(reader["TitleOfUserRankType4"]);
                        userRank.TitleOfUserRankType5 = Convert.ToString(reader["TitleOfUserRankType5"]);
                        userRank.TitleOfUserRankType6 = Convert.ToString(reader["TitleOfUserRankType6"]);
                        userRank.TitleOfUserRankType7 = Convert.ToString(reader["TitleOfUserRankType7"]);
                        userRank.TitleOfUserRankType8 = Convert.ToString(reader["TitleOfUserRankType8"]);
                        userRank.TitleOfUserRankType9 = Convert.ToString(reader["TitleOfUserRankType9"]);
                        userRank.TitleOfUserRankType10 = Convert.ToString(reader["TitleOfUserRankType10"]);
                        ranks.Add(userRank);
                    }
                }
                return ranks;
            }
        }

        public override int CreateUserRank(UserRank userRank)
        {
            return CreateUpdateUserRank("wl_UserRank_Create", userRank);
        }

        public override void UpdateUserRank(UserRank userRank)
        {
            CreateUpdateUserRank("wl_UserRank_Update", userRank);
        }

        private int CreateUpdateUserRank(string procedure, UserRank userRank)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure(procedure, myConnection);
                myCommand.Parameters.Add("@Rank", SqlDbType.Int).Value = userRank.Rank;
                myCommand.Parameters.Add("@PointLower", SqlDbType.Int).Value = userRank.PointLower;
                myCommand.Parameters.Add("@PointUpper", SqlDbType.Int).Value = userRank.PointUpper;
                myCommand.Parameters.Add("@TitleOfUserRankType1", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType1 ?? string.Empty;
                myCommand.Parameters.Add("@TitleOfUserRankType2", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType2 ?? string.Empty;
                myCommand.Parameters.Add("@TitleOfUserRankType3", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType3 ?? string.Empty;
                myCommand.Parameters.Add("@TitleOfUserRankType4", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType4 ?? string.Empty;
                myCommand.Parameters.Add("@TitleOfUserRankType5", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType5 ?? string.Empty;
                myCommand.Parameters.Add("@TitleOfUserRankType6", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType6 ?? string.Empty;
                myCommand.Parameters.Add("@TitleOfUserRankType7", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType7 ?? string.Empty;
                myCommand.Parameters.Add("@TitleOfUserRankType8", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType8 ?? string.Empty;
                myCommand.Parameters.Add("@TitleOfUserRankType9", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType9 ?? string.Empty;
                myCommand.Parameters.Add("@TitleOfUserRankType10", SqlDbType.NVarChar, 64).Value = userRank.TitleOfUserRankType10 ?? string.Empty;
                myCommand.Parameters.Add("@Result", SqlDbType.Int).Direction = ParameterDirection.Output;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(myCommand.Parameters["@Result"].Value);
            }
        }

        public override void DeleteUserRank(int rank)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_UserRank_Delete", myConnection);
                myCommand.Parameters.Add("@Rank", SqlDbType.Int).Value = rank;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a procedure that takes no parameters and returns nothing.
        /// </summary>
        public override void ResetRankOfAllUser()
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_UserRanks_ResetRankOfAllUser", myConnection);
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        #endregion

        #region 站点设置页 The console's site pages

        public override int CreateUpdateDeleteSiteLink(SiteLink link, TunyNet.Common.DataProviderAction action)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_SiteLink_CreateUpdateDelete", myConnection);
                myCommand.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                SqlParameter linkID = myCommand.Parameters.Add("@LinkID", SqlDbType.Int);
                linkID.Direction = ParameterDirection.InputOutput;
                linkID.Value = link.LinkID;
                if (action != TunyNet.Common.DataProviderAction.Delete)
                {
                    myCommand.Parameters.Add("@CategoryID", SqlDbType.Int).Value = link.CategoryID;
                    // Null text fields are sent as empty strings, so these columns receive '' and
                    // never NULL.
                    myCommand.Parameters.Add("@Title", SqlDbType.NVarChar, 256).Value = link.Title ?? string.Empty;
                    myCommand.Parameters.Add("@LinkTitle", SqlDbType.NVarChar, 256).Value = link.LinkTitle ?? string.Empty;
                    myCommand.Parameters.Add("@LinkHref", SqlDbType.NVarChar, 512).Value = link.LinkHref ?? string.Empty;
                    myCommand.Parameters.Add("@LinkType", SqlDbType.Int).Value = (int)link.LinkType;
                    myCommand.Parameters.Add("@ImageUrl", SqlDbType.NVarChar, 256).Value = link.ImageUrl ?? string.Empty;
                    myCommand.Parameters.Add("@IsEnabled", SqlDbType.Bit).Value = link.IsEnabled;
                    myCommand.Parameters.Add("@SortOrder", SqlDbType.Int).Value = link.SortOrder;
                }
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(linkID.Value);
            }
        }

        /// <summary>
        /// Returns the first row as a SiteLink, or null when none matches.
        /// </summary>
        public override SiteLink GetSiteLink(int linkID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_SiteLink_Get", myConnection);
                myCommand.Parameters.Add("@LinkID", SqlDbType.Int).Value = linkID;
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                        return PopulateSiteLinkFromIDataReader(reader);
                }
                return null;
            }
        }

        /// <summary>
        /// Filters links by category, type and enabled state, sorts them, and returns one page with
        /// the total count. Paging is passed through as it is, with no IgnorePaging handling.
        /// </summary>
        public override TunyNet.Data.Utils.PagingDataSet<SiteLink> GetSiteLinks(SiteLinkQuery query)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_SiteLinks_GetSet", myConnection);
                myCommand.Parameters.Add("@CategoryID", SqlDbType.Int).Value = query.categoryID;
                // A missing LinkType is sent as -1, so the procedure always gets a number. For
                // example, a null LinkType gives -1, and a set one gives its enum value.
                myCommand.Parameters.Add("@LinkType", SqlDbType.Int).Value = query.LinkType.HasValue ? (int)query.LinkType.Value : -1;
                // The enable value is sent as its integer code in @Enabled.
                myCommand.Parameters.Add("@Enabled", SqlDbType.Int).Value = (int)query.enable;
                myCommand.Parameters.Add("@SortBy", SqlDbType.Int).Value = (int)query.SortBy;
                myCommand.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                myCommand.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                myCommand.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                myCommand.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                TunyNet.Data.Utils.PagingDataSet<SiteLink> links = new TunyNet.Data.Utils.PagingDataSet<SiteLink>();
                links.PageIndex = query.PageIndex;
                links.PageSize = query.PageSize;
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        links.Records.Add(PopulateSiteLinkFromIDataReader(reader));
                }
                // Read only after the reader has closed; a NULL total makes Convert.ToInt32 throw.
                links.TotalRecords = Convert.ToInt32(myCommand.Parameters["@TotalRecords"].Value);
                return links;
            }
        }

        public override int CreateUpdateDeleteSiteLinkCategory(SiteLinkCategory category, TunyNet.Common.DataProviderAction action)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_SiteLinkCategory_CreateUpdateDelete", myConnection);
                myCommand.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                SqlParameter categoryID = myCommand.Parameters.Add("@CategoryID", SqlDbType.Int);
                categoryID.Direction = ParameterDirection.InputOutput;
                categoryID.Value = category.CategoryID;
                if (action != TunyNet.Common.DataProviderAction.Delete)
                {
                    myCommand.Parameters.Add("@CategoryName", SqlDbType.NVarChar, 256).Value = category.CategoryName ?? string.Empty;
                    myCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 512).Value = category.Description ?? string.Empty;
                    myCommand.Parameters.Add("@SortOrder", SqlDbType.Int).Value = category.SortOrder;
                }
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(categoryID.Value);
            }
        }

        /// <summary>
        /// Returns one page of categories with the total count; the query supplies nothing but
        /// paging.
        /// </summary>
        public override TunyNet.Data.Utils.PagingDataSet<SiteLinkCategory> GetSiteLinkCategories(SiteLinkCategoryQuery query)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_SiteLinkCategories_GetSet", myConnection);
                myCommand.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                myCommand.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                myCommand.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                TunyNet.Data.Utils.PagingDataSet<SiteLinkCategory> categories = new TunyNet.Data.Utils.PagingDataSet<SiteLinkCategory>();
                categories.PageIndex = query.PageIndex;
                categories.PageSize = query.PageSize;
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        categories.Records.Add(PopulateSiteLinkCategoryFromIDataReader(reader));
                }
                // Must follow the reader's using block, because the output value is filled only
                // when the reader closes.
                categories.TotalRecords = Convert.ToInt32(myCommand.Parameters["@TotalRecords"].Value);
                return categories;
            }
        }

        public override int CreateUpdateDeleteSmiley(Smiley smiley, TunyNet.Common.DataProviderAction action)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_Smiley_CreateUpdateDelete", myConnection);
                myCommand.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                SqlParameter smileyID = myCommand.Parameters.Add("@SmileyID", SqlDbType.Int);
                smileyID.Direction = ParameterDirection.InputOutput;
                smileyID.Value = smiley.SmileyId;
                if (action != TunyNet.Common.DataProviderAction.Delete)
                {
                    myCommand.Parameters.Add("@SmileyCode", SqlDbType.NVarChar, 32).Value = smiley.SmileyCode ?? string.Empty;
                    myCommand.Parameters.Add("@SmileyUrl", SqlDbType.NVarChar, 256).Value = smiley.SmileyUrl ?? string.Empty;
                    myCommand.Parameters.Add("@SmileyText", SqlDbType.NVarChar, 256).Value = smiley.SmileyText ?? string.Empty;
                }
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(smileyID.Value);
            }
        }

        /// <summary>
        /// Returns every smiley mapped by the base class, as an empty list when there are none.
        /// </summary>
        public override List<Smiley> GetSmilies()
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_Smilies_Get", myConnection);
                List<Smiley> smilies = new List<Smiley>();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        smilies.Add(PopulateSmileyFromIDataReader(reader));
                }
                return smilies;
            }
        }

        public override bool CreateArea(AreaStatistics area)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_Area_Create", myConnection);
                myCommand.Parameters.Add("@AreaID", SqlDbType.Int).Value = area.AreaID;
                myCommand.Parameters.Add("@ParentID", SqlDbType.Int).Value = area.ParentID;
                myCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 64).Value = area.Name ?? string.Empty;
                myCommand.Parameters.Add("@DisplayOrder", SqlDbType.Int).Value = area.DisplayOrder;
                myCommand.Parameters.Add("@Created", SqlDbType.Int).Direction = ParameterDirection.Output;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(myCommand.Parameters["@Created"].Value) == 1;
            }
        }

        /// <summary>
        /// Sends only the ID, name and display order. ParentID is not sent, so this call does not
        /// move an area under a different parent.
        /// </summary>
        public override void UpdateArea(AreaStatistics area)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_Area_Update", myConnection);
                myCommand.Parameters.Add("@AreaID", SqlDbType.Int).Value = area.AreaID;
                myCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 64).Value = area.Name ?? string.Empty;
                myCommand.Parameters.Add("@DisplayOrder", SqlDbType.Int).Value = area.DisplayOrder;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Fills TotalUsers and TotalClubs from the first row. When the procedure returns no row,
        /// the freshly constructed SiteStatistics is returned unchanged, never null.
        /// </summary>
        public override SiteStatistics GetSiteStatistics()
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = StoredProcedure("wl_SiteStatistics_Get", myConnection);
                SiteStatistics statistics = new SiteStatistics();
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                    {
                        statistics.TotalUsers = Convert.ToInt32(reader["TotalUsers"]);
                        statistics.TotalClubs = Convert.ToInt32(reader["TotalClubs"]);
                    }
                }
                return statistics;
            }
        }

        #endregion
    }
}
