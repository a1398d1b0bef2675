using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子的友情链接
    /// A club's link to another site.
    /// </summary>
    [Serializable]
    public class ClubLink
    {
        private int linkID = 0;
        public int LinkID
        {
            get { return linkID; }
            set { linkID = value; }
        }

        private int clubID = 0;
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
        }

        private int categoryID = 0;
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        private string categoryName = string.Empty;
        /// <summary>
        /// 链接类别的名称
        /// The name of the link's category.
        /// </summary>
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        private string title = string.Empty;
        /// <summary>
        /// 链接的文字
        /// The link's text.
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string linkTitle = string.Empty;
        /// <summary>
        /// 链接的提示文字
        /// The link's tooltip.
        /// </summary>
        public string LinkTitle
        {
            get { return linkTitle; }
            set { linkTitle = value; }
        }

        private string linkHref = string.Empty;
        public string LinkHref
        {
            get { return linkHref; }
            set { linkHref = value; }
        }

        private BaseLinkType linkType = BaseLinkType.Text;
        public BaseLinkType LinkType
        {
            get { return linkType; }
            set { linkType = value; }
        }

        private string imageUrl = string.Empty;
        /// <summary>
        /// 图像链接的图片（在 SBConfiguration.LinkImagesPath 中）
        /// The picture of a picture link, in SBConfiguration.LinkImagesPath.
        /// </summary>
        public string ImageUrl
        {
            get { return imageUrl; }
            set { imageUrl = value; }
        }

        private bool isEnabled = true;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        private int sortOrder = 0;
        public int SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }
    }

    /// <summary>
    /// 圈子友情链接的类别
    /// A category of a club's links.
    /// </summary>
    [Serializable]
    public class ClubLinkCategory
    {
        private int categoryID = 0;
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        private int clubID = 0;
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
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
    /// 圈子友情链接的查询条件
    /// The conditions of a list of a club's links.
    /// </summary>
    public class ClubLinkQuery
    {
        public int ClubID = -1;
        public int PageIndex = 0;
        public int PageSize = 20;
    }
}
