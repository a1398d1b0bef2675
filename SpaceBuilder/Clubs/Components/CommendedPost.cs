using System;
using System.Collections.Generic;
using TunyNet.Caching;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Providers;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 推荐到圈子的内容（文章、网摘、文件、图片），可以带圈子标签
    /// An item (an article, a bookmark, a file or a picture) commended to a club, with the club's
    /// tags it may carry.
    /// </summary>
    [Serializable]
    public class CommendedPost
    {
        #region 属性 Properties

        private int commendID = 0;
        public int CommendID
        {
            get { return commendID; }
            set { commendID = value; }
        }

        private int clubID = 0;
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
        }

        private ApplicationType applicationType = ApplicationType.Article;
        public ApplicationType ApplicationType
        {
            get { return applicationType; }
            set { applicationType = value; }
        }

        private int postID = 0;
        public int PostID
        {
            get { return postID; }
            set { postID = value; }
        }

        private int sectionID = 0;
        /// <summary>
        /// 内容所在的博客、相册或文件夹
        /// The blog, gallery or file gallery the item is in.
        /// </summary>
        public int SectionID
        {
            get { return sectionID; }
            set { sectionID = value; }
        }

        private string subject = string.Empty;
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        private int authorUserID = 0;
        public int AuthorUserID
        {
            get { return authorUserID; }
            set { authorUserID = value; }
        }

        private string author = string.Empty;
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        private int commenderUserID = 0;
        public int CommenderUserID
        {
            get { return commenderUserID; }
            set { commenderUserID = value; }
        }

        private string commender = string.Empty;
        public string Commender
        {
            get { return commender; }
            set { commender = value; }
        }

        private DateTime commendedDate = DateTime.Now;
        public DateTime CommendedDate
        {
            get { return commendedDate; }
            set { commendedDate = value; }
        }

        private List<ClubTag> tags = new List<ClubTag>();
        /// <summary>
        /// 内容带的圈子标签（查询时 IncludeTags 才读取）
        /// The club's tags on the item, read when the query asks IncludeTags.
        /// </summary>
        public List<ClubTag> Tags
        {
            get { return tags; }
            set { tags = value; }
        }

        #endregion
    }

    /// <summary>
    /// 推荐到圈子的内容的查询条件
    /// The conditions of a list of items commended to a club.
    /// </summary>
    public class CommendedPostQuery
    {
        public int ClubID = -1;
        public ApplicationType ApplicationType = ApplicationType.Article;
        /// <summary>
        /// 只列带这个圈子标签的（不大于0时不限）
        /// Only those with this club tag; any when not above 0.
        /// </summary>
        public int TagID = -1;
        public bool IncludeTags = false;
        public int PageIndex = 0;
        public int PageSize = 20;
    }

    /// <summary>
    /// 推荐到圈子的内容的业务逻辑
    /// Items commended to clubs.
    /// </summary>
    public static class CommendedPosts
    {
        private static readonly string CacheKeyPrefix = "CommendedPosts::ClubID:{0}-ApplicationType:{1}";

        /// <summary>
        /// 一页推荐到圈子的内容，最近推荐的在前
        /// A page of the items commended to the club, the latest first.
        /// </summary>
        public static PagingDataSet<CommendedPost> GetCommendedPosts(CommendedPostQuery query)
        {
            return ClubDataProvider.Instance().GetCommendedPosts(query);
        }

        /// <summary>
        /// 推荐内容到圈子，新的ID写入 post.CommendID
        /// Commends the item to the club; its new ID goes to post.CommendID.
        /// </summary>
        public static void CreateCommendedPost(CommendedPost post, int[] tagIDs)
        {
            post.CommendID = ClubDataProvider.Instance().CreateCommendedPost(post, tagIDs);
            RemoveCommendedPostsCache(post.ClubID, post.ApplicationType);
        }

        /// <summary>
        /// 取消这类内容中的这些推荐
        /// Cancels these commendations of items of this type.
        /// </summary>
        public static void CancelCommendedPostsByClub(ApplicationType applicationType, int[] commendIDs)
        {
            ClubDataProvider.Instance().DeleteCommendedPosts(applicationType, commendIDs);
        }

        /// <summary>
        /// 清除圈子这类推荐内容的缓存
        /// Drops the cached commended items of this type in the club.
        /// </summary>
        public static void RemoveCommendedPostsCache(int clubID, ApplicationType applicationType)
        {
            WebCache.RemoveByPattern(string.Format(CacheKeyPrefix, clubID, (int)applicationType));
        }
    }
}
