/*
 * Holds one post category as a plain data object: its ID, the section and application it belongs
 * to, a name and description, a parent ID, an enabled flag, dates, a thread count, and the
 * featured post as both an ID and an object. PostCategories hands these objects out. When asked to
 * use the cache, it caches them by application type, section ID and lower-cased name.
 * CreateCategory writes the data provider's new ID back into CategoryID.
 */
using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子的分类（例如文件库的分类、相册的相簿），属于一个版块
    /// A category of posts (a file gallery's category, a photo gallery's album), in one section.
    /// </summary>
    [Serializable]
    public class PostCategory
    {
        #region 属性 Properties

        /// <summary>
        /// Stays 0 until PostCategories.CreateCategory stores the ID that the data provider
        /// returns.
        /// </summary>
        private int categoryID = 0;
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        private int sectionID = 0;
        public int SectionID
        {
            get { return sectionID; }
            set { sectionID = value; }
        }

        private ApplicationType applicationType = ApplicationType.Unknown;
        public ApplicationType ApplicationType
        {
            get { return applicationType; }
            set { applicationType = value; }
        }

        /// <summary>
        /// PostCategories calls ToLower on this name to build its cache key, so it must not be null
        /// there; the empty default passes.
        /// </summary>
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

        private int parentID = 0;
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }

        private bool isEnabled = true;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        private DateTime createDate = DateTime.Now;
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        private int totalThreads = 0;
        /// <summary>
        /// 分类中的主题数
        /// How many threads the category holds.
        /// </summary>
        public int TotalThreads
        {
            get { return totalThreads; }
            set { totalThreads = value; }
        }

        private DateTime mostRecentPostDate = DateTime.MinValue;
        public DateTime MostRecentPostDate
        {
            get { return mostRecentPostDate; }
            set { mostRecentPostDate = value; }
        }

        private int featuredPostID = -1;
        /// <summary>
        /// 分类的代表帖子（例如相簿封面），没有时为 -1
        /// The post that stands for the category (an album's cover, say); -1 for none.
        /// </summary>
        public int FeaturedPostID
        {
            get { return featuredPostID; }
            set { featuredPostID = value; }
        }

        /// <summary>
        /// Only IDs above zero count, so both the -1 default and 0 give false; FeaturedPostID 12
        /// gives true.
        /// </summary>
        public bool HasFeaturedPost
        {
            get { return featuredPostID > 0; }
        }

        /// <summary>
        /// FeaturedPost and FeaturedPostID are separate fields, and setting one leaves the other
        /// unchanged. HasFeaturedPost can therefore be true while FeaturedPost is still null.
        /// </summary>
        private Post featuredPost = null;
        /// <summary>
        /// 代表帖子，由使用者读取后设置
        /// The featured post, set by whoever reads it.
        /// </summary>
        public Post FeaturedPost
        {
            get { return featuredPost; }
            set { featuredPost = value; }
        }

        #endregion
    }
}
