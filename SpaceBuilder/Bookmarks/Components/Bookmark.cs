/*
 * Holds one shared bookmark record: its URL and descriptive text, the member who saved it, its
 * privacy flag and category, and counters for saves, hits, comments and votes. Every property
 * reads and writes a private field with no checks. The only logic is the Tags getter, which
 * creates an empty list on first read so callers can add tags without checking for null. The field
 * initializers set the values a new object starts with.
 */
using System;
using System.Collections.Generic;

using TunyNet.Utils;

using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 链接
    /// </summary>
    public class Bookmark
    {
        /// <summary>
        /// bookmarkID and userID have no initializer, so they are 0 until assigned. bookmarkUrl is
        /// null until assigned, unlike the text fields below.
        /// </summary>
        private int bookmarkID;
        private string bookmarkUrl;
        private int userID;
        private DateTime createDate;
        /// <summary>
        /// Text fields start as an empty string rather than null, so callers can use them without a
        /// null check.
        /// </summary>
        private string title = string.Empty;
        private string thumbnail = string.Empty;
        private string brief = string.Empty;
        private bool isPrivate = false;
        /// <summary>
        /// A new bookmark is in the Article category until another category is assigned.
        /// </summary>
        private BookmarkCategory category = BookmarkCategory.Article;
        private string author = string.Empty;
        /// <summary>
        /// Starts at 1 rather than 0, so a newly built object reports one save.
        /// </summary>
        private int userCount = 1;
        /// <summary>
        /// The hit, comment and vote counters start at 0. Their setters accept any int, including
        /// negatives.
        /// </summary>
        private int hitTimes = 0;
        private int dayHitTimes = 0;
        private int weekHitTimes = 0;
        private int commentCount = 0;
        private int backerCount = 0;
        private int dissenterCount = 0;
        /// <summary>
        /// Stays null until Tags is read or assigned.
        /// </summary>
        private List<UserTag> tags = null;

        /// <summary>
        /// 编号
        /// </summary>
        public int BookmarkID
        {
            get { return bookmarkID; }
            set { bookmarkID = value;  }
        }

        /// <summary>
        /// 链接
        /// </summary>
        public string BookmarkUrl 
        {
            get { return bookmarkUrl;  } 
            set { bookmarkUrl = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 图像
        /// </summary>
        public string Thumbnail
        {
            get { return thumbnail; }
            set { thumbnail = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Brief
        {
            get { return brief; }
            set { brief = value; }
        }

        /// <summary>
        /// 是否私有
        /// </summary>
        public bool IsPrivate
        {
            get { return isPrivate; }
            set { isPrivate = value; }
        }

        /// <summary>
        /// 分类 
        /// </summary>
        public BookmarkCategory Category
        {
            get { return category; }
            set { category = value; }
        }
        /// <summary>
        /// 收藏者ID
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        /// <summary>
        /// 发起添加会员名
        /// </summary>
        public string Author
        {
            get { return author; }
            set { author = value; }
        }


        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// 被人收藏的次数
        /// </summary>
        public int UserCount
        {
            get { return userCount; }
            set { userCount = value; }
        }

        /// <summary>
        /// 总的点击次数
        /// </summary>
        public int HitTimes
        {
            get { return hitTimes; }
            set { hitTimes = value; }
        }

        /// <summary>
        /// 当天的点击次数
        /// </summary>
        public int DayHitTimes
        {
            get { return dayHitTimes; }
            set { dayHitTimes = value; }
        }

        /// <summary>
        /// 当周的点击次数
        /// </summary>
        public int WeekHitTimes
        {
            get { return weekHitTimes; }
            set { weekHitTimes = value; }
        }

        /// <summary>
        /// 评论总数
        /// </summary>
        public int CommentCount
        {
            get { return commentCount; }
            set { commentCount = value; }
        }

        /// <summary>
        /// 支持的人数
        /// </summary>
        public int BackerCount
        {
            get { return backerCount; }
            set { backerCount = value; }
        }

        /// <summary>
        /// 反对的人数
        /// </summary>
        public int DissenterCount 
        {
            get { return dissenterCount; }
            set { dissenterCount = value; }
        }
        /// <summary>
        /// Lazily created tag list: reading this property always returns a list and never null.
        /// </summary>
        public List<UserTag> Tags
        {
            get { 
                // If null is assigned through the setter, the next read creates a fresh empty list
                // here.
                if (tags == null)
                    tags = new List<UserTag>();
                return tags; 
            }

            set { tags = value; }
        }
    }
}
