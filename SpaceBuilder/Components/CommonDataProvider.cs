using System;
using System.Collections.Generic;
using System.Data;
using TunyNet.Caching;
using TunyNet.Configuration;
using TunyNet.Serialization;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户、角色和站点设置的数据提供者
    /// Abstract data access for users, roles and the site settings.
    /// </summary>
    public abstract class CommonDataProvider
    {
        #region Instance

        /// <summary>
        /// 数据提供者在配置文件中的名称
        /// The provider's name in the configuration file.
        /// </summary>
        public static readonly string CommonDataProviderName = "CommonDataProvider";

        private static CommonDataProvider _defaultInstance = null;

        static CommonDataProvider()
        {
            CreateDefaultCommonProvider();
        }

        public static CommonDataProvider Instance()
        {
            return _defaultInstance;
        }

        public static CommonDataProvider Instance(Provider dataProvider)
        {
            CommonDataProvider provider = WebCache.Get(dataProvider.Name) as CommonDataProvider;
            if (provider == null)
            {
                provider = DataProviders.Invoke(dataProvider) as CommonDataProvider;
                WebCache.Max(dataProvider.Name, provider);
            }
            return provider;
        }

        private static void CreateDefaultCommonProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider commonDataProvider = (Provider)config.Providers[CommonDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(commonDataProvider) as CommonDataProvider;
        }

        #endregion

        #region Users

        /// <summary>
        /// 添加用户，返回新的 UserID
        /// Adds a user, whose password is already in its stored form, and returns the new UserID.
        /// </summary>
        public abstract int CreateUser(User user);

        public abstract User GetUser(string username);

        public abstract User GetUserByEmail(string email);

        public abstract string[] GetUserRoleNames(int userID);

        /// <summary>
        /// 全部角色
        /// All the roles.
        /// </summary>
        public abstract List<Role> GetRoles();

        /// <summary>
        /// 从数据行读取用户：个人用户为 PersonUser，企业用户为 CompanyUser
        /// Reads a user from a row: a PersonUser for a person, a CompanyUser for a company.
        /// </summary>
        public static User PopulateUserFromIDataReader(IDataReader reader)
        {
            UserType userType = (UserType)Convert.ToInt32(reader["UserType"]);
            User user = userType == UserType.Person ? new PersonUser() : userType == UserType.Company ? new CompanyUser() : new User();
            return PopulateUserFromIDataReader(reader, user);
        }

        /// <summary>
        /// 把数据行中用户的列读入给定的用户对象（如 PersonUser）
        /// Reads a row's user columns into the given user (a PersonUser, say).
        /// </summary>
        public static User PopulateUserFromIDataReader(IDataReader reader, User user)
        {
            user.UserID = Convert.ToInt32(reader["UserID"]);
            user.UserName = Convert.ToString(reader["UserName"]);
            user.Password = Convert.ToString(reader["Password"]);
            user.PasswordFormat = (UserPasswordFormat)Convert.ToInt32(reader["PasswordFormat"]);
            user.Email = Convert.ToString(reader["Email"]);
            user.NickName = Convert.ToString(reader["NickName"]);
            user.UserType = (UserType)Convert.ToInt32(reader["UserType"]);
            user.AccountStatus = (UserAccountStatus)Convert.ToInt32(reader["AccountStatus"]);
            PopulateAccountFromIDataReader(reader, user);
            return user;
        }

        #endregion

        #region Extended attributes

        /// <summary>
        /// 从数据行的 PropertyNames 和 PropertyValues 列读取扩展属性
        /// Reads the extended attributes from a row's PropertyNames and PropertyValues columns.
        /// </summary>
        public static SerializerData PopulateSerializerDataFromIDataReader(IDataReader reader)
        {
            SerializerData data = new SerializerData();
            data.Keys = reader["PropertyNames"] as string;
            data.Values = reader["PropertyValues"] as string;
            return data;
        }

        #endregion

        #region Site Settings

        /// <summary>
        /// 获取站点设置的XML，没有时返回null
        /// The site settings as XML, or null when none are stored.
        /// </summary>
        public abstract string GetSiteSettings(int settingsID);

        public abstract void SaveSiteSettings(int settingsID, string settingsXml);

        #endregion

        #region Users by ID and areas

        /// <summary>
        /// 按ID获取用户，没有时返回null
        /// The user with this ID, or null.
        /// </summary>
        public abstract User GetUser(int userID);

        /// <summary>
        /// 全部地区及其统计，按树的顺序
        /// All the areas with their statistics, in tree order.
        /// </summary>
        public abstract List<AreaStatistics> GetAreas();

        public abstract void DeleteArea(int areaID);

        /// <summary>
        /// 对象的访问次数加一
        /// Counts one visit of the object.
        /// </summary>
        public abstract void AddWebCount(ViewObject viewObject, int objectID);

        public static AreaStatistics PopulateAreaStatisticsFromIDataReader(IDataReader reader)
        {
            AreaStatistics area = new AreaStatistics();
            area.AreaID = Convert.ToInt32(reader["AreaID"]);
            area.ParentID = Convert.ToInt32(reader["ParentID"]);
            area.Name = Convert.ToString(reader["Name"]);
            area.Depth = Convert.ToInt32(reader["Depth"]);
            area.DisplayOrder = Convert.ToInt32(reader["DisplayOrder"]);
            area.ChildCount = Convert.ToInt32(reader["ChildCount"]);
            area.CumulateClubCount = Convert.ToInt32(reader["CumulateClubCount"]);
            area.CumulatePublishedEventCount = Convert.ToInt32(reader["CumulatePublishedEventCount"]);
            area.CumulateFinishedEventCount = Convert.ToInt32(reader["CumulateFinishedEventCount"]);
            return area;
        }

        #endregion

        #region Extended attributes in named columns

        /// <summary>
        /// 从指定名称的两列读取扩展属性（联表查询时列名带前缀）
        /// Reads the extended attributes from the two named columns (prefixed in joined rows).
        /// </summary>
        public static SerializerData PopulateSerializerDataFromIDataReader(IDataReader reader, string keysColumn, string valuesColumn)
        {
            SerializerData data = new SerializerData();
            data.Keys = reader[keysColumn] as string;
            data.Values = reader[valuesColumn] as string;
            return data;
        }

        #endregion

        #region Users in the console

        /// <summary>
        /// 从数据行读取注册日期、积分和等级，个人用户还有帐号的设置
        /// Reads a row's date of registration, points and rank, and for a person the account's
        /// settings.
        /// </summary>
        public static void PopulateAccountFromIDataReader(IDataReader reader, User user)
        {
            user.DateCreated = Convert.ToDateTime(reader["DateCreated"]);
            user.Statistics.Rank = Convert.ToInt32(reader["Rank"]);
            user.Statistics.BasicPoints = Convert.ToSingle(reader["BasicPoints"]);
            user.Statistics.ReportPoints = Convert.ToSingle(reader["ReportPoints"]);
            user.Statistics.CreditPoints = Convert.ToSingle(reader["CreditPoints"]);
            user.Statistics.TradePoints = Convert.ToSingle(reader["TradePoints"]);
            PersonUser person = user as PersonUser;
            if (person != null)
            {
                person.CommonName = Convert.ToString(reader["CommonName"]);
                person.LastLoginDate = Convert.ToDateTime(reader["LastLoginDate"]);
                person.IsAvatarApproved = Convert.ToInt32(reader["IsAvatarApproved"]) == 1;
                person.ForceLogin = Convert.ToInt32(reader["ForceLogin"]) == 1;
                person.EnableAvatar = Convert.ToInt32(reader["EnableAvatar"]) == 1;
                person.EnableDisplayInMemberList = Convert.ToInt32(reader["EnableDisplayInMemberList"]) == 1;
                person.BannedUntil = Convert.ToDateTime(reader["BannedUntil"]);
                person.BanReason = (UserBanReason)Convert.ToInt32(reader["BanReason"]);
            }
        }

        /// <summary>
        /// 保存用户的帐号信息（不含密码）
        /// Stores a user's account, the password apart.
        /// </summary>
        public abstract void UpdateUser(User user);

        public abstract void UpdatePassword(int userID, string password, UserPasswordFormat passwordFormat);

        /// <summary>
        /// 删除用户；reassignContent 时内容全部转给 newUserName，否则删除内容，不能删除的转给 newUserName
        /// Deletes a user; with reassignContent the content all goes to newUserName, else it is
        /// deleted and what cannot be goes to newUserName.
        /// </summary>
        public abstract DeleteUserStatus DeleteUser(int userID, string newUserName, bool reassignContent);

        public abstract TunyNet.Data.Utils.PagingDataSet<PersonUser> GetPersonUsers(PersonUserQuery query);

        public abstract void RemoveUserFromAllRoles(int userID);

        public abstract void AddUserToRole(int userID, string roleName);

        #endregion

        #region Points and ranks

        public abstract List<UserPointItem> GetUserPointItems();

        public abstract void UpdateUserPointItem(UserPointItem item);

        /// <summary>
        /// 记入积分记录，增减用户的积分并重新计算用户的等级；返回记录ID
        /// Enters a point record, adds its points to the user's and works out the user's rank
        /// anew; returns the record's ID.
        /// </summary>
        public abstract int CreateUserPointRecord(UserPointRecord record);

        public abstract List<UserRank> GetUserRanks();

        /// <summary>
        /// 添加用户等级；这一级已经存在时返回 -1
        /// Adds a user rank; -1 when its number is taken.
        /// </summary>
        public abstract int CreateUserRank(UserRank userRank);

        public abstract void UpdateUserRank(UserRank userRank);

        public abstract void DeleteUserRank(int rank);

        public abstract void ResetRankOfAllUser();

        #endregion

        #region 站点设置页 The console's site pages

        /// <summary>
        /// 创建（DataProviderAction.Create）、更新或删除友情链接，返回链接的ID
        /// Creates, updates or deletes a site link; returns its ID.
        /// </summary>
        public abstract int CreateUpdateDeleteSiteLink(SiteLink link, TunyNet.Common.DataProviderAction action);

        public abstract SiteLink GetSiteLink(int linkID);

        public abstract TunyNet.Data.Utils.PagingDataSet<SiteLink> GetSiteLinks(SiteLinkQuery query);

        /// <summary>
        /// 创建、更新或删除（连同其中的链接）友情链接类别，返回类别的ID
        /// Creates, updates or deletes (with its links) a link category; returns its ID.
        /// </summary>
        public abstract int CreateUpdateDeleteSiteLinkCategory(SiteLinkCategory category, TunyNet.Common.DataProviderAction action);

        public abstract TunyNet.Data.Utils.PagingDataSet<SiteLinkCategory> GetSiteLinkCategories(SiteLinkCategoryQuery query);

        /// <summary>
        /// 创建、更新或删除表情，返回表情的ID
        /// Creates, updates or deletes an emoticon; returns its ID.
        /// </summary>
        public abstract int CreateUpdateDeleteSmiley(Smiley smiley, TunyNet.Common.DataProviderAction action);

        public abstract List<Smiley> GetSmilies();

        /// <summary>
        /// 添加地区；这个ID已经有地区时返回 false
        /// Adds an area; false when its ID is taken.
        /// </summary>
        public abstract bool CreateArea(AreaStatistics area);

        public abstract void UpdateArea(AreaStatistics area);

        /// <summary>
        /// 会员和已批准的圈子的总数
        /// The counts of members and of approved clubs.
        /// </summary>
        public abstract SiteStatistics GetSiteStatistics();

        public static SiteLink PopulateSiteLinkFromIDataReader(IDataReader reader)
        {
            SiteLink link = new SiteLink();
            link.LinkID = Convert.ToInt32(reader["LinkID"]);
            link.CategoryID = Convert.ToInt32(reader["CategoryID"]);
            link.CategoryName = Convert.ToString(reader["CategoryName"]);
            link.Title = Convert.ToString(reader["Title"]);
            link.LinkTitle = Convert.ToString(reader["LinkTitle"]);
            link.LinkHref = Convert.ToString(reader["LinkHref"]);
            link.LinkType = (BaseLinkType)Convert.ToInt32(reader["LinkType"]);
            link.ImageUrl = Convert.ToString(reader["ImageUrl"]);
            link.IsEnabled = Convert.ToInt32(reader["IsEnabled"]) == 1;
            link.SortOrder = Convert.ToInt32(reader["SortOrder"]);
            return link;
        }

        public static SiteLinkCategory PopulateSiteLinkCategoryFromIDataReader(IDataReader reader)
        {
            SiteLinkCategory category = new SiteLinkCategory();
            category.CategoryID = Convert.ToInt32(reader["CategoryID"]);
            category.CategoryName = Convert.ToString(reader["CategoryName"]);
            category.Description = Convert.ToString(reader["Description"]);
            category.SortOrder = Convert.ToInt32(reader["SortOrder"]);
            return category;
        }

        public static Smiley PopulateSmileyFromIDataReader(IDataReader reader)
        {
            Smiley smiley = new Smiley();
            smiley.SmileyId = Convert.ToInt32(reader["SmileyID"]);
            smiley.SmileyCode = Convert.ToString(reader["SmileyCode"]);
            smiley.SmileyUrl = Convert.ToString(reader["SmileyUrl"]);
            smiley.SmileyText = Convert.ToString(reader["SmileyText"]);
            return smiley;
        }

        #endregion
    }
}
