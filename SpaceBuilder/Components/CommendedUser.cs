using System;
using System.Collections.Generic;
using TunyNet.Common;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 推荐的用户，按推荐类别（TypeID）展示在站点的页面上
    /// A commended user, shown on the site's pages under its commendation category (TypeID).
    /// </summary>
    [Serializable]
    public class CommendedUser
    {
        #region 属性 Properties

        private int commendID = 0;
        public int CommendID
        {
            get { return commendID; }
            set { commendID = value; }
        }

        private int typeID = 0;
        /// <summary>
        /// 推荐类别
        /// The commendation category.
        /// </summary>
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }

        private string typeName = string.Empty;
        /// <summary>
        /// 推荐类别的名称
        /// The commendation category's name.
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        private int userID = 0;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private string displayName = string.Empty;
        /// <summary>
        /// 用户的昵称，没有昵称时为用户名
        /// The user's nickname, or user name when there is none.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private DateTime commendedDate = DateTime.Now;
        public DateTime CommendedDate
        {
            get { return commendedDate; }
            set { commendedDate = value; }
        }

        private int sortOrder = 0;
        public int SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        #endregion
    }

    /// <summary>
    /// 推荐用户的类别，编号由管理员指定
    /// A category of commended users, numbered by the administrator.
    /// </summary>
    [Serializable]
    public class CommendedUserType
    {
        private int typeID = 0;
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }

        private UserType userType = UserType.Person;
        /// <summary>
        /// 这一类推荐的用户的类型
        /// The type of the users this category commends.
        /// </summary>
        public UserType UserType
        {
            get { return userType; }
            set { userType = value; }
        }

        private string typeName = string.Empty;
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        private string typeDescription = string.Empty;
        public string TypeDescription
        {
            get { return typeDescription; }
            set { typeDescription = value; }
        }
    }

    /// <summary>
    /// 推荐用户的排序依据（排序号相同时最近推荐的在前）
    /// What commended users are sorted by; among equal sort orders the latest commended first.
    /// </summary>
    public enum SortCommendeUsersBy
    {
        SortOrder = 0,
        CommendedDate = 1
    }

    /// <summary>
    /// 推荐用户的查询条件（TypeID 不大于0时不作条件）
    /// The conditions of a list of commended users; a TypeID not above 0 is left out.
    /// </summary>
    public class CommendedUserQuery
    {
        public int TypeID = -1;
        public UserType UserType = UserType.Person;
        public SortCommendeUsersBy SortBy = SortCommendeUsersBy.SortOrder;
        public SortOrder SortOrder = SortOrder.Ascending;
        public int PageIndex = 0;
        public int PageSize = 10;
        public bool IgnorePaging = false;
    }

    /// <summary>
    /// 推荐用户的业务逻辑
    /// Commended users.
    /// </summary>
    public static class CommendedUsers
    {
        #region 推荐用户 Commended users

        /// <summary>
        /// 一页推荐用户
        /// A page of commended users.
        /// </summary>
        public static PagingDataSet<CommendedUser> GetCommendedUsers(CommendedUserQuery query)
        {
            return CommendDataProvider.Instance().GetCommendedUsers(query);
        }

        /// <summary>
        /// 按ID获取推荐用户，没有时返回null
        /// The commended user with this ID, or null.
        /// </summary>
        public static CommendedUser GetCommendedUser(int commendID)
        {
            return CommendDataProvider.Instance().GetCommendedUser(commendID);
        }

        /// <summary>
        /// 推荐用户，新的ID写入 user.CommendID
        /// Commends a user; the new ID goes to user.CommendID.
        /// </summary>
        public static void CreateCommendedUser(CommendedUser user)
        {
            user.CommendID = CommendDataProvider.Instance().CreateUpdateDeleteCommendedUser(user, DataProviderAction.Create);
        }

        /// <summary>
        /// 保存推荐用户的类别和排序号
        /// Stores a commended user's category and sort order.
        /// </summary>
        public static void UpdateCommendedUser(CommendedUser user)
        {
            CommendDataProvider.Instance().CreateUpdateDeleteCommendedUser(user, DataProviderAction.Update);
        }

        /// <summary>
        /// 取消推荐用户
        /// Withdraws a user's commendation.
        /// </summary>
        public static void DeleteCommendedUser(int commendID)
        {
            CommendedUser user = new CommendedUser();
            user.CommendID = commendID;
            CommendDataProvider.Instance().CreateUpdateDeleteCommendedUser(user, DataProviderAction.Delete);
        }

        #endregion

        #region 推荐用户的类别 Categories

        /// <summary>
        /// 推荐某一类型用户的类别，按编号
        /// The categories commending users of a type, by ID.
        /// </summary>
        public static IList<CommendedUserType> GetCommendedUserTypes(UserType userType)
        {
            return CommendDataProvider.Instance().GetCommendedUserTypes(userType);
        }

        /// <summary>
        /// 按编号获取推荐用户的类别，没有时返回null
        /// The category with this ID, or null.
        /// </summary>
        public static CommendedUserType GetCommendedUserType(int typeID)
        {
            return CommendDataProvider.Instance().GetCommendedUserType(typeID);
        }

        /// <summary>
        /// 推荐用户的类别的编号是否已被使用
        /// Whether a category of commended users already has this ID.
        /// </summary>
        public static bool IsTypeIDExist(int typeID)
        {
            return GetCommendedUserType(typeID) != null;
        }

        public static void CreateCommendedUserType(CommendedUserType type)
        {
            CommendDataProvider.Instance().CreateUpdateDeleteCommendedUserType(type, DataProviderAction.Create);
        }

        public static void UpdateCommendedUserType(CommendedUserType type)
        {
            CommendDataProvider.Instance().CreateUpdateDeleteCommendedUserType(type, DataProviderAction.Update);
        }

        /// <summary>
        /// 删除推荐用户的类别和其中的推荐
        /// Deletes a category of commended users and the commendations in it.
        /// </summary>
        public static void DeleteCommendedUserType(int typeID)
        {
            CommendedUserType type = new CommendedUserType();
            type.TypeID = typeID;
            CommendDataProvider.Instance().CreateUpdateDeleteCommendedUserType(type, DataProviderAction.Delete);
        }

        #endregion
    }
}
