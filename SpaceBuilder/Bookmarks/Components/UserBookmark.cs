/*
 * Holds one member's saved copy of a bookmark: its own URL, text, category, privacy flag, rating
 * and comment, plus an optional reference to the shared Bookmark it belongs to through BookmarkID.
 * Properties only read and write fields, with no checks. Nothing keeps this object's fields in
 * step with those of the linked Bookmark. The collections are untyped ArrayLists that start as
 * null.
 */
using System;
using System.ComponentModel;
using System.Collections;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    ///  个人收藏的链接
    /// </summary>
    public class UserBookmark
    {
        private int userBookmarkID;
        /// <summary>
        /// Links to the shared bookmark. Nothing checks it against bookmark.BookmarkID.
        /// </summary>
        private int bookmarkID;
        private string bookmarkUrl;
        private string title = string.Empty;
        private string thumbnail = string.Empty;
        private string brief = string.Empty;
        private bool isPrivate = false;
        private BookmarkCategory category = BookmarkCategory.Article;
        private int userID;
        private string author = string.Empty;
        /// <summary>
        /// Starts at 0. Any int is accepted.
        /// </summary>
        private int rate = 0;
        private DateTime createDate;
        /// <summary>
        /// The member's own comment text as a single string. This is separate from the Comments
        /// collection below.
        /// </summary>
        private string comment = string.Empty;
        /// <summary>
        /// Both lists stay null until assigned, and their getters do not create them, unlike
        /// Bookmark.Tags. Callers must check for null before iterating, and must cast the elements
        /// because ArrayList is untyped.
        /// </summary>
        private ArrayList comments = null;
        private ArrayList tags = null;
        private Bookmark bookmark = null;

        /// <summary>
        /// 自动编号
        /// </summary>
        public int UserBookmarkID
        {
            get { return userBookmarkID; }
            set { userBookmarkID = value; }
        }

	    /// <summary>
	    /// 书签ID
	    /// </summary>
	    public int BookmarkID
	    {
		    get { return bookmarkID; }
		    set { bookmarkID = value; }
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
        /// 评价
        /// </summary>
        public int Rate
        {
            get { return rate; }
            set { rate = value; }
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
        /// 评论
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// 评论
        /// </summary>
        public ArrayList Comments
        {
            // Returns null when nothing has been assigned.
            get { return comments; }
            set { comments = value; }
        }

        /// <summary>
        /// 标签
        /// </summary>
        public ArrayList Tags 
        {
            // Returns null when nothing has been assigned; no empty list is created here.
            get { return tags; }
            set { tags = value; }
        }

        /// <summary>
        /// 关联的书签
        /// </summary>
        public Bookmark Bookmark
        {
            // Assigning a Bookmark does not copy its values into this object's own fields.
            get { return bookmark; }
            set { bookmark = value; }
        }
    }
}
