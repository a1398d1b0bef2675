/*
 * Stores and reads users' contacts through SQL Server stored procedures. Every method opens its
 * own connection from the connection string, binds the fields of a Contact or ContactQuery as
 * parameters, and either executes the procedure or reads its result sets. ReadContacts fills a
 * ContactSet from the contact rows, then attaches tag names from a second result set. Output
 * parameters carry back a created contact's ID, a list's total count and looked-up IDs.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using TunyNet.Common;
using TunyNet.Serialization;

using SpaceBuilder.Components;
using SpaceBuilder.Contacts.Components;
using SpaceBuilder.Contacts.Providers;
using SpaceBuilder.Friends.Components;

namespace SpaceBuilder.Contacts.SqlProviders
{
    /// <summary>
    /// SQL Server 上的讯友数据
    /// Users' contacts in SQL Server.
    /// </summary>
    public sealed class SqlContactDataProvider : ContactDataProvider
    {
        #region Construction

        /// <summary>
        /// Prefixed to every procedure name, so "dbo" gives "dbo.wl_Contact_Get"; the constructor
        /// always replaces this default with the configured owner.
        /// </summary>
        string databaseOwner = "dbo";
        string connectionString = null;

        public SqlContactDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        private SqlConnection GetSqlConnection()
        {
            // Creating a SqlConnection parses the connection string, so a malformed one fails here
            // and is reported as a configuration error instead of failing later at Open.
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        #endregion

        #region 讯友 Contacts

        public override void CreateUpdateDeleteContact(Contact contact, DataProviderAction action)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Contact_CreateUpdateDelete", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                SqlParameter contactID = myCommand.Parameters.Add("@ContactID", SqlDbType.Int);
                // On create the database assigns the ID, so @ContactID is an output parameter; on
                // update or delete it names the existing row.
                if (action == DataProviderAction.Create)
                    contactID.Direction = ParameterDirection.Output;
                else
                    contactID.Value = contact.ContactID;

                if (action != DataProviderAction.Delete)
                {
                    myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = contact.UserID;
                    myCommand.Parameters.Add("@DisplayName", SqlDbType.NVarChar, 256).Value = contact.DisplayName;
                    myCommand.Parameters.Add("@Gender", SqlDbType.Int).Value = (int)contact.Gender;
                    myCommand.Parameters.Add("@PersonEmail", SqlDbType.NVarChar, 256).Value = contact.PersonEmail;
                    myCommand.Parameters.Add("@Mobile", SqlDbType.NVarChar, 64).Value = contact.Mobile;
                    myCommand.Parameters.Add("@HomeTel", SqlDbType.NVarChar, 64).Value = contact.HomeTel;
                    myCommand.Parameters.Add("@MsnIM", SqlDbType.NVarChar, 256).Value = contact.MsnIM;
                    myCommand.Parameters.Add("@YahooIM", SqlDbType.NVarChar, 256).Value = contact.YahooIM;
                    myCommand.Parameters.Add("@QQIM", SqlDbType.NVarChar, 64).Value = contact.QQIM;
                    myCommand.Parameters.Add("@SkypeIM", SqlDbType.NVarChar, 256).Value = contact.SkypeIM;
                    myCommand.Parameters.Add("@Title", SqlDbType.NVarChar, 256).Value = contact.Title;
                    myCommand.Parameters.Add("@CompanyName", SqlDbType.NVarChar, 256).Value = contact.CompanyName;
                    myCommand.Parameters.Add("@WorkTel", SqlDbType.NVarChar, 64).Value = contact.WorkTel;
                    myCommand.Parameters.Add("@Source", SqlDbType.Int).Value = (int)contact.Source;
                    myCommand.Parameters.Add("@Friendliness", SqlDbType.Int).Value = contact.Friendliness;
                    myCommand.Parameters.Add("@FriendUserID", SqlDbType.Int).Value = contact.FriendUserID;
                    myCommand.Parameters.Add("@MatchUserID", SqlDbType.Int).Value = contact.MatchUserID;

                    // Extra properties kept in the contact's serializer data travel as two text
                    // parameters, names and values, and are read back through
                    // PopulateContactFromIDataReader.
                    SerializerData data = contact.GetSerializerData();
                    myCommand.Parameters.Add("@PropertyNames", SqlDbType.NText).Value = data.Keys;
                    myCommand.Parameters.Add("@PropertyValues", SqlDbType.NText).Value = data.Values;
                }

                myConnection.Open();
                myCommand.ExecuteNonQuery();
                myConnection.Close();

                // The output value exists only after the procedure has run, so the new ID is
                // copied onto the contact last.
                if (action == DataProviderAction.Create)
                    contact.ContactID = (int)contactID.Value;
            }
        }

        public override void BatchDeleteContact(int[] contactIDs)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Contacts_BatchDelete", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                // The IDs go as one comma-separated string: {3, 7, 12} becomes "3,7,12", and an
                // empty array becomes an empty string.
                myCommand.Parameters.Add("@ContactIDs", SqlDbType.NText).Value = string.Join(",", Array.ConvertAll(contactIDs, id => id.ToString()));
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        public override void SetFriendliness(int[] contactIDs, Friendliness fn)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Contacts_SetFriendliness", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@ContactIDs", SqlDbType.NText).Value = string.Join(",", Array.ConvertAll(contactIDs, id => id.ToString()));
                // The same Friendliness value is set on every contact in the list.
                myCommand.Parameters.Add("@Friendliness", SqlDbType.Int).Value = (int)fn;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 第一个结果集是讯友，第二个是它的标签名
        /// The first result set holds the contact, the second its tags' names.
        /// </summary>
        public override Contact GetContact(int contactID)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Contact_Get", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@ContactID", SqlDbType.Int).Value = contactID;

                ContactSet contacts = new ContactSet();
                myConnection.Open();
                // With CloseConnection, disposing the reader also closes the connection.
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                    ReadContacts(reader, contacts);
                // The ContactSet serves only as a list here; when no row came back the result is
                // null.
                return contacts.Contacts.Count > 0 ? contacts.Contacts[0] : null;
            }
        }

        public override ContactSet GetContacts(ContactQuery query)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + ".wl_Contacts_GetSet", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = query.UserID;
                myCommand.Parameters.Add("@ContactDistribute", SqlDbType.Int).Value = (int)query.ContactDistribute;
                myCommand.Parameters.Add("@TagID", SqlDbType.Int).Value = query.TagID;
                // A null Keyword is sent as an empty string, so the parameter always carries a
                // value.
                myCommand.Parameters.Add("@Keyword", SqlDbType.NVarChar, 256).Value = query.Keyword ?? string.Empty;
                myCommand.Parameters.Add("@SortBy", SqlDbType.Int).Value = (int)query.SortBy;
                myCommand.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                myCommand.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                myCommand.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                myCommand.Parameters.Add("@IgnorePaging", SqlDbType.Bit).Value = query.IgnorePaging;
                myCommand.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                ContactSet contacts = new ContactSet();
                // The page position is copied from the query; only the total count comes from the
                // database.
                contacts.PageIndex = query.PageIndex;
                contacts.PageSize = query.PageSize;
                myConnection.Open();
                using (SqlDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection))
                    ReadContacts(reader, contacts);
                // Output parameters are filled only after the reader is closed, so @TotalRecords
                // is read after the using block has disposed it.
                contacts.TotalRecords = (int)myCommand.Parameters["@TotalRecords"].Value;
                return contacts;
            }
        }

        /// <summary>
        /// Both ID lookups share GetID and differ only in the procedure and its second parameter.
        /// </summary>
        public override int GetContactID(int userID, int friendUserID)
        {
            return GetID(".wl_Contact_GetContactID", userID, "@FriendUserID", SqlDbType.Int, friendUserID);
        }

        public override int FindRepeatedContactID(int userID, string displayName)
        {
            return GetID(".wl_Contact_FindRepeated", userID, "@DisplayName", SqlDbType.NVarChar, displayName ?? string.Empty);
        }

        /// <summary>
        /// 调用以 @ContactID 输出讯友 ID 的存储过程，没有时为 0
        /// Calls a procedure that gives a contact's ID in @ContactID; 0 when none.
        /// </summary>
        private int GetID(string procedure, int userID, string parameterName, SqlDbType type, object value)
        {
            using (SqlConnection myConnection = GetSqlConnection())
            {
                SqlCommand myCommand = new SqlCommand(databaseOwner + procedure, myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                myCommand.Parameters.Add(parameterName, type).Value = value;
                myCommand.Parameters.Add("@ContactID", SqlDbType.Int).Direction = ParameterDirection.Output;
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                object id = myCommand.Parameters["@ContactID"].Value;
                // When the procedure leaves @ContactID unset, it comes back as DBNull, which is
                // mapped to 0.
                return id == DBNull.Value ? 0 : (int)id;
            }
        }

        /// <summary>
        /// 读取讯友，再从下一个结果集（ContactID、TagName）读取它们的标签名
        /// Reads the contacts, then their tags' names from the next result set (ContactID, TagName).
        /// </summary>
        private static void ReadContacts(SqlDataReader reader, ContactSet contacts)
        {
            // Contacts are added in row order, so the procedure's sorting and paging decide the
            // order of the list.
            while (reader.Read())
                contacts.Contacts.Add(PopulateContactFromIDataReader(reader));

            // NextResult is false when the procedure returns no second result set, and every
            // contact is then left without tags.
            if (reader.NextResult())
            {
                while (reader.Read())
                {
                    int contactID = Convert.ToInt32(reader["ContactID"]);
                    // Each tag row is matched to a contact by a linear search of the page, and
                    // rows for contacts not on the page are dropped. With rows (5, "work"), (5,
                    // "school") and (9, "x") and only contact 5 on the page, contact 5 gets two
                    // tags and the row for 9 is ignored.
                    Contact contact = contacts.Contacts.Find(c => c.ContactID == contactID);
                    if (contact != null)
                        contact.Tags.Add(Convert.ToString(reader["TagName"]));
                }
            }
        }

        #endregion
    }
}
