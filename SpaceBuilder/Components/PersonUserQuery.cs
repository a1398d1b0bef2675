using System;
using System.Collections.Specialized;
using System.Web;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 个人用户的查询条件；可以放进查询字符串并从中读回
    /// The conditions of a query of persons; they travel in a query string and are read back
    /// from it.
    /// </summary>
    public class PersonUserQuery
    {
        #region 条件 Conditions

        private string userNameFilter = string.Empty;
        /// <summary>
        /// 用户名中包含的文字
        /// Text that the user name contains.
        /// </summary>
        public string UserNameFilter
        {
            get { return userNameFilter; }
            set { userNameFilter = value ?? string.Empty; }
        }

        private string emailFilter = string.Empty;
        public string EmailFilter
        {
            get { return emailFilter; }
            set { emailFilter = value ?? string.Empty; }
        }

        private string commonNameFilter = string.Empty;
        /// <summary>
        /// 真实姓名中包含的文字
        /// Text that the real name contains.
        /// </summary>
        public string CommonNameFilter
        {
            get { return commonNameFilter; }
            set { commonNameFilter = value ?? string.Empty; }
        }

        private string nickNameFilter = string.Empty;
        public string NickNameFilter
        {
            get { return nickNameFilter; }
            set { nickNameFilter = value ?? string.Empty; }
        }

        private int roleID = 0;
        /// <summary>
        /// 所属角色，不大于0时不限
        /// The role the users are in; 0 or less for any.
        /// </summary>
        public int RoleID
        {
            get { return roleID; }
            set { roleID = value; }
        }

        private UserAccountStatus accountStatus = UserAccountStatus.NoFilter;
        public UserAccountStatus AccountStatus
        {
            get { return accountStatus; }
            set { accountStatus = value; }
        }

        private bool includeHiddenUsers = false;
        /// <summary>
        /// 是否包括不在会员列表中显示的用户
        /// Whether users hidden from the member list are included.
        /// </summary>
        public bool IncludeHiddenUsers
        {
            get { return includeHiddenUsers; }
            set { includeHiddenUsers = value; }
        }

        private bool returnUserStatistics = false;
        /// <summary>
        /// 是否需要用户的统计（积分和等级总是随用户读出）
        /// Whether the users' statistics are wanted; points and rank are always read with a user.
        /// </summary>
        public bool ReturnUserStatistics
        {
            get { return returnUserStatistics; }
            set { returnUserStatistics = value; }
        }

        #endregion

        #region 排序和分页 Sort and paging

        private SortPersonUsersBy sortBy = SortPersonUsersBy.RegDate;
        public SortPersonUsersBy SortBy
        {
            get { return sortBy; }
            set { sortBy = value; }
        }

        private SortOrder sortOrder = SortOrder.Descending;
        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        private int pageIndex = 0;
        /// <summary>
        /// 页次，从0开始
        /// The page, from 0.
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        private int pageSize = 20;
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        #endregion

        #region 查询字符串 Query string

        /// <summary>
        /// 条件和排序写成查询字符串（不带 "?"）
        /// The conditions and the sort as a query string, without "?".
        /// </summary>
        public string ConvertToQueryString()
        {
            NameValueCollection query = HttpUtility.ParseQueryString(string.Empty);
            if (UserNameFilter.Length > 0) query["UserName"] = UserNameFilter;
            if (EmailFilter.Length > 0) query["Email"] = EmailFilter;
            if (CommonNameFilter.Length > 0) query["CommonName"] = CommonNameFilter;
            if (NickNameFilter.Length > 0) query["NickName"] = NickNameFilter;
            if (RoleID > 0) query["RoleID"] = RoleID.ToString();
            query["AccountStatus"] = ((int)AccountStatus).ToString();
            query["SortBy"] = ((int)SortBy).ToString();
            query["SortOrder"] = ((int)SortOrder).ToString();
            return query.ToString();
        }

        /// <summary>
        /// 从当前请求的查询字符串读取条件和排序；没有的保持原值
        /// Reads the conditions and the sort from the current request's query string; those it
        /// lacks keep their values.
        /// </summary>
        public void ConvertFromQueryString()
        {
            SBContext context = SBContext.Current;
            UserNameFilter = context.GetStringFromQueryString("UserName", UserNameFilter);
            EmailFilter = context.GetStringFromQueryString("Email", EmailFilter);
            CommonNameFilter = context.GetStringFromQueryString("CommonName", CommonNameFilter);
            NickNameFilter = context.GetStringFromQueryString("NickName", NickNameFilter);
            RoleID = context.GetIntFromQueryString("RoleID", RoleID);
            AccountStatus = (UserAccountStatus)context.GetIntFromQueryString("AccountStatus", (int)AccountStatus);
            SortBy = (SortPersonUsersBy)context.GetIntFromQueryString("SortBy", (int)SortBy);
            SortOrder = (SortOrder)context.GetIntFromQueryString("SortOrder", (int)SortOrder);
        }

        #endregion

        #region 不分页 Without paging

        /// <summary>
        /// 不分页：读取前 MaxRecords 个（不大于0时读取全部）
        /// No paging: the first MaxRecords are read, or all when it is 0 or less.
        /// </summary>
        public bool IgnorePaging = false;

        /// <summary>
        /// 不分页时最多读取的个数
        /// How many are read at most without paging.
        /// </summary>
        public int MaxRecords = -1;

        #endregion
    }
}
