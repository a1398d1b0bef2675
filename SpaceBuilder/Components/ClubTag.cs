using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 圈子标签：圈主给圈内推荐的内容分类用的标签
    /// A club's tag, which the owner puts on the items commended in the club.
    /// </summary>
    [Serializable]
    public class ClubTag
    {
        private int tagID = 0;
        public int TagID
        {
            get { return tagID; }
            set { tagID = value; }
        }

        private int clubID = 0;
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
        }

        private string tagName = string.Empty;
        public string TagName
        {
            get { return tagName; }
            set { tagName = value; }
        }

        private int itemCount = 0;
        /// <summary>
        /// 带这个标签的内容数
        /// How many items carry the tag.
        /// </summary>
        public int ItemCount
        {
            get { return itemCount; }
            set { itemCount = value; }
        }

        private DateTime createdDate = DateTime.Now;
        public DateTime CreatedDate
        {
            get { return createdDate; }
            set { createdDate = value; }
        }
    }
}
