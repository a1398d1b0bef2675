using System;
using System.Configuration;
using System.Data.SqlClient;
using SpaceBuilder.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>Data of one test: unique names and user IDs, and user tags (no component creates them yet).</summary>
    public static class TestData
    {
        private static readonly Random random = new Random();

        /// <summary>A word no earlier run has used.</summary>
        public static string Unique()
        {
            return "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>A user ID of its own, so that a test's lists hold only its own items.</summary>
        public static int NewUserID()
        {
            lock (random)
                return random.Next(1000000, int.MaxValue / 2);
        }

        /// <summary>Creates a user's tag through the SQL Server stand-in and returns its TagID.</summary>
        public static int CreateUserTag(int userID, string tagName, TagType tagType)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString))
            {
                SqlCommand command = new SqlCommand("insert into dbo.wl_UserTags (UserID, TagName, TagType) values (@UserID, @TagName, @TagType) returning TagID", connection);
                command.Parameters.AddWithValue("@UserID", userID);
                command.Parameters.AddWithValue("@TagName", tagName);
                command.Parameters.AddWithValue("@TagType", (int)tagType);
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
