using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子的友情链接
    /// A club's link to another site.
    /// </summary>
    [Serializable]
    public class ClubLink : BaseLink
    {
        private int clubID = 0;
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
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
