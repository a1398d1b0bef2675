/*
 * A plain data holder for one comment on a bookmark. It links to the bookmark by BookmarkID and to
 * the author by UserID and Author, and carries the text, the creation time and the support and
 * oppose counts. Properties only read and write fields.
 */
using System;

using TunyNet.Utils;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 链接评论
    /// </summary>
    public class BookmarkComment
    {
        private int commentID;
        private int bookmarkID;
        private int userID;
        /// <summary>
        /// Author has no initializer, so it is null until assigned, while Comment starts as an
        /// empty string.
        /// </summary>
        private string author;
        private string comment = string.Empty;
        /// <summary>
        /// The vote counts start at 0 and are not range checked.
        /// </summary>
        private int backerCount = 0;
        private int dissenterCount = 0;
        /// <summary>
        /// Holds DateTime.MinValue until assigned.
        /// </summary>
        private DateTime createDate;

        /// <summary>
        /// 编号
        /// </summary>
        public int CommentID
        {
            get { return commentID; }
            set { commentID = value; }
        }

        /// <summary>
        /// 链接ID
        /// </summary>
        public int BookmarkID
        {
            get { return bookmarkID; }
            set { bookmarkID = value; }
        }

        /// <summary>
        /// 会员ID
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        /// <summary>
        /// 会员名
        /// </summary>
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        /// <summary>
        /// 评论内容
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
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
    }
}
