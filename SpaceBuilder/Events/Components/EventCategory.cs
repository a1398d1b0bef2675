using System;

namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动类别，可以有子类别
    /// A category of events, which may have child categories.
    /// </summary>
    [Serializable]
    public class EventCategory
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

        private int cumulateCount = 0;
        /// <summary>
        /// 类别及其子类别中已发布和已结束的活动数
        /// The count of published and finished events in the category and its children.
        /// </summary>
        public int CumulateCount
        {
            get { return cumulateCount; }
            set { cumulateCount = value; }
        }

        private int cumulatePublishedCount = 0;
        /// <summary>
        /// 其中已发布（进行中）的活动数
        /// Of those, the count of published ones, under way.
        /// </summary>
        public int CumulatePublishedCount
        {
            get { return cumulatePublishedCount; }
            set { cumulatePublishedCount = value; }
        }
    }
}
