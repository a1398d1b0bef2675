/*
 * A plain data holder for one member's vote on a bookmark: which bookmark, who voted, whether the
 * vote is for or against, and when. It is the object passed to the VoteBookmark event through
 * BookmarkEvents. Properties only read and write fields.
 */
using System;
using TunyNet.Caching;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 链接评价
    /// </summary>
    public class BookmarkVote
    {
        private int voteID;
        private int bookmarkID;
        private int userID;
        private string author = string.Empty;
        /// <summary>
        /// Defaults to false, so a new vote counts as an oppose vote until IsBacker is set.
        /// </summary>
        private bool isBacker;
        /// <summary>
        /// Holds DateTime.MinValue until assigned.
        /// </summary>
        private DateTime createDate;

        /// <summary>
        /// 编号
        /// </summary>
        public int VoteID
        {
            get { return voteID; }
            set { voteID = value; }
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
        /// 是否支持
        /// </summary>
        public bool IsBacker
        {
            get { return isBacker; }
            set { isBacker = value; }
        }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
    }
}
