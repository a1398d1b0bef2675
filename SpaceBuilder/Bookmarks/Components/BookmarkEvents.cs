/*
 * Static entry points that the rest of the bookmark code calls to raise bookmark, comment and vote
 * events. Each method gets the shared manager from BookmarkEventManager.Instance(), which builds
 * it and its modules on first use, and forwards the object to the matching Execute method. The
 * Before and After methods feed separate handler lists in the manager.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 书签模块事件发布类
    /// </summary>
    public class BookmarkEvents
    {
        /// <summary>
        /// 私有构造函数
        /// </summary>
        private BookmarkEvents()
        {

        }

        /// <summary>
        /// 链接对象新增/修改前触发
        /// </summary>
        /// <param name="userBookmark">链接对象</param>
        /// <param name="state">指示对象创建状态</param>
        public static void BeforeUserBookmarkChange(UserBookmark userBookmark, ObjectState state)
        {
            // On the first event raised, this Instance() call also loads the module configuration.
            // A bad module entry therefore surfaces as an exception from this call.
            BookmarkEventManager.Instance().ExecuteBeforUserBookmarkChangeEvents(userBookmark, state);
        }

        /// <summary>
        /// 链接对象新增/修改后触发
        /// </summary>
        /// <param name="userBookmark">链接对象</param>
        /// <param name="state">指示对象创建状态</param>
        public static void AfterUserBookmarkChange(UserBookmark userBookmark, ObjectState state)
        {
            BookmarkEventManager.Instance().ExecuteAfterUserBookmarkChangeEvents(userBookmark, state);
        }

        /// <summary>
        /// 评论对象新增/修改前触发
        /// </summary>
        /// <param name="bookmarkComment">评论对象</param>
        /// <param name="state">创建状态</param>
        public static void BeforeBookmarkCommentChange(BookmarkComment bookmarkComment, ObjectState state)
        {
            BookmarkEventManager.Instance().ExecuteBeforBookmarkCommentChangeEvents(bookmarkComment, state);
        }

        /// <summary>
        /// 评论对象新增/修改后触发
        /// </summary>
        /// <param name="bookmarkComment">评论对象</param>
        /// <param name="state">创建状态</param>
        public static void AfterBookmarkCommentChange(BookmarkComment bookmarkComment, ObjectState state)
        {
            BookmarkEventManager.Instance().ExecuteAfterBookmarkCommentChangeEvents(bookmarkComment, state);
        }

        /// <summary>
        /// 点赞后触发
        /// </summary>
        /// <param name="bookmarkVote">书签评价对象</param>
        public static void VoteBookmar(BookmarkVote bookmarkVote)
        {
            // A vote carries no state argument; the manager always supplies ObjectState.Create.
            BookmarkEventManager.Instance().ExecuteVoteBookmarkEvents(bookmarkVote);
        }
    }
}
