using System;
using System.Collections.Generic;
using System.Data;
using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 推荐的对象的类型
    /// What kind of thing is commended.
    /// </summary>
    public enum CommendType
    {
        /// <summary>查询时不限 Any, in a query</summary>
        All = -1,
        Club = 1,
        Event = 2,
        Blog = 3,
        BlogPost = 4,
        Gallery = 5,
        Picture = 6,
        Bookmark = 7,
        FileSection = 9,

        /// <summary>后台的博客文章列表的叫法 A blog article, as the console's list of them names it</summary>
        Post = BlogPost,
        /// <summary>后台的图片列表的叫法（相册中的图片） A picture in its gallery, as the console's list names it</summary>
        PostInSection = Picture,
        /// <summary>后台的网摘列表的叫法 A bookmark, as the console's list names it</summary>
        BookmarkItem = Bookmark
    }

    /// <summary>
    /// 推荐的对象（圈子、活动、日志等），按推荐类别（TypeID）展示在站点的页面上
    /// A commended thing (a club, an event, a post...), shown on the site's pages under its
    /// commendation category (TypeID).
    /// </summary>
    [Serializable]
    public class CommendedItem
    {
        #region 属性 Properties

        private int commendID = 0;
        public int CommendID
        {
            get { return commendID; }
            set { commendID = value; }
        }

        private CommendType commendType = CommendType.Club;
        public CommendType CommendType
        {
            get { return commendType; }
            set { commendType = value; }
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

        private int itemID = 0;
        /// <summary>
        /// 推荐的对象的ID，如圈子ID
        /// The commended thing's ID, such as a ClubID.
        /// </summary>
        public int ItemID
        {
            get { return itemID; }
            set { itemID = value; }
        }

        private string itemName = string.Empty;
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        private string applicationKey = string.Empty;
        public string ApplicationKey
        {
            get { return applicationKey; }
            set { applicationKey = value; }
        }

        private int authorUserID = 0;
        public int AuthorUserID
        {
            get { return authorUserID; }
            set { authorUserID = value; }
        }

        private string author = string.Empty;
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        private int commenderUserID = 0;
        public int CommenderUserID
        {
            get { return commenderUserID; }
            set { commenderUserID = value; }
        }

        private string commender = string.Empty;
        public string Commender
        {
            get { return commender; }
            set { commender = value; }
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

        /// <summary>
        /// 推荐对象的类型的名称
        /// The name of the kind of thing commended.
        /// </summary>
        public string CommendTypeName
        {
            get { return Convert.ToString(Wordbook.Instance().CommendTypes[(int)CommendType]); }
        }

        #endregion
    }

    /// <summary>
    /// 推荐对象的查询条件（不大于0的值不作条件）
    /// The conditions of a list of commended things; values not above 0 are left out.
    /// </summary>
    public class CommendedItemQuery
    {
        public CommendType CommendType = CommendType.All;
        public int TypeID = -1;
        public int ItemID = -1;
        public int PageIndex = 0;
        public int PageSize = 10;
        public bool IgnorePaging = false;
        public SortCommendeItemsBy SortBy = SortCommendeItemsBy.SortOrder;
        public SortOrder SortOrder = SortOrder.Ascending;
    }

    /// <summary>
    /// 推荐对象的排序依据（排序号相同时最近推荐的在前）
    /// What commended things are sorted by; among equal sort orders the latest commended first.
    /// </summary>
    public enum SortCommendeItemsBy
    {
        SortOrder = 0,
        CommendedDate = 1
    }

    /// <summary>
    /// 推荐类别：站点页面上一组推荐对象，编号由管理员指定
    /// A commendation category: a group of commended things on the site's pages, numbered by the
    /// administrator.
    /// </summary>
    [Serializable]
    public class CommendedItemType
    {
        private int typeID = 0;
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }

        private CommendType commendType = CommendType.Club;
        /// <summary>
        /// 这一类推荐的对象的类型
        /// The kind of thing this category commends.
        /// </summary>
        public CommendType CommendType
        {
            get { return commendType; }
            set { commendType = value; }
        }

        public string CommendTypeName
        {
            get { return Convert.ToString(Wordbook.Instance().CommendTypes[(int)CommendType]); }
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
    /// 推荐对象的业务逻辑
    /// Commended things.
    /// </summary>
    public static class CommendedItems
    {
        /// <summary>
        /// 一页推荐对象，最近推荐的在前
        /// A page of commended things, the latest commended first.
        /// </summary>
        public static PagingDataSet<CommendedItem> GetCommendedItems(CommendedItemQuery query)
        {
            return CommendDataProvider.Instance().GetCommendedItems(query);
        }

        /// <summary>
        /// 推荐，新的ID写入 item.CommendID
        /// Commends the thing; its new ID goes to item.CommendID.
        /// </summary>
        public static void CreateCommendedItem(CommendedItem item)
        {
            item.CommendID = CommendDataProvider.Instance().CreateCommendedItem(item);
        }

        /// <summary>
        /// 按ID获取推荐，没有时返回null
        /// The commended thing with this ID, or null.
        /// </summary>
        public static CommendedItem GetCommendedItem(int commendID)
        {
            return CommendDataProvider.Instance().GetCommendedItem(commendID);
        }

        /// <summary>
        /// 保存推荐的类别、名称和排序号
        /// Stores a commended thing's category, name and sort order.
        /// </summary>
        public static void UpdateCommendedItem(CommendedItem item)
        {
            CommendDataProvider.Instance().UpdateCommendedItem(item);
        }

        /// <summary>
        /// 取消推荐
        /// Withdraws a commendation.
        /// </summary>
        public static void DeleteCommendedItem(int commendID)
        {
            CommendDataProvider.Instance().DeleteCommendedItem(commendID);
        }

        /// <summary>
        /// 推荐某一类对象的推荐类别，CommendType.All 时为全部，按编号
        /// The commendation categories of a kind of thing, or all with CommendType.All, by ID.
        /// </summary>
        public static IList<CommendedItemType> GetCommendedItemTypes(CommendType commendType)
        {
            return CommendDataProvider.Instance().GetCommendedItemTypes(commendType);
        }

        /// <summary>
        /// 按编号获取推荐类别，没有时返回null
        /// The commendation category with this ID, or null.
        /// </summary>
        public static CommendedItemType GetCommendedItemType(int typeID)
        {
            return CommendDataProvider.Instance().GetCommendedItemType(typeID);
        }

        /// <summary>
        /// 推荐类别的编号是否已被使用
        /// Whether a commendation category already has this ID.
        /// </summary>
        public static bool IsTypeIDExist(int typeID)
        {
            return GetCommendedItemType(typeID) != null;
        }

        public static void CreateCommendedItemType(CommendedItemType type)
        {
            CommendDataProvider.Instance().CreateUpdateDeleteCommendedItemType(type, DataProviderAction.Create);
        }

        public static void UpdateCommendedItemType(CommendedItemType type)
        {
            CommendDataProvider.Instance().CreateUpdateDeleteCommendedItemType(type, DataProviderAction.Update);
        }

        /// <summary>
        /// 删除推荐类别和其中的推荐
        /// Deletes a commendation category and the commendations in it.
        /// </summary>
        public static void DeleteCommendedItemType(int typeID)
        {
            CommendedItemType type = new CommendedItemType();
            type.TypeID = typeID;
            CommendDataProvider.Instance().CreateUpdateDeleteCommendedItemType(type, DataProviderAction.Delete);
        }
    }

    /// <summary>
    /// 推荐对象的数据提供者
    /// Abstract data access for commended things.
    /// </summary>
    public abstract class CommendDataProvider
    {
        #region Instance

        public static readonly string CommendDataProviderName = "CommendDataProvider";

        private static CommendDataProvider _defaultInstance = null;

        static CommendDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider commendDataProvider = (Provider)config.Providers[CommendDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(commendDataProvider) as CommendDataProvider;
        }

        public static CommendDataProvider Instance()
        {
            return _defaultInstance;
        }

        #endregion

        public abstract PagingDataSet<CommendedItem> GetCommendedItems(CommendedItemQuery query);

        public abstract int CreateCommendedItem(CommendedItem item);

        public abstract CommendedItem GetCommendedItem(int commendID);

        public abstract void UpdateCommendedItem(CommendedItem item);

        public abstract void DeleteCommendedItem(int commendID);

        public abstract IList<CommendedItemType> GetCommendedItemTypes(CommendType commendType);

        public abstract CommendedItemType GetCommendedItemType(int typeID);

        public abstract void CreateUpdateDeleteCommendedItemType(CommendedItemType type, DataProviderAction action);

        public abstract PagingDataSet<CommendedUser> GetCommendedUsers(CommendedUserQuery query);

        public abstract CommendedUser GetCommendedUser(int commendID);

        /// <summary>
        /// 推荐用户、保存排序号或取消推荐；创建时返回新的ID
        /// Commends a user, stores the sort order or withdraws; returns the new ID on creating.
        /// </summary>
        public abstract int CreateUpdateDeleteCommendedUser(CommendedUser user, DataProviderAction action);

        public abstract IList<CommendedUserType> GetCommendedUserTypes(UserType userType);

        public abstract CommendedUserType GetCommendedUserType(int typeID);

        public abstract void CreateUpdateDeleteCommendedUserType(CommendedUserType type, DataProviderAction action);

        public static CommendedItem PopulateCommendedItemFromIDataReader(IDataReader dr)
        {
            CommendedItem item = new CommendedItem();
            item.CommendID = Convert.ToInt32(dr["CommendID"]);
            item.CommendType = (CommendType)Convert.ToInt32(dr["CommendType"]);
            item.TypeID = Convert.ToInt32(dr["TypeID"]);
            item.ItemID = Convert.ToInt32(dr["ItemID"]);
            item.ItemName = Convert.ToString(dr["ItemName"]);
            item.ApplicationKey = Convert.ToString(dr["ApplicationKey"]);
            item.AuthorUserID = Convert.ToInt32(dr["AuthorUserID"]);
            item.Author = Convert.ToString(dr["Author"]);
            item.CommenderUserID = Convert.ToInt32(dr["CommenderUserID"]);
            item.Commender = Convert.ToString(dr["Commender"]);
            item.CommendedDate = Convert.ToDateTime(dr["CommendedDate"]);
            item.SortOrder = Convert.ToInt32(dr["SortOrder"]);
            item.TypeName = Convert.ToString(dr["TypeName"]);
            return item;
        }

        public static CommendedItemType PopulateCommendedItemTypeFromIDataReader(IDataReader dr)
        {
            CommendedItemType type = new CommendedItemType();
            type.TypeID = Convert.ToInt32(dr["TypeID"]);
            type.CommendType = (CommendType)Convert.ToInt32(dr["CommendType"]);
            type.TypeName = Convert.ToString(dr["TypeName"]);
            type.TypeDescription = Convert.ToString(dr["TypeDescription"]);
            return type;
        }

        public static CommendedUser PopulateCommendedUserFromIDataReader(IDataReader dr)
        {
            CommendedUser user = new CommendedUser();
            user.CommendID = Convert.ToInt32(dr["CommendID"]);
            user.TypeID = Convert.ToInt32(dr["TypeID"]);
            user.TypeName = Convert.ToString(dr["TypeName"]);
            user.UserID = Convert.ToInt32(dr["UserID"]);
            user.DisplayName = Convert.ToString(dr["DisplayName"]);
            user.CommendedDate = Convert.ToDateTime(dr["CommendedDate"]);
            user.SortOrder = Convert.ToInt32(dr["SortOrder"]);
            return user;
        }

        public static CommendedUserType PopulateCommendedUserTypeFromIDataReader(IDataReader dr)
        {
            CommendedUserType type = new CommendedUserType();
            type.TypeID = Convert.ToInt32(dr["TypeID"]);
            type.UserType = (UserType)Convert.ToInt32(dr["UserType"]);
            type.TypeName = Convert.ToString(dr["TypeName"]);
            type.TypeDescription = Convert.ToString(dr["TypeDescription"]);
            return type;
        }
    }
}
