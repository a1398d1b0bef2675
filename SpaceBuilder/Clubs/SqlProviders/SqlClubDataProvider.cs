/*
 * Implements the club data operations against SQL Server, with each method calling one stored
 * procedure. Every call builds a new connection from the stored connection string and a command
 * named under the configured owner. It then fills the parameters and either runs the command for
 * its output parameters or reads rows into entities through the Populate...FromIDataReader
 * mappers. Create, update and delete share one pattern: an @Action code and an input-output ID
 * parameter, with the entity's fields sent only when the action is not Delete. Paged queries
 * return a PagingDataSet whose TotalRecords comes from an @TotalRecords output parameter, read
 * after the reader has closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TunyNet.Common;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Providers;

namespace SpaceBuilder.Clubs.SqlProviders
{
    /// <summary>
    /// SQL Server 上的圈子数据
    /// The clubs' data in SQL Server.
    /// </summary>
    public sealed class SqlClubDataProvider : ClubDataProvider
    {
        #region Construction

        /// <summary>
        /// The schema owner that prefixes every procedure name; the constructor overwrites both of
        /// these initial values.
        /// </summary>
        private string databaseOwner = "dbo";
        private string connectionString = null;

        /// <summary>
        /// Stores the settings only, so an empty or malformed connection string surfaces later, at
        /// the first GetSqlConnection call.
        /// </summary>
        public SqlClubDataProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        /// <summary>
        /// Hands back an unopened connection, so each caller opens it, and disposes it through its
        /// using block.
        /// </summary>
        private SqlConnection GetSqlConnection()
        {
            // The SqlConnection constructor throws when the connection string cannot be parsed;
            // that failure is turned into an SBException of type ConfigurationError, and the
            // original exception is dropped.
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        /// <summary>
        /// Qualifies the name with the owner, so "wl_Club_Get" with owner "dbo" runs as
        /// "dbo.wl_Club_Get".
        /// </summary>
        private SqlCommand StoredProcedure(string name, SqlConnection connection)
        {
            SqlCommand cmd = new SqlCommand(databaseOwner + "." + name, connection);
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        #endregion

        #region Clubs

        public override int CreateUpdateDeleteClub(Club club, DataProviderAction action, int ownerUserID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_Club_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                // InputOutput lets the same parameter carry club.ClubID into the procedure and
                // carry an ID back out; if the procedure does not assign it, the input value comes
                // back.
                SqlParameter clubID = cmd.Parameters.Add("@ClubID", SqlDbType.Int);
                clubID.Direction = ParameterDirection.InputOutput;
                clubID.Value = club.ClubID;
                // A delete needs only @Action and @ClubID, so the owner and all the club's fields
                // are sent only for the other actions.
                if (action != DataProviderAction.Delete)
                {
                    cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = ownerUserID;
                    cmd.Parameters.Add("@ClubName", SqlDbType.NVarChar, 256).Value = club.ClubName;
                    // Null optional strings become empty strings, so the procedure receives ''
                    // rather than a missing value.
                    cmd.Parameters.Add("@DomainName", SqlDbType.NVarChar, 64).Value = club.DomainName ?? string.Empty;
                    cmd.Parameters.Add("@Brief", SqlDbType.NVarChar, 512).Value = club.Brief ?? string.Empty;
                    cmd.Parameters.Add("@AboutUs", SqlDbType.NText).Value = club.AboutUs ?? string.Empty;
                    cmd.Parameters.Add("@JoinNotice", SqlDbType.NVarChar, 2000).Value = club.JoinNotice ?? string.Empty;
                    cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = club.CategoryID;
                    cmd.Parameters.Add("@AreaID", SqlDbType.Int).Value = club.AreaID;
                    cmd.Parameters.Add("@Secrecy", SqlDbType.Int).Value = (int)club.Secrecy;
                    cmd.Parameters.Add("@ForumGroupOption", SqlDbType.Int).Value = (int)club.ForumGroupOption;
                    cmd.Parameters.Add("@ClubStatus", SqlDbType.Int).Value = (int)club.ClubStatus;
                    cmd.Parameters.Add("@DisplayOrder", SqlDbType.Int).Value = club.DisplayOrder;
                    cmd.Parameters.Add("@LogoUrl", SqlDbType.NVarChar, 256).Value = club.LogoUrl ?? string.Empty;
                    cmd.Parameters.Add("@PhotoUrl", SqlDbType.NVarChar, 256).Value = club.PhotoUrl ?? string.Empty;
                    cmd.Parameters.Add("@Theme", SqlDbType.NVarChar, 64).Value = club.Theme ?? string.Empty;
                    cmd.Parameters.Add("@SecondaryCSS", SqlDbType.NText).Value = club.SecondaryCSS ?? string.Empty;
                }

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // Read after ExecuteNonQuery, because output values are only filled in once the
                // command has run.
                return Convert.ToInt32(clubID.Value);
            }
        }

        /// <summary>
        /// Looks a club up by ID or by domain name and returns null when the procedure yields no
        /// row.
        /// </summary>
        public override Club GetClub(int clubID, string domainName)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_Club_Get", sqlConnection);
                // A positive clubID wins: with clubID 5 the domain name is ignored, while with
                // clubID 0 only @DomainName is sent, for example "abc".
                if (clubID > 0)
                    cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = clubID;
                else
                    cmd.Parameters.Add("@DomainName", SqlDbType.NVarChar, 64).Value = domainName;

                sqlConnection.Open();
                // CloseConnection makes disposing the reader close the connection, and the return
                // inside this block still disposes the reader first.
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (dr.Read())
                        return PopulateClubFromIDataReader(dr);
                }
                // Reached when the first Read finds no row; only the first row is ever mapped.
                return null;
            }
        }

        /// <summary>
        /// Asks the procedure whether a club already uses this domain name, and reads the answer
        /// from a bit output parameter.
        /// </summary>
        public override bool DomainNameIsExist(string domainName)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_Club_DomainNameIsExist", sqlConnection);
                cmd.Parameters.Add("@IsExist", SqlDbType.Bit).Direction = ParameterDirection.Output;
                // A null domain name is sent as an empty string.
                cmd.Parameters.Add("@DomainName", SqlDbType.NVarChar, 64).Value = domainName ?? string.Empty;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                return Convert.ToBoolean(cmd.Parameters["@IsExist"].Value);
            }
        }

        /// <summary>
        /// Returns one page of clubs that match the query's filters, along with the total number of
        /// matches.
        /// </summary>
        public override PagingDataSet<Club> GetClubs(ClubQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_Clubs_GetSet", sqlConnection);
                cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = query.CategoryID;
                cmd.Parameters.Add("@AreaID", SqlDbType.Int).Value = query.AreaID;
                cmd.Parameters.Add("@SponsorUserID", SqlDbType.Int).Value = query.SponsorUserID;
                cmd.Parameters.Add("@ActorUserID", SqlDbType.Int).Value = query.ActorUserID;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)query.Status;
                cmd.Parameters.Add("@Secrecy", SqlDbType.Int).Value = (int)query.SecrecyType;
                cmd.Parameters.Add("@ClubNameFilter", SqlDbType.NVarChar, 256).Value = query.ClubNameFilter ?? string.Empty;
                cmd.Parameters.Add("@SortBy", SqlDbType.Int).Value = (int)query.SortBy;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                // With IgnorePaging set, page index 0 is sent whatever query.PageIndex holds,
                // while the returned set still records query.PageIndex.
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.IgnorePaging ? 0 : query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@MaxRecords", SqlDbType.Int).Value = query.MaxRecords;
                // Only filled by the server once all rows have been read and the reader is closed.
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<Club> clubs = new PagingDataSet<Club>();
                clubs.PageIndex = query.PageIndex;
                clubs.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        clubs.Records.Add(PopulateClubFromIDataReader(dr));
                }
                // Read after the reader's using block, because SqlClient sets output parameters
                // only after the data reader closes.
                clubs.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return clubs;
            }
        }

        /// <summary>
        /// Reads forum groups as Club objects through the same club mapper; the flag is passed to
        /// the procedure as a bit.
        /// </summary>
        public override List<Club> GetForumGroups(bool includeClubForumGroups)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_Clubs_GetForumGroups", sqlConnection);
                cmd.Parameters.Add("@IncludeClubForumGroups", SqlDbType.Bit).Value = includeClubForumGroups;

                List<Club> clubs = new List<Club>();
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        clubs.Add(PopulateClubFromIDataReader(dr));
                }
                return clubs;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Passes every member field whatever the action, including Delete, and returns nothing, so
        /// the caller learns of failure only from exceptions.
        /// </summary>
        public override void CreateUpdateDeleteClubMember(ClubMember member, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubMember_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = member.ClubID;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = member.UserID;
                cmd.Parameters.Add("@ClubRole", SqlDbType.Int).Value = (int)member.Role;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)member.Status;

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns all members of one club with no paging; an unknown club ID yields an empty list.
        /// </summary>
        public override List<ClubMember> GetClubMembers(int clubID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubMembers_Get", sqlConnection);
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = clubID;

                List<ClubMember> members = new List<ClubMember>();
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        members.Add(PopulateClubMemberFromIDataReader(dr));
                }
                return members;
            }
        }

        /// <summary>
        /// Paged form of the member list, filtered by status and sorted by the query's SortBy and
        /// SortOrder codes.
        /// </summary>
        public override PagingDataSet<ClubMember> GetClubMembers(ClubMemberQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubMembers_GetSet", sqlConnection);
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = query.ClubID;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)query.Status;
                cmd.Parameters.Add("@SortBy", SqlDbType.Int).Value = (int)query.SortBy;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<ClubMember> members = new PagingDataSet<ClubMember>();
                members.PageIndex = query.PageIndex;
                members.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        members.Records.Add(PopulateClubMemberFromIDataReader(dr));
                }
                // As with the other paged reads, the total is only available here, after the
                // reader has been disposed.
                members.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return members;
            }
        }

        #endregion

        #region Categories

        public override DeleteClubCategoryStatus CreateUpdateDeleteClubCategory(ClubCategory category, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubCategory_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                SqlParameter categoryID = cmd.Parameters.Add("@CategoryID", SqlDbType.Int);
                categoryID.Direction = ParameterDirection.InputOutput;
                categoryID.Value = category.CategoryID;
                // A pure output parameter, so no input value is sent for it.
                cmd.Parameters.Add("@Status", SqlDbType.Int).Direction = ParameterDirection.Output;
                if (action != DataProviderAction.Delete)
                {
                    cmd.Parameters.Add("@ParentID", SqlDbType.Int).Value = category.ParentID;
                    cmd.Parameters.Add("@CategoryName", SqlDbType.NVarChar, 256).Value = category.CategoryName;
                    cmd.Parameters.Add("@DisplayOrder", SqlDbType.Int).Value = category.DisplayOrder;
                }

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // Unlike the club and link methods, the ID is written back into the passed
                // category, for instance giving a newly created category its new ID.
                category.CategoryID = Convert.ToInt32(categoryID.Value);
                // The integer status is cast straight to the enum, so a code the enum does not
                // define still yields an enum value.
                return (DeleteClubCategoryStatus)Convert.ToInt32(cmd.Parameters["@Status"].Value);
            }
        }

        /// <summary>
        /// Loads every club category in one call; the list is flat, with ParentID on each item.
        /// </summary>
        public override List<ClubCategory> GetClubCategories()
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubCategories_Get", sqlConnection);

                List<ClubCategory> categories = new List<ClubCategory>();
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        categories.Add(PopulateClubCategoryFromIDataReader(dr));
                }
                return categories;
            }
        }

        #endregion

        #region Links

        public override int CreateUpdateDeleteClubLink(ClubLink link, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubLink_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                SqlParameter linkID = cmd.Parameters.Add("@LinkID", SqlDbType.Int);
                linkID.Direction = ParameterDirection.InputOutput;
                linkID.Value = link.LinkID;
                // On Delete only the action and link ID are sent.
                if (action != DataProviderAction.Delete)
                {
                    cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = link.ClubID;
                    cmd.Parameters.Add("@CategoryID", SqlDbType.Int).Value = link.CategoryID;
                    cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 256).Value = link.Title ?? string.Empty;
                    cmd.Parameters.Add("@LinkTitle", SqlDbType.NVarChar, 256).Value = link.LinkTitle ?? string.Empty;
                    cmd.Parameters.Add("@LinkHref", SqlDbType.NVarChar, 512).Value = link.LinkHref ?? string.Empty;
                    cmd.Parameters.Add("@LinkType", SqlDbType.Int).Value = (int)link.LinkType;
                    cmd.Parameters.Add("@ImageUrl", SqlDbType.NVarChar, 256).Value = link.ImageUrl ?? string.Empty;
                    cmd.Parameters.Add("@IsEnabled", SqlDbType.Bit).Value = link.IsEnabled;
                    cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = link.SortOrder;
                }

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // The result is the final value of the input-output @LinkID parameter.
                return Convert.ToInt32(linkID.Value);
            }
        }

        /// <summary>
        /// Returns the link with this ID, or null when there is no row.
        /// </summary>
        public override ClubLink GetClubLink(int linkID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubLink_Get", sqlConnection);
                cmd.Parameters.Add("@LinkID", SqlDbType.Int).Value = linkID;

                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    if (dr.Read())
                        return PopulateClubLinkFromIDataReader(dr);
                }
                return null;
            }
        }

        /// <summary>
        /// Pages one club's links; the club ID is the only filter.
        /// </summary>
        public override PagingDataSet<ClubLink> GetClubLinks(ClubLinkQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubLinks_GetSet", sqlConnection);
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = query.ClubID;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<ClubLink> links = new PagingDataSet<ClubLink>();
                links.PageIndex = query.PageIndex;
                links.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        links.Records.Add(PopulateClubLinkFromIDataReader(dr));
                }
                // Read once the reader has closed, which is when SqlClient fills the output.
                links.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return links;
            }
        }

        public override int CreateUpdateDeleteClubLinkCategory(ClubLinkCategory category, DataProviderAction action)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubLinkCategory_CreateUpdateDelete", sqlConnection);
                cmd.Parameters.Add("@Action", SqlDbType.Int).Value = (int)action;
                SqlParameter categoryID = cmd.Parameters.Add("@CategoryID", SqlDbType.Int);
                categoryID.Direction = ParameterDirection.InputOutput;
                categoryID.Value = category.CategoryID;
                if (action != DataProviderAction.Delete)
                {
                    cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = category.ClubID;
                    cmd.Parameters.Add("@CategoryName", SqlDbType.NVarChar, 256).Value = category.CategoryName ?? string.Empty;
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 512).Value = category.Description ?? string.Empty;
                    cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = category.SortOrder;
                }

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // Returns the category ID that the procedure leaves in the parameter.
                return Convert.ToInt32(categoryID.Value);
            }
        }

        /// <summary>
        /// Returns all link categories of one club, unpaged.
        /// </summary>
        public override List<ClubLinkCategory> GetClubLinkCategories(int clubID)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubLinkCategories_Get", sqlConnection);
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = clubID;

                List<ClubLinkCategory> categories = new List<ClubLinkCategory>();
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                        categories.Add(PopulateClubLinkCategoryFromIDataReader(dr));
                }
                return categories;
            }
        }

        #endregion

        #region Commended posts

        /// <summary>
        /// Stores a commended post together with its tag IDs and returns the new commend ID, taken
        /// from an output parameter.
        /// </summary>
        public override int CreateCommendedPost(CommendedPost post, int[] tagIDs)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubCommendedPost_Create", sqlConnection);
                cmd.Parameters.Add("@CommendID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = post.ClubID;
                cmd.Parameters.Add("@ApplicationType", SqlDbType.Int).Value = (int)post.ApplicationType;
                cmd.Parameters.Add("@PostID", SqlDbType.Int).Value = post.PostID;
                cmd.Parameters.Add("@SectionID", SqlDbType.Int).Value = post.SectionID;
                cmd.Parameters.Add("@Subject", SqlDbType.NVarChar, 256).Value = post.Subject ?? string.Empty;
                cmd.Parameters.Add("@AuthorUserID", SqlDbType.Int).Value = post.AuthorUserID;
                cmd.Parameters.Add("@Author", SqlDbType.NVarChar, 256).Value = post.Author ?? string.Empty;
                cmd.Parameters.Add("@CommenderUserID", SqlDbType.Int).Value = post.CommenderUserID;
                cmd.Parameters.Add("@Commender", SqlDbType.NVarChar, 256).Value = post.Commender ?? string.Empty;
                // Tag IDs travel as one comma-separated string: {3, 17, 42} becomes "3,17,42", and
                // a null or empty array becomes "".
                cmd.Parameters.Add("@TagIDs", SqlDbType.NVarChar, 4000).Value = string.Join(",", Array.ConvertAll(tagIDs ?? new int[0], delegate(int id) { return id.ToString(); }));

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
                // Read after execution, when the output value has been set.
                return Convert.ToInt32(cmd.Parameters["@CommendID"].Value);
            }
        }

        /// <summary>
        /// Deletes several commended posts in one call, passing their IDs as a comma-separated
        /// list, for example {8, 9} as "8,9".
        /// </summary>
        public override void DeleteCommendedPosts(ApplicationType applicationType, int[] commendIDs)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubCommendedPosts_Delete", sqlConnection);
                cmd.Parameters.Add("@ApplicationType", SqlDbType.Int).Value = (int)applicationType;
                // Unlike CreateCommendedPost, this line does not substitute an empty array for
                // commendIDs.
                cmd.Parameters.Add("@CommendIDs", SqlDbType.NVarChar, 4000).Value = string.Join(",", Array.ConvertAll(commendIDs, delegate(int id) { return id.ToString(); }));

                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Pages commended posts and, when IncludeTags is set, fills each post's Tags from a second
        /// result set in the same reader.
        /// </summary>
        public override PagingDataSet<CommendedPost> GetCommendedPosts(CommendedPostQuery query)
        {
            using (SqlConnection sqlConnection = GetSqlConnection())
            {
                SqlCommand cmd = StoredProcedure("wl_ClubCommendedPosts_GetSet", sqlConnection);
                cmd.Parameters.Add("@ClubID", SqlDbType.Int).Value = query.ClubID;
                cmd.Parameters.Add("@ApplicationType", SqlDbType.Int).Value = (int)query.ApplicationType;
                cmd.Parameters.Add("@TagID", SqlDbType.Int).Value = query.TagID;
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.PageSize;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                PagingDataSet<CommendedPost> posts = new PagingDataSet<CommendedPost>();
                posts.PageIndex = query.PageIndex;
                posts.PageSize = query.PageSize;
                sqlConnection.Open();
                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    // Indexes this page's posts by CommendID, so the tag rows can be attached
                    // without scanning the list; if two posts share a CommendID, the later one
                    // receives the tags.
                    Dictionary<int, CommendedPost> byID = new Dictionary<int, CommendedPost>();
                    while (dr.Read())
                    {
                        CommendedPost post = PopulateCommendedPostFromIDataReader(dr);
                        posts.Records.Add(post);
                        byID[post.CommendID] = post;
                    }
                    // 第二个结果集是这些推荐的圈子标签 The second result set holds their club tags
                    if (query.IncludeTags && dr.NextResult())
                    {
                        while (dr.Read())
                        {
                            CommendedPost post;
                            // A tag row whose CommendID is not among this page's posts is skipped.
                            if (byID.TryGetValue(Convert.ToInt32(dr["CommendID"]), out post))
                                post.Tags.Add(TagDataProvider.PopulateClubTagFromIDataReader(dr));
                        }
                    }
                }
                // When IncludeTags is false, the unread result sets are discarded as the reader
                // closes, before this output is read.
                posts.TotalRecords = Convert.ToInt32(cmd.Parameters["@TotalRecords"].Value);
                return posts;
            }
        }

        #endregion
    }
}
