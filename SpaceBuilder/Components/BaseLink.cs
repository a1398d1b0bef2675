using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 友情链接（站点的和圈子的）：文字或图像，指向另一个站点
    /// A link to another site, the site's or a club's: text or a picture.
    /// </summary>
    [Serializable]
    public abstract class BaseLink
    {
        #region 属性 Properties

        private int linkID = 0;
        public int LinkID
        {
            get { return linkID; }
            set { linkID = value; }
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
        /// 图像链接的图片文件名（在 SBConfiguration.LinkImagesPath 中）
        /// The picture's file name of a picture link, in SBConfiguration.LinkImagesPath.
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

        #endregion
    }
}
