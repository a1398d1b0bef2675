using System;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子类别，可以有子类别
    /// A category of clubs, which may have child categories.
    /// </summary>
    [Serializable]
    public class ClubCategory
    {
        private int categoryID = 0;
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        private int parentID = 0;
        /// <summary>
        /// 父类别的ID，顶级类别为0
        /// The parent category's ID; 0 for a top-level one.
        /// </summary>
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }

        private string categoryName = string.Empty;
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        private int depth = 0;
        /// <summary>
        /// 在类别树中的深度，顶级为1
        /// The depth in the tree of categories; 1 at the top.
        /// </summary>
        public int Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        private int displayOrder = 0;
        public int DisplayOrder
        {
            get { return displayOrder; }
            set { displayOrder = value; }
        }

        private int cumulateClubCount = 0;
        /// <summary>
        /// 类别及其子类别中已批准的圈子数
        /// The count of approved clubs in the category and its children.
        /// </summary>
        public int CumulateClubCount
        {
            get { return cumulateClubCount; }
            set { cumulateClubCount = value; }
        }
    }
}
