using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户标签：用户给自己的内容分类的标签
    /// A user's tag, which the user puts on his own items.
    /// </summary>
    [Serializable]
    public class UserTag
    {
        private int tagID;
        public int TagID
        {
            get { return tagID; }
            set { tagID = value; }
        }

        private int userID;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private string tagName = string.Empty;
        public string TagName
        {
            get { return tagName; }
            set { tagName = value; }
        }

        private TagType tagType;
        public TagType TagType
        {
            get { return tagType; }
            set { tagType = value; }
        }

        private int itemCount;
        /// <summary>
        /// 带这个标签的内容数
        /// How many items carry the tag.
        /// </summary>
        public int ItemCount
        {
            get { return itemCount; }
            set { itemCount = value; }
        }
    }
}
