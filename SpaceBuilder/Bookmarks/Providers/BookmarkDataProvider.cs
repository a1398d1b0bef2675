/*
 * Defines the abstract data layer for bookmarks and a default instance of it shared by the whole
 * application domain. The static constructor reads the "BookmarkDataProvider" entry from
 * GlobalConfig and creates the configured subclass once, and Instance() hands that object to the
 * business layer. Concrete providers implement the abstract create, delete, vote and query
 * members. They can use the static Populate helpers to map a data reader row onto Bookmark,
 * UserBookmark, BookmarkComment and BookmarkVote objects.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using TunyNet.Caching;
using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data;
using TunyNet.Data.Utils;

using SpaceBuilder.Bookmarks.Components;

namespace SpaceBuilder.Bookmarks.Providers
{
    /// <summary>
    /// 书签外接程序的数据层基类，所有的数据程序必须派生于此类
    /// </summary>
    public abstract class BookmarkDataProvider
    {

        // 静态初始化
        public static readonly string BookmarkDataProviderName;
        /// <summary>
        /// Assigned only from the static constructor's call to
        /// CreateDefaultArticleFavoriteProvider; every call to Instance() returns this same object.
        /// </summary>
        private static BookmarkDataProvider _defaultInstance;

        /// <summary>
        /// Runs once per application domain, before the class is first used; if creating the
        /// provider throws, the type fails to initialize and every later use of
        /// BookmarkDataProvider throws a TypeInitializationException.
        /// </summary>
        static BookmarkDataProvider()
        {
            BookmarkDataProviderName = "BookmarkDataProvider";
            _defaultInstance = null;
            CreateDefaultArticleFavoriteProvider();
        }

        /// <summary>
        /// 返回数据层的单实例
        /// </summary>
        /// <returns>继承于BookmarkDataProvider的类型</returns>
        public static BookmarkDataProvider Instance()
        {
            // Returns null if the configured object could not be cast to BookmarkDataProvider, and
            // the Bookmarks methods then throw a NullReferenceException on their first provider
            // call.
            return BookmarkDataProvider._defaultInstance;
        }

        /// <summary>
        /// 返回数据层的单例
        /// </summary>
        /// <param name="dataProvider">程序集的参数配置对象</param>
        /// <returns>继承于BookmarkDataProvider的类型</returns>
        public static BookmarkDataProvider Instance(Provider dataProvider)
        {
            // This overload does not touch the default instance: it caches providers in WebCache
            // under the Provider's Name, so repeated calls with the same configuration entry reuse
            // one object while it stays cached.
            BookmarkDataProvider provider = WebCache.Get(dataProvider.Name) as BookmarkDataProvider;
            if (null == provider)
            {
                // The as cast yields null if the invoked object is not a BookmarkDataProvider, and
                // that null is what gets passed to WebCache.Max.
                provider = DataProviders.Invoke(dataProvider) as BookmarkDataProvider;
                WebCache.Max(dataProvider.Name, provider);
            }

            return provider;
        }

        private static void CreateDefaultArticleFavoriteProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            // The Providers collection is looked up by BookmarkDataProviderName, so the
            // configuration must hold an entry under exactly that name.
            Provider dataProvider = (Provider)config.Providers[BookmarkDataProviderName];
            // CreateInstance builds the object directly, without the WebCache lookup that
            // Instance(Provider) uses.
            BookmarkDataProvider._defaultInstance = DataProviders.CreateInstance(dataProvider) as BookmarkDataProvider;
        }

        /// <summary>
        /// 将一个 IDataReader接口对象转换成Bookmark对象
        /// </summary>
        /// <param name="dr">System.Data.IDataReader</param>
        /// <returns>Bookmark</returns>
        public static Bookmark PopulateBookmarkFromIDataReader(IDataReader dr)
        {
            Bookmark bm = new Bookmark();
            // Every column read here must be present in the row; Convert.ToInt32, ToBoolean and
            // ToDateTime throw on a DBNull value, while Convert.ToString turns DBNull into an
            // empty string.
            bm.BookmarkID = Convert.ToInt32(dr["BookmarkID"]);
            bm.BookmarkUrl = Convert.ToString(dr["BookmarkUrl"]);
            bm.Title = Convert.ToString(dr["Title"]);
            bm.Thumbnail = Convert.ToString(dr["Thumbnail"]);
            bm.Brief = Convert.ToString(dr["Brief"]);
            bm.IsPrivate = Convert.ToBoolean(dr["IsPrivate"]);
            // CategoryID is cast to BookmarkCategory without a range check, so any integer becomes
            // the category, including one with no named member.
            bm.Category = (BookmarkCategory)Convert.ToInt32(dr["CategoryID"]);
            bm.UserID = Convert.ToInt32(dr["UserID"]);
            bm.Author = Convert.ToString(dr["Author"]);
            bm.CreateDate = Convert.ToDateTime(dr["CreateDate"]);
            bm.UserCount = Convert.ToInt32(dr["UserCount"]);
            bm.HitTimes = Convert.ToInt32(dr["HitTimes"]);
            bm.DayHitTimes = Convert.ToInt32(dr["DayHitTimes"]);
            bm.WeekHitTimes = Convert.ToInt32(dr["WeekHitTimes"]);
            bm.CommentCount = Convert.ToInt32(dr["CommentCount"]);
            bm.BackerCount = Convert.ToInt32(dr["BackerCount"]);
            bm.DissenterCount = Convert.ToInt32(dr["DissenterCount"]);

            return bm;
        }

        /// <summary>
        /// 将一个 IDataReader接口对象转换成UserBookmark对象
        /// </summary>
        /// <param name="dr">System.Data.IDataReader</param>
        /// <returns>UserBookmark</returns>
        public static UserBookmark PopulateUserBookmarkFromIDataReader(IDataReader dr)
        {
            UserBookmark ubm = new UserBookmark();
            // The same DBNull rules apply: the ID, user, category, flag, rate and date columns
            // must hold values, while the text columns may be null and become empty strings.
            ubm.UserBookmarkID = Convert.ToInt32(dr["UserBookmarkID"]);
            ubm.BookmarkID = Convert.ToInt32(dr["BookmarkID"]);
            ubm.BookmarkUrl = Convert.ToString(dr["BookmarkUrl"]);
            ubm.UserID = Convert.ToInt32(dr["UserID"]);
            ubm.Author = Convert.ToString(dr["Author"]);
            ubm.Title = Convert.ToString(dr["Title"]);
            ubm.Thumbnail = Convert.ToString(dr["Thumbnail"]);
            ubm.Brief = Convert.ToString(dr["Brief"]);
            ubm.Comment = Convert.ToString(dr["Comment"]);
            ubm.Category = (BookmarkCategory)Convert.ToInt32(dr["CategoryID"]);
            ubm.IsPrivate = Convert.ToBoolean(dr["IsPrivate"]);
            ubm.Rate = Convert.ToInt32(dr["Rate"]);
            ubm.CreateDate = Convert.ToDateTime(dr["CreateDate"]);

            // If the row lacks the counter columns or holds DBNull in them, the exception is
            // swallowed, the partly filled Bookmark is discarded and ubm.Bookmark is not assigned
            // here.
            try
            {
                // This nested Bookmark carries only the counters; its ID, URL and title are not
                // filled in, and those values are read onto the UserBookmark itself above.
                Bookmark bm = new Bookmark();
                bm.UserCount = Convert.ToInt32(dr["UserCount"]);
                bm.HitTimes = Convert.ToInt32(dr["HitTimes"]);
                bm.DayHitTimes = Convert.ToInt32(dr["DayHitTimes"]);
                bm.WeekHitTimes = Convert.ToInt32(dr["WeekHitTimes"]);
                bm.CommentCount = Convert.ToInt32(dr["CommentCount"]);
                bm.BackerCount = Convert.ToInt32(dr["BackerCount"]);
                bm.DissenterCount = Convert.ToInt32(dr["DissenterCount"]);

                ubm.Bookmark = bm;
            }
            catch { }

            return ubm;
        }

        /// <summary>
        /// 将一个 IDataReader接口对象转换成BookmarkComment对象
        /// </summary>
        /// <param name="dr">System.Data.IDataReader</param>
        /// <returns>BookmarkComment</returns>
        public static BookmarkComment PopulateBookmarkCommentFromIDataReader(IDataReader dr)
        {
            BookmarkComment comment = new BookmarkComment();
            // Same rules as the other mappers: a DBNull in an ID, count or date column throws,
            // while a null Author or Comment becomes an empty string.
            comment.CommentID = Convert.ToInt32(dr["CommentID"]);
            comment.BookmarkID = Convert.ToInt32(dr["BookmarkID"]);
            comment.UserID = Convert.ToInt32(dr["UserID"]);
            comment.Author = Convert.ToString(dr["Author"]);
            comment.Comment = Convert.ToString(dr["Comment"]);
            comment.CreateDate = Convert.ToDateTime(dr["CreateDate"]);
            comment.BackerCount = Convert.ToInt32(dr["BackerCount"]);
            comment.DissenterCount = Convert.ToInt32(dr["DissenterCount"]);

            return comment;
        }

        /// <summary>
        /// 将一个 IDataReader接口对象转换成BookmarkVote对象
        /// </summary>
        /// <param name="dr">System.Data.IDataReader</param>
        /// <returns>BookmarkVote</returns>
        public static BookmarkVote PopulateBookmarkVoteFromIDataReader(IDataReader dr)
        {
            BookmarkVote vote = new BookmarkVote();
            vote.VoteID = Convert.ToInt32(dr["VoteID"]);
            vote.BookmarkID = Convert.ToInt32(dr["BookmarkID"]);
            vote.UserID = Convert.ToInt32(dr["UserID"]);
            vote.Author = Convert.ToString(dr["Author"]);
            // Convert.ToBoolean maps a numeric value to true when it is nonzero, and throws on
            // DBNull.
            vote.IsBacker = Convert.ToBoolean(dr["IsBacker"]);
            vote.CreateDate = Convert.ToDateTime(dr["CreateDate"]);

            return vote;
        }

        #region 抽象方法

        /// <summary>
        /// 创建或者更新用户书签
        /// </summary>
        /// <param name="userBookmark">UserBookmark</param>
        /// <param name="action">DataProviderAction</param>
        public abstract void CreateUpdateUserBookmark(UserBookmark userBookmark, DataProviderAction action);

        /// <summary>
        /// 删除用户书签
        /// </summary>
        /// <param name="userBookmarkID">int</param>
        public abstract void DeleteUserBookmark(int userBookmarkID);

        /// <summary>
        /// 更新书签
        /// </summary>
        /// <param name="bookmark">Bookmark</param>
        public abstract void UpdateBookmark(Bookmark bookmark);

        /// <summary>
        /// 删除书签
        /// </summary>
        /// <param name="bookmarkID">int</param>
        public abstract void DeleteBookmark(int bookmarkID);

        /// <summary>
        /// 根据公布的Url判断 指定用户是否已经存在该书签
        /// </summary>
        /// <param name="bookmarkUrl">String</param>
        /// <param name="userID">Int</param>
        public abstract bool UrlIsExist(string bookmarkUrl, int userID);

        /// <summary>
        /// 创建书签帖子
        /// </summary>
        /// <param name="comment">BookmarkComment</param>
        public abstract void CreateComment(BookmarkComment comment);

        /// <summary>
        /// 删除书签帖子
        /// </summary>
        /// <param name="commentID">int</param>
        /// <param name="bookmarkID">int</param>
        public abstract void DeleteComment(int commentID, int bookmarkID);

        /// <summary>
        /// 投票
        /// </summary>
        /// <param name="vote">BookmarkVote</param>
        public abstract void Vote(BookmarkVote vote);

        /// <summary>
        /// 获取一个书签信息
        /// </summary>
        /// <param name="bookmarkID">Int</param>
        /// <param name="includeTags">是否包含标签</param>
        public abstract Bookmark GetBookmark(int bookmarkID, bool includeTags);

        /// <summary>
        /// 获取一个用户书签信息
        /// </summary>
        /// <param name="userBookmarkID">Int</param>
        /// <param name="includeTags">是否包含标签</param>
        public abstract UserBookmark GetUserBookmark(int userBookmarkID, bool includeTags);

        /// <summary>
        /// 获取书签集合
        /// </summary>
        /// <param name="query">BookmarkQuery</param>
        public abstract PagingDataSet<Bookmark> GetBookmarks(BookmarkQuery query);

        /// <summary>
        /// 获取书签帖子的集合
        /// </summary>
        /// <param name="query">BookmarkCommentQuery</param>
        public abstract PagingDataSet<BookmarkComment> GetBookmarkComments(BookmarkCommentQuery query);

        /// <summary>
        /// 获取书签投票集合
        /// </summary>
        /// <param name="query">BookmarkVoteQuery</param>
        public abstract PagingDataSet<BookmarkVote> GetBookmarkVotes(BookmarkVoteQuery query);

        /// <summary>
        /// 获取用户书签的集合
        /// </summary>
        /// <param name="query">UserBookmarkQuery</param>
        public abstract PagingDataSet<UserBookmark> GetUserBookmarks(UserBookmarkQuery query);

        #endregion
    }
}
