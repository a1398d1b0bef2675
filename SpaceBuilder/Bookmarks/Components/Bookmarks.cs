/*
 * Provides the static business layer for bookmarks. Each write cleans user text, raises a Before
 * event, hands the change to the single BookmarkDataProvider instance, raises an After event, and
 * then evicts the WebCache entries that could now be stale. Each read builds a cache key and,
 * unless told to bypass or flush the cache, returns a cached object when one is present. Otherwise
 * it loads from the provider and caches the result for a multiple of WebCache.MinuteFactor.
 * Deleting a shared Bookmark first deletes every UserBookmark that references it, and each of
 * those also loses its user tag entries. The Remove helpers clear by pattern the keys the getters
 * write: "Bookmark:{id}-{tags}", "UserBookmark:{id}-{tags}" and the query CacheKey strings.
 */
using System;
using System.Web;

using TunyNet.Caching;
using TunyNet.Common;
using TunyNet.Data;
using TunyNet.Data.Utils;
using TunyNet.Utils;

using SpaceBuilder.Bookmarks.Providers;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 书签管理的业务逻辑类。
    /// </summary>
    public class Bookmarks
    {
        #region 创建，更新，删除，获取书签

        /// <summary>
        /// 创建用户书签
        /// </summary>
        public static void CreateUserBookmark(UserBookmark userBookmark)
        {
            // ConvertUserBookmarkForStorage changes the passed object in place, so after this
            // returns the caller's instance holds the stored form of Title, Brief and Comment, and
            // the events below see the converted text.
            userBookmark = ConvertUserBookmarkForStorage(userBookmark);

            // The Before event runs before anything is written, so an exception thrown from it
            // stops the create with nothing stored.
            BookmarkEvents.BeforeUserBookmarkChange(userBookmark, ObjectState.Create);

            BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
            dataProvider.CreateUpdateUserBookmark(userBookmark, DataProviderAction.Create);

            BookmarkEvents.AfterUserBookmarkChange(userBookmark, ObjectState.Create);

            // Only list pages matching this user's pattern are cleared here, whereas the update
            // path also evicts the single-item keys.
            RemoveUserBookmarksCache(userBookmark.UserID);
        }

        /// <summary>
        /// 更新用户书签
        /// </summary>
        public static void UpdateUserBookmark(UserBookmark userBookmark)
        {
            // Same in-place text conversion as on create; the object must already carry its
            // UserBookmarkID, BookmarkID and UserID, because all three are used to build the cache
            // keys below.
            userBookmark = ConvertUserBookmarkForStorage(userBookmark);

            BookmarkEvents.BeforeUserBookmarkChange(userBookmark, ObjectState.Update);

            BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
            dataProvider.CreateUpdateUserBookmark(userBookmark, DataProviderAction.Update);

            BookmarkEvents.AfterUserBookmarkChange(userBookmark, ObjectState.Update);


            // GetUserBookmark caches under "UserBookmark:{id}-True" and "UserBookmark:{id}-False";
            // removing by the "UserBookmark:{id}" pattern targets both, e.g. id 12 covers
            // "UserBookmark:12-True" and "UserBookmark:12-False".
            string key1 = String.Format("UserBookmark:{0}", userBookmark.UserBookmarkID);
            WebCache.RemoveByPattern(key1); // 移除缓存

            // The shared bookmark is evicted as well, so the next GetBookmark for this BookmarkID
            // reloads from the provider instead of returning a copy cached before the update.
            string key2 = String.Format("Bookmark:{0}", userBookmark.BookmarkID);
            WebCache.RemoveByPattern(key2); // 移除缓存

            RemoveUserBookmarksCache(userBookmark.UserID);
        }

        /// <summary>
        /// 删除用户书签
        /// </summary>
        public static void DeleteUserBookmark(int userID, int[] userBookmarkIDs)
        {
            // Each id goes through the single-id overload, so events, tag cleanup and cache
            // eviction run once per id; an empty array does nothing, and a null array throws when
            // Length is read.
            for (int i = 0; i < userBookmarkIDs.Length; i++)
            {
                DeleteUserBookmark(userID, userBookmarkIDs[i]);
            }
        }

        /// <summary>
        /// 删除用户书签
        /// </summary>
        public static void DeleteUserBookmark(int userID, int userBookmarkID)
        {
            // The record is read with tags through the cached path, so the events may receive a
            // copy cached within the last MinuteFactor period; an id with no record makes the
            // whole method do nothing.
            UserBookmark userBookmark = GetUserBookmark(userBookmarkID, true);
            if (null != userBookmark)
            {
                BookmarkEvents.BeforeUserBookmarkChange(userBookmark, ObjectState.Delete);

                BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
                dataProvider.DeleteUserBookmark(userBookmarkID);

                // The userID argument, not userBookmark.UserID, is what the tag cleanup and the
                // list cache eviction below use.
                BookmarkEvents.AfterUserBookmarkChange(userBookmark, ObjectState.Delete);

                //移除用户TAG相应项
                Tags.DeleteItemInUserTags(userID, TagType.Bookmark, userBookmarkID);

                // The "UserBookmark:{id}" entries are removed so a cached copy is not returned
                // after the delete.
                string key1 = String.Format("UserBookmark:{0}", userBookmarkID);
                WebCache.RemoveByPattern(key1); // 移除缓存

                RemoveUserBookmarksCache(userID);
            }
        }

        /// <summary>
        /// 根据Url判断指定用户是否已经存在该书签
        /// </summary>
        public static bool UrlIsExist(string bookmarkUrl, int userID)
        {
            // A pass-through with no caching, so every call reaches the provider.
            return BookmarkDataProvider.Instance().UrlIsExist(bookmarkUrl, userID);
        }

        /// <summary>
        /// 更新书签
        /// </summary>
        public static void UpdateBookmark(Bookmark bookmark)
        {
            BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
            // Only the "Bookmark:{id}" entries are evicted; cached user bookmarks and GetBookmarks
            // list pages keep their old data until they expire.
            dataProvider.UpdateBookmark(bookmark);

            string key2 = String.Format("Bookmark:{0}", bookmark.BookmarkID);
            WebCache.RemoveByPattern(key2); // 移除缓存
        }

        /// <summary>
        /// 删除书签
        /// </summary>
        /// <param name="bookmarkID">书签id</param>
        public static void DeleteBookmark(int bookmarkID)
        {
            // 先删除用户书签
            UserBookmarkQuery query = new UserBookmarkQuery();
            // All references to this bookmark are gathered in one pass: paging is ignored, private
            // ones are included through PrivateType.All, and tags are skipped because only the ids
            // are used.
            query.BookmarkID = bookmarkID;
            query.IgnorePaging = true; // 忽略分页参数
            query.IncludeTags = false;
            query.PrivateType = PrivateType.All;
            query.PageSize = ValueHelper.GetSafeSqlInt(Int32.MaxValue); ;
            // cacheable is false, so this query's cache key is removed and the fresh result is not
            // stored; a cached list that is out of date therefore cannot leave a reference
            // undeleted.
            PagingDataSet<UserBookmark> pagedList = GetUserBookmarks(query, false, false);
            // Deleting through DeleteUserBookmark runs the events, tag removal and cache eviction
            // for each reference while it still exists; the shared row is deleted only after this
            // loop finishes.
            foreach (UserBookmark userBookmark in pagedList.Records)
            {
                // 删除每个用户引用
                DeleteUserBookmark(userBookmark.UserID, userBookmark.UserBookmarkID);
            }


            // 再删除书签
            BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
            dataProvider.DeleteBookmark(bookmarkID);

            string key2 = String.Format("Bookmark:{0}", bookmarkID);
            WebCache.RemoveByPattern(key2); // 移除缓存

            // Every cached list matching "Bookmarks::" is dropped, since the deleted bookmark may
            // sit on any cached page.
            RemoveBookmarksCache();
        }

        /// <summary>
        /// 书签投票
        /// </summary>
        public static void Vote(BookmarkVote vote)
        {
            BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
            // Unlike the other writes there is no Before event: the provider stores the vote
            // first, and VoteBookmar is raised after it.
            dataProvider.Vote(vote);

            BookmarkEvents.VoteBookmar(vote);

            // Only the voting user's cached vote lists are cleared; cached Bookmark objects keep
            // their BackerCount and DissenterCount until they expire.
            RemoveUserVotesCache(vote.UserID);
        }

        /// <summary>
        /// 发贴
        /// </summary>
        public static void CreateComment(BookmarkComment comment)
        {
            // The comment text is converted in place, so afterwards the object passed in holds the
            // stored form.
            comment.Comment = Transforms.ConvertPlainTextForStorage(comment.Comment, true, true);

            BookmarkEvents.BeforeBookmarkCommentChange(comment, ObjectState.Create);

            BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
            dataProvider.CreateComment(comment);

            BookmarkEvents.AfterBookmarkCommentChange(comment, ObjectState.Create);

            // Passing -1 as userID means RemoveBookmarkCommentsCache takes its bookmark branch
            // whenever BookmarkID is above zero.
            RemoveBookmarkCommentsCache(comment.BookmarkID, -1);
        }

        /// <summary>
        /// 删除贴
        /// </summary>
        public static void DeleteComment(int commentID, int bookmarkID)
        {
            // Deleting a comment raises no events; afterwards only the comment caches for the
            // bookmark are cleared.
            BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
            dataProvider.DeleteComment(commentID, bookmarkID);

            RemoveBookmarkCommentsCache(bookmarkID, -1);
        }

        /// <summary>
        /// 检索一个书签
        /// </summary>
        public static Bookmark GetBookmark(int bookmarkID, bool includeTags)
        {
            return GetBookmark(bookmarkID, includeTags, true);
        }

        /// <summary>
        /// 检索一个书签
        /// </summary>
        /// 
        /// <param name="bookmarkID">书签ID</param>
        /// 
        /// <param name="includeTags">是否包含标签</param>
        /// <param name="cacheable">是否缓存(true)</param>
        public static Bookmark GetBookmark(int bookmarkID, bool includeTags, bool cacheable)
        {
            // includeTags is formatted as True or False, so bookmark 7 is cached under
            // "Bookmark:7-True" and "Bookmark:7-False" as two separate entries.
            string key = String.Format("Bookmark:{0}-{1}", bookmarkID, includeTags);

            Bookmark bookmark = null;
            // With cacheable false the cache is neither read nor written, and any existing entry
            // is left in place, unlike GetUserBookmark, which removes it.
            if (cacheable)
                bookmark = WebCache.Get(key) as Bookmark;

            if (null == bookmark)
            {
                BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
                // A null result is passed on to Insert as it is, and how the cache handles null
                // depends on WebCache. The includeTags value is part of the key, so tagged and
                // untagged copies are cached separately.
                bookmark = dataProvider.GetBookmark(bookmarkID, includeTags);

                if (cacheable)
                    WebCache.Insert(key, bookmark, WebCache.MinuteFactor * 2);
            }

            return bookmark;
        }

        /// <summary>
        /// 检索一个用户书签
        /// </summary>
        public static UserBookmark GetUserBookmark(int userBookmarkID, bool includeTags)
        {
            return GetUserBookmark(userBookmarkID, includeTags, true, false);
        }

        /// <summary>
        /// 检索一个用户书签
        /// </summary>
        /// 
        /// <param name="userBookmarkID">书签ID</param>
        /// <param name="includeTags">是否包含标签</param>
        /// <param name="cacheable">是否缓存(true)</param>
        /// <param name="flush">刷新缓存</param>
        public static UserBookmark GetUserBookmark(int userBookmarkID, bool includeTags, bool cacheable, bool flush)
        {
            string key = String.Format("UserBookmark:{0}-{1}", userBookmarkID, includeTags);

            // cacheable false or flush true removes the key before the lookup; flush true then
            // stores the freshly loaded copy, while cacheable false leaves no entry for this key.
            if (!cacheable || flush)
                WebCache.Remove(key);

            UserBookmark userBmk = WebCache.Get(key) as UserBookmark;

            if (null == userBmk)
            {
                BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
                userBmk = dataProvider.GetUserBookmark(userBookmarkID, includeTags);

                // A single user bookmark is cached for one MinuteFactor, half as long as a
                // bookmark or any list result in this class.
                if (cacheable)
                    WebCache.Insert(key, userBmk, WebCache.MinuteFactor);
            }

            return userBmk;
        }

        /// <summary>
        /// 检索书签
        /// </summary>
        public static PagingDataSet<Bookmark> GetBookmarks(BookmarkQuery query)
        {
            return GetBookmarks(query, true, false);
        }

        /// <summary>
        /// 检索书签
        /// </summary>
        /// 
        /// <param name="query">书签查询条件</param>
        /// <param name="cacheable">是否缓存(true)</param>
        /// <param name="flush">刷新缓存</param>
        public static PagingDataSet<Bookmark> GetBookmarks(BookmarkQuery query, bool cacheable, bool flush)
        {
            // The query object supplies its own CacheKey, so two queries with the same key share a
            // cached page even if they differ in fields the key leaves out.
            string key = query.CacheKey;

            if (!cacheable || flush)
                WebCache.Remove(key);

            PagingDataSet<Bookmark> pagedList = WebCache.Get(key) as PagingDataSet<Bookmark>;

            if (null == pagedList)
            {
                BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
                pagedList = dataProvider.GetBookmarks(query);

                if (cacheable)
                    WebCache.Insert(key, pagedList, WebCache.MinuteFactor * 2);
            }

            return pagedList;
        }

        /// <summary>
        /// 检索用户书签
        /// </summary>
        public static PagingDataSet<UserBookmark> GetUserBookmarks(UserBookmarkQuery query)
        {
            return GetUserBookmarks(query, true, false);
        }

        /// <summary>
        /// 检索用户书签
        /// </summary>
        /// 
        /// <param name="query">书签查询条件</param>
        /// <param name="cacheable">是否缓存(true)</param>
        /// <param name="flush">刷新缓存</param>
        public static PagingDataSet<UserBookmark> GetUserBookmarks(UserBookmarkQuery query, bool cacheable, bool flush)
        {
            // Same remove, look up, then load flow as GetBookmarks, keyed by the
            // UserBookmarkQuery's CacheKey.
            string key = query.CacheKey;

            if (!cacheable || flush)
                WebCache.Remove(key);

            PagingDataSet<UserBookmark> pagedList = WebCache.Get(key) as PagingDataSet<UserBookmark>;

            if (null == pagedList)
            {
                BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
                pagedList = dataProvider.GetUserBookmarks(query);

                if (cacheable)
                    WebCache.Insert(key, pagedList, WebCache.MinuteFactor * 2);
            }

            return pagedList;
        }

        /// <summary>
        /// 检索书签留言
        /// </summary>
        public static PagingDataSet<BookmarkComment> GetBookmarkComments(BookmarkCommentQuery query)
        {
            return GetBookmarkComments(query, true, false);
        }

        /// <summary>
        /// 检索书签留言
        /// </summary>
        /// 
        /// <param name="query">书签查询条件</param>
        /// <param name="cacheable">是否缓存(true)</param>
        /// <param name="flush">刷新缓存</param>
        public static PagingDataSet<BookmarkComment> GetBookmarkComments(BookmarkCommentQuery query, bool cacheable, bool flush)
        {
            string key = query.CacheKey;

            if (!cacheable || flush)
                WebCache.Remove(key);

            PagingDataSet<BookmarkComment> pagedList = WebCache.Get(key) as PagingDataSet<BookmarkComment>;

            if (null == pagedList)
            {
                BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
                pagedList = dataProvider.GetBookmarkComments(query);

                if (cacheable)
                    WebCache.Insert(key, pagedList, WebCache.MinuteFactor * 2);
            }

            return pagedList;
        }

        /// <summary>
        /// 检索书签投票
        /// </summary>
        public static PagingDataSet<BookmarkVote> GetBookmarkVotes(BookmarkVoteQuery query)
        {
            return GetBookmarkVotes(query, true, false);
        }

        /// <summary>
        /// 检索书签投票
        /// </summary>
        /// 
        /// <param name="query">书签查询条件</param>
        /// <param name="cacheable">是否缓存(true)</param>
        /// <param name="flush">刷新缓存</param>
        public static PagingDataSet<BookmarkVote> GetBookmarkVotes(BookmarkVoteQuery query, bool cacheable, bool flush)
        {
            string key = query.CacheKey;

            if (!cacheable || flush)
                WebCache.Remove(key);

            PagingDataSet<BookmarkVote> pagedList = WebCache.Get(key) as PagingDataSet<BookmarkVote>;

            if (null == pagedList)
            {
                BookmarkDataProvider dataProvider = BookmarkDataProvider.Instance();
                pagedList = dataProvider.GetBookmarkVotes(query);

                if (cacheable)
                    WebCache.Insert(key, pagedList, WebCache.MinuteFactor * 2);
            }

            return pagedList;
        }

        #endregion 

        /// <summary>
        /// 移除用户书签页缓存
        /// </summary>
        public static void RemoveUserBookmarksCache(int userID)
        {
            // For user 7 the pattern is "UserBookmarks::UserID:7"; it reaches only cached lists
            // whose CacheKey text matches it.
            string key = String.Format("UserBookmarks::UserID:{0}", userID);
            WebCache.RemoveByPattern(key);
        }

        /// <summary>
        /// 移除书签页缓存
        /// </summary>
        public static void RemoveBookmarksCache()
        {
            string key = "Bookmarks::";
            WebCache.RemoveByPattern(key);
        }

        /// <summary>
        /// 移除用户投票缓存
        /// </summary>
        public static void RemoveUserVotesCache(int userID)
        {
            // For user 7 the pattern is "UserBookmarkVotes::UserID:7", cleared after that user
            // votes.
            string key = String.Format("UserBookmarkVotes::UserID:{0}", userID);
            WebCache.RemoveByPattern(key);
        }

        /// <summary>
        /// 移除帖子缓存
        /// </summary>
        public static void RemoveBookmarkCommentsCache(int bookmarkID, int userID)
        {
            // bookmarkID takes priority: bookmark 5 gives "UserBookmarks::BookmarkID:5", while
            // bookmarkID 0 with user 9 gives "UserBookmarks::BookmarkID:-1-UserID:9"; if neither
            // is above zero the key stays empty.
            string key = String.Empty;
            if (bookmarkID > 0)
                key = String.Format("UserBookmarks::BookmarkID:{0}", bookmarkID);
            else if (userID > 0)
                key = String.Format("UserBookmarks::BookmarkID:{0}-UserID:{1}", -1, userID);

            WebCache.RemoveByPattern(key); // 移除缓存
        }

        /// <summary>
        /// Title uses the single-argument conversion while Brief and Comment pass true, true; the
        /// same instance is modified and returned.
        /// </summary>
        private static UserBookmark ConvertUserBookmarkForStorage(UserBookmark userBookmark)
        {
            userBookmark.Title = Transforms.ConvertPlainTextForStorage(userBookmark.Title);
            userBookmark.Brief = Transforms.ConvertPlainTextForStorage(userBookmark.Brief, true, true);
            userBookmark.Comment = Transforms.ConvertPlainTextForStorage(userBookmark.Comment, true, true);

            return userBookmark;
        }

        /// <summary>
        /// Turns the stored Title, Brief and Comment back into editable text on the same instance;
        /// when the edited object is saved, Create and Update convert them to storage form again.
        /// </summary>
        public static UserBookmark ConvertUserBookmarkForEdit(UserBookmark userBookmark)
        {
            userBookmark.Title = Transforms.ConvertPlainTextForEdit(userBookmark.Title);
            userBookmark.Brief = Transforms.ConvertPlainTextForEdit(userBookmark.Brief);
            userBookmark.Comment = Transforms.ConvertPlainTextForEdit(userBookmark.Comment);

            return userBookmark;
        }
    }
}
