/*
 * Holds the bookmark event handlers and the configured bookmark modules that subscribe to them.
 * Instance() builds one manager per cache lifetime. It reads the
 * "TunyNet/SpaceBuilder/BookmarkModules" section, creates each listed module, calls its Init with
 * the new manager so the module can attach handlers, and caches the manager with a dependency on
 * SBConfiguration.CacheKey. The public events store handlers in an EventHandlerList under static
 * keys. The internal Execute methods, reached through BookmarkEvents, look up the delegate for a
 * key and invoke it with GlobalEventArgs tagged ApplicationType.Bookmark.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web.Caching;
using System.ComponentModel;
using TunyNet.Caching;
using TunyNet.Configuration;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 事件管理器
    /// </summary>
    public class BookmarkEventManager
    {
        /// <summary>
        /// Serializes the threads that find no cached manager, so only one of them builds it.
        /// </summary>
        private static readonly object sync = new object();
        // Event Keys
        private static object EventKey_BeforeUserBookmarkChange = new object();
        /// <summary>
        /// Each key is a distinct object compared by reference, which keeps each event's handlers
        /// in a separate slot of the shared list.
        /// </summary>
        private static object EventKey_AfterUserBookmarkChange = new object();
        private static object EventKey_BeforeBookmarkCommentChange = new object();
        private static object EventKey_AfterBookmarkCommentChange = new object();
        private static object EventKey_VoteBookmark = new object();
        /// <summary>
        /// Belongs to the instance. When the cached manager is dropped and rebuilt, handlers
        /// attached to the old instance are not carried over; only the handlers that modules attach
        /// again in Init exist on the new one.
        /// </summary>
        private EventHandlerList Events = new EventHandlerList();
        /// <summary>
        /// Modules are stored by their configured name. Adding the same name twice replaces the
        /// earlier module.
        /// </summary>
        private Dictionary<string, IBookmarkModule> modules = new Dictionary<string, IBookmarkModule>();

        internal static BookmarkEventManager Instance()
        {
            // A first lookup without the lock keeps the common, already-cached path cheap.
            BookmarkEventManager eventManager = WebCache.Get("CacheKey_BookmarkEventManager") as BookmarkEventManager;
            if (eventManager == null)
            {
                lock (sync)
                {
                    // This second lookup inside the lock matters because another thread may have
                    // built and cached a manager while this one waited. Reusing it avoids building
                    // and initializing the modules twice.
                    eventManager = WebCache.Get("CacheKey_BookmarkEventManager") as BookmarkEventManager;
                    if (eventManager == null)
                    {
                        GlobalConfig config = GlobalConfig.GetConfig();
                        // If the section is absent, the manager is still built and cached, just
                        // with no modules.
                        XmlNode moduleNode = config.GetConfigSection("TunyNet/SpaceBuilder/BookmarkModules");

                        eventManager = new BookmarkEventManager();

                        // Configure modules
                        if (moduleNode != null)
                        {
                            foreach (XmlNode node in moduleNode.ChildNodes)
                            {
                                // XML comment nodes are skipped. Any other element name not
                                // matched by the switch below is ignored without error.
                                if (node.NodeType == XmlNodeType.Comment)
                                    continue;

                                switch (node.Name)
                                {
                                    case "clear":
                                        // Clears every module added by earlier nodes, so the order
                                        // of child nodes matters. For example, add A, then clear,
                                        // then add B leaves only B.
                                        eventManager.modules.Clear();
                                        break;
                                    case "remove":
                                        // Removing a name that is not present changes nothing. A
                                        // node with no name attribute throws a
                                        // NullReferenceException, because the indexer returns
                                        // null.
                                        eventManager.modules.Remove(node.Attributes["name"].Value);
                                        break;
                                    case "add":
                                        string name = node.Attributes["name"].Value;
                                        string typeName = node.Attributes["type"].Value;
                                        // Type.GetType resolves the configured name. A type
                                        // outside the calling assembly and mscorlib needs an
                                        // assembly-qualified name, or this returns null and the
                                        // exception below is thrown.
                                        Type type = Type.GetType(typeName);
                                        if (type == null)
                                            throw new Exception(typeName + " does not exist");

                                        // Activator.CreateInstance needs a public parameterless
                                        // constructor. The as cast turns a type that does not
                                        // implement IBookmarkModule into null, which is reported
                                        // by the next check.
                                        IBookmarkModule moduleInstance = Activator.CreateInstance(type) as IBookmarkModule;
                                        if (moduleInstance == null)
                                            throw new Exception(typeName + " does not implement IBookmarkModule or is not configured correctly");

                                        // Init runs before the module is stored. If Init or any
                                        // later node throws, the exception leaves this method and
                                        // no manager is cached, so the next call tries the whole
                                        // build again.
                                        moduleInstance.Init(eventManager, node);
                                        eventManager.modules[name] = moduleInstance;
                                        break;
                                }
                            }
                        }

                        // Ties the cached manager to the SBConfiguration cache entry. When that
                        // entry changes or is removed, this manager is evicted, and the next
                        // Instance call rereads the section and recreates every module.
                        CacheDependency dependency = new CacheDependency(null, new string[] { SBConfiguration.CacheKey });
                        WebCache.Max("CacheKey_BookmarkEventManager", eventManager, dependency);
                    }
                }
            }

            return eventManager;
        }


        /// <summary>
        /// 新增/修改链接前事件
        /// </summary>
        public event UserBookmarkEventHandler BeforeUserBookmarkChange
        {
            // AddHandler combines delegates under the key, so several subscribers can share one
            // event and all of them run when it is raised.
            add { Events.AddHandler(EventKey_BeforeUserBookmarkChange, value); }
            remove { Events.RemoveHandler(EventKey_BeforeUserBookmarkChange, value); }
        }


        /// <summary>
        /// 新增/修改链接后事件
        /// </summary>
        public event UserBookmarkEventHandler AfterUserBookmarkChange
        {
            add { Events.AddHandler(EventKey_AfterUserBookmarkChange, value); }
            remove { Events.RemoveHandler(EventKey_AfterUserBookmarkChange, value); }
        }

        /// <summary>
        /// 新增/修改评论前事件
        /// </summary>
        public event BookmarkCommentEventHandler BeforBookmarkCommentChange
        {
            add { Events.AddHandler(EventKey_BeforeBookmarkCommentChange, value); }
            remove { Events.RemoveHandler(EventKey_BeforeBookmarkCommentChange, value); }
        }


        /// <summary>
        /// 新增/修改评论后事件
        /// </summary>
        public event BookmarkCommentEventHandler AfterBookmarkCommentChange
        {
            add { Events.AddHandler(EventKey_AfterBookmarkCommentChange, value); }
            remove { Events.RemoveHandler(EventKey_AfterBookmarkCommentChange, value); }
        }

        /// <summary>
        /// 评价书签后事件
        /// </summary>
        public event BookmarkVoteEventHandler VoteBookmark
        {
            add { Events.AddHandler(EventKey_VoteBookmark, value); }
            remove { Events.RemoveHandler(EventKey_VoteBookmark, value); }
        }

        //触发书签变更前事件
        internal void ExecuteBeforUserBookmarkChangeEvents(UserBookmark userBookmark, ObjectState state)
        {
            ExecuteUserBookmarkEvent(EventKey_BeforeUserBookmarkChange, userBookmark, state);
        }

        internal void ExecuteAfterUserBookmarkChangeEvents(UserBookmark userBookmark, ObjectState state)
        {
            ExecuteUserBookmarkEvent(EventKey_AfterUserBookmarkChange, userBookmark, state);
        }

        /// <summary>
        /// Common path for both bookmark events. If no handler is stored under the key, the cast
        /// yields null and nothing runs.
        /// </summary>
        protected void ExecuteUserBookmarkEvent(object EventKey, UserBookmark userBookmark, ObjectState state)
        {
            UserBookmarkEventHandler handler = Events[EventKey] as UserBookmarkEventHandler;
            if (handler != null)
            {
                // Handlers run synchronously on the caller's thread. An exception from any handler
                // propagates to whoever raised the event through BookmarkEvents.
                handler(userBookmark, new GlobalEventArgs(state, ApplicationType.Bookmark));
            }
        }

        internal void ExecuteBeforBookmarkCommentChangeEvents(BookmarkComment bookmarkComment, ObjectState state)
        {
            ExecuteBookmarkCommentEvent(EventKey_BeforeBookmarkCommentChange, bookmarkComment, state);
        }

        internal void ExecuteAfterBookmarkCommentChangeEvents(BookmarkComment bookmarkComment, ObjectState state)
        {
            ExecuteBookmarkCommentEvent(EventKey_AfterBookmarkCommentChange, bookmarkComment, state);
        }

        protected void ExecuteBookmarkCommentEvent(object eventKey, BookmarkComment bookmarkComment, ObjectState state)
        {
            // Same lookup-and-invoke pattern as the bookmark path, using the comment delegate
            // type.
            BookmarkCommentEventHandler handler = Events[eventKey] as BookmarkCommentEventHandler;
            if (handler != null)
            {
                handler(bookmarkComment, new GlobalEventArgs(state, ApplicationType.Bookmark));
            }
        }

        internal void ExecuteVoteBookmarkEvents(BookmarkVote bookmarkVote)
        {
            BookmarkVoteEventHandler handler = Events[EventKey_VoteBookmark] as BookmarkVoteEventHandler;
            if (handler != null)
            {
                // The method takes no state argument, so vote events always report
                // ObjectState.Create.
                handler(bookmarkVote, new GlobalEventArgs(ObjectState.Create, ApplicationType.Bookmark));
            }
        }
    }
}
