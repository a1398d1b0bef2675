using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点的友情链接
    /// A link of the site's to another site.
    /// </summary>
    [Serializable]
    public class SiteLink : BaseLink
    {
    }

    /// <summary>
    /// 站点友情链接的类别
    /// A category of the site's links.
    /// </summary>
    [Serializable]
    public class SiteLinkCategory
    {
        private int categoryID = 0;
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        private string categoryName = string.Empty;
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        private string description = string.Empty;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private int sortOrder = 0;
        public int SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }
    }

    /// <summary>
    /// 友情链接的排序依据
    /// What the links are sorted by.
    /// </summary>
    public enum SortBaseLinkBy
    {
        /// <summary>类别和链接的排序 The categories' and the links' sort order</summary>
        SortOrder = 0,
        /// <summary>链接的文字 The links' text</summary>
        Title = 1
    }

    /// <summary>
    /// 按是否启用筛选友情链接
    /// Which links a list takes by whether they are on.
    /// </summary>
    public enum BaseLinkEnabled
    {
        /// <summary>全部 All</summary>
        All = 0,
        /// <summary>启用的 Those on</summary>
        Enable = 1,
        /// <summary>暂停的 Those off</summary>
        Disable = 2
    }

    /// <summary>
    /// 站点友情链接的查询条件
    /// The conditions of a list of the site's links.
    /// </summary>
    public class SiteLinkQuery
    {
        /// <summary>类别，0 为全部 The category; 0 for all</summary>
        public int categoryID = 0;
        /// <summary>链接的类型，null 为全部 The kind of link; null for all</summary>
        public BaseLinkType? LinkType = null;
        public BaseLinkEnabled enable = BaseLinkEnabled.All;
        public SortBaseLinkBy SortBy = SortBaseLinkBy.SortOrder;
        public SortOrder SortOrder = SortOrder.Ascending;
        public int PageIndex = 0;
        public int PageSize = 20;
        /// <summary>不分页，取前 MaxRecords 条 No paging: the first MaxRecords links</summary>
        public bool IgnorePaging = false;
        public int MaxRecords = 500;
    }

    /// <summary>
    /// 友情链接类别的查询条件
    /// The conditions of a list of link categories.
    /// </summary>
    public class SiteLinkCategoryQuery
    {
        public int PageIndex = 0;
        public int PageSize = int.MaxValue;
    }
}
