using System;
using System.Collections.Generic;
using System.Data;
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
        BookmarkItem = 8,
        FileSection = 9,
        Post = 10,
        PostInSection = 11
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
            return item;
        }
    }
}
