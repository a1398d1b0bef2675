using System;
using System.Data;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户数据：从数据行读取用户（用户的读写在 CommonDataProvider 中）
    /// Users read from data rows (CommonDataProvider reads and writes the users).
    /// </summary>
    public abstract class UserDataProvider
    {
        /// <summary>
        /// 从数据行读取个人用户（用户表的列）
        /// Reads a person from a row with the users' columns.
        /// </summary>
        public static PersonUser PopulatePersonUserFromIDataReader(IDataReader dr)
        {
            PersonUser user = new PersonUser();
            CommonDataProvider.PopulateUserFromIDataReader(dr, user);
            return user;
        }

        /// <summary>
        /// 从数据行读取用户；isPersonUser 为 true 时读成个人用户
        /// Reads a user from a row; with isPersonUser true, as a person.
        /// </summary>
        public static User PopulateUserFromIDataReader(IDataReader dr, bool isPersonUser)
        {
            if (isPersonUser)
                return PopulatePersonUserFromIDataReader(dr);
            return CommonDataProvider.PopulateUserFromIDataReader(dr);
        }
    }
}
