/*
 * Runs bookmark searches through the wl_Bookmarks_Search stored procedure under the configured
 * database owner. Search maps a BookmarkFullTextQuery onto the procedure's parameters and reads
 * each returned row into a Bookmark. It takes the total count from an output parameter and times
 * the whole call with a stopwatch.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

using TunyNet.Data.Utils;

using SpaceBuilder.Bookmarks.Components;
using SpaceBuilder.Bookmarks.Providers;
using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.SqlProviders
{
    /// <summary>
    /// 在数据库中搜索书签：关键字（以空格分隔，全部须出现）在标题、描述、网址或用户的标签中，不区分大小写
    /// Searches the bookmarks in the database: every word of the keyword (words separated by
    /// spaces) must appear, case ignored, in the title, the brief, the URL or a user's tag.
    /// Relevance counts the words found, those in the title twice.
    /// </summary>
    public sealed class SqlBookmarkSearchProvider : BookmarkSearchProvider
    {
        string databaseOwner = "dbo";
        string connectionString = null;

        public SqlBookmarkSearchProvider(string databaseOwner, string connectionString)
        {
            this.connectionString = connectionString;
            this.databaseOwner = databaseOwner;
        }

        private SqlConnection GetSqlConnection()
        {
            // Any exception from building the connection, such as one for a malformed connection
            // string, surfaces as a configuration error instead.
            try { return new SqlConnection(this.connectionString); }
            catch { throw new SBException(SBExceptionType.ConfigurationError, "SQL Connection String is invalid."); }
        }

        /// <summary>
        /// 搜索；IgnorePaging 时返回前 MaxRecords 条
        /// Searches; with IgnorePaging the first MaxRecords results come back on one page.
        /// </summary>
        public override SearchResultDataSet<Bookmark> Search(BookmarkFullTextQuery query)
        {
            Stopwatch watch = Stopwatch.StartNew();
            using (SqlConnection conn = GetSqlConnection())
            {
                SqlCommand cmd = new SqlCommand(databaseOwner + ".wl_Bookmarks_Search", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Keyword", SqlDbType.NVarChar, 256).Value = query.Keyword ?? string.Empty;
                // The query's own UserID wins when it is positive; otherwise SearchScopeUserID is
                // sent, e.g. UserID 0 with scope 42 searches with user 42.
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = query.UserID > 0 ? query.UserID : query.SearchScopeUserID;
                cmd.Parameters.Add("@IsPublicFilter", SqlDbType.Bit).Value = query.IsPublicFilter;
                // Tags go as one comma-joined string, e.g. {"c#","sql"} becomes "c#,sql"; a null
                // tag list sends an empty string.
                cmd.Parameters.Add("@TagNames", SqlDbType.NText).Value = query.TagNames == null ? string.Empty : string.Join(",", query.TagNames);
                cmd.Parameters.Add("@SortBy", SqlDbType.Int).Value = (int)query.SortBy;
                cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = (int)query.SortOrder;
                // With IgnorePaging the request asks for page 0 with MaxRecords rows, e.g.
                // MaxRecords 50 gives page 0 of size 50; the same values are copied onto results
                // below.
                cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = query.IgnorePaging ? 0 : query.PageIndex;
                cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = query.IgnorePaging ? query.MaxRecords : query.PageSize;
                cmd.Parameters.Add("@MaxRecords", SqlDbType.Int).Value = query.MaxRecords;
                cmd.Parameters.Add("@TotalRecords", SqlDbType.Int).Direction = ParameterDirection.Output;

                SearchResultDataSet<Bookmark> results = new SearchResultDataSet<Bookmark>();
                results.PageIndex = query.IgnorePaging ? 0 : query.PageIndex;
                results.PageSize = query.IgnorePaging ? query.MaxRecords : query.PageSize;
                conn.Open();
                using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                        results.Records.Add(BookmarkDataProvider.PopulateBookmarkFromIDataReader(reader));
                }
                // Read only after the reader is disposed, because SQL Server delivers output
                // parameters once the result set has been consumed and closed.
                results.TotalRecords = (int)cmd.Parameters["@TotalRecords"].Value;
                // The duration covers opening, executing and reading, in seconds.
                results.SearchDuration = watch.Elapsed.TotalSeconds;
                return results;
            }
        }
    }
}
