using System;
using TunyNet.Caching;
using TunyNet.Common;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using SpaceBuilder.Events.Configuration;
using SpaceBuilder.Events.Providers;

namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动的业务逻辑：发起、编辑、删除和列出活动，回复（报名、留言、照片）及其审核
    /// The events: starting, editing, deleting and listing them, and their replies (sign-ups,
    /// messages and photos) and the approval of those.
    /// </summary>
    public static class Events
    {
        private static readonly string CacheKey_Event = "Event:{0}";

        #region 活动 Events

        public static EventThread GetEvent(int eventID)
        {
            return GetEvent(eventID, true);
        }

        /// <summary>
        /// 活动，含它的内容和全部回复；没有时返回null
        /// The event with its own text and all its replies, or null.
        /// </summary>
        public static EventThread GetEvent(int eventID, bool cacheable)
        {
            string cacheKey = string.Format(CacheKey_Event, eventID);
            EventThread eventThread = cacheable ? WebCache.Get(cacheKey) as EventThread : null;
            if (eventThread == null)
            {
                eventThread = EventDataProvider.Instance().GetEvent(eventID);
                if (cacheable)
                    WebCache.Insert(cacheKey, eventThread, WebCache.MinuteFactor * 2);
            }
            return eventThread;
        }

        /// <summary>
        /// 按条件列出活动，排序并分页
        /// The events that meet the query, sorted and paged.
        /// </summary>
        public static PagingDataSet<EventThread> GetEvents(EventQuery query)
        {
            return EventDataProvider.Instance().GetEvents(query);
        }

        /// <summary>
        /// 发起活动：正文去掉可以运行脚本的HTML；返回带有新ID的活动
        /// Starts an event, its body's HTML cleaned of what can run scripts; returns it with its
        /// new ID.
        /// </summary>
        public static EventThread CreateEventThread(EventThread eventThread)
        {
            eventThread.ThreadPost.Body = HtmlScrubber.Clean(eventThread.ThreadPost.Body, false, true);
            EventDataProvider.Instance().CreateUpdateDeleteEventThread(eventThread, DataProviderAction.Create);
            return eventThread;
        }

        public static void UpdateEventThread(EventThread eventThread)
        {
            eventThread.ThreadPost.Body = HtmlScrubber.Clean(eventThread.ThreadPost.Body, false, true);
            EventDataProvider.Instance().CreateUpdateDeleteEventThread(eventThread, DataProviderAction.Update);
            RemoveCache(eventThread.EventID);
        }

        /// <summary>
        /// 删除活动、它的回复和磁盘上的附件
        /// Deletes the event, its replies and its attachments on disk.
        /// </summary>
        public static void DeleteEventThread(int eventID)
        {
            EventThread eventThread = new EventThread();
            eventThread.EventID = eventID;
            EventDataProvider.Instance().CreateUpdateDeleteEventThread(eventThread, DataProviderAction.Delete);
            EventAttachmentSettings.DeleteEventFromDisk(eventID);
            RemoveCache(eventID);
        }

        /// <summary>
        /// 供编辑的活动：不经缓存重新读取，编辑时不会改动缓存中的活动
        /// The event for editing: read anew past the cache, so editing never changes the cached
        /// one.
        /// </summary>
        public static EventThread ConvertEventThreadForEdit(EventThread eventThread)
        {
            return GetEvent(eventThread.EventID, false);
        }

        /// <summary>
        /// 设为或取消精华活动
        /// Marks the event essential, or takes the mark off.
        /// </summary>
        public static void SetEssential(int eventID, bool isEssential)
        {
            EventDataProvider.Instance().SetEssential(eventID, isEssential);
            RemoveCache(eventID);
        }

        #endregion

        #region 回复 Replies

        /// <summary>
        /// 回复活动：正文按普通文本编码，换行保留；有照片时保存到磁盘；返回回复的ID
        /// Replies to an event: the body is encoded as plain text, its line breaks kept; a photo
        /// is written to disk; returns the reply's ID.
        /// </summary>
        public static int ReplyEvent(EventPost post)
        {
            post.Body = WebUtils.HtmlEncode(post.Body ?? string.Empty).Replace("\n", "<br />");
            post.PostID = EventDataProvider.Instance().CreateEventPost(post);
            if (post.Attachment != null)
            {
                post.Attachment.EventID = post.EventID;
                post.Attachment.PostID = post.PostID;
                post.Attachment.UserID = post.ReplierUserID;
                EventAttachmentSettings.SaveAttachmentToDisk(post.Attachment);
            }
            RemoveCache(post.EventID);
            return post.PostID;
        }

        /// <summary>
        /// 按条件列出已批准的回复，排序并分页
        /// The approved replies that meet the query, sorted and paged.
        /// </summary>
        public static PagingDataSet<EventPost> GetEventPosts(EventPostQuery query)
        {
            return EventDataProvider.Instance().GetEventPosts(query);
        }

        /// <summary>
        /// 删除回复和它的照片
        /// Deletes a reply and its photo.
        /// </summary>
        public static void DeleteEventPost(EventPost post)
        {
            EventDataProvider.Instance().DeleteEventPost(post.EventID, post.PostID);
            EventAttachmentSettings.DeletePostFromDisk(post.EventID, post.PostID);
            RemoveCache(post.EventID);
        }

        /// <summary>
        /// 设置回复的状态（批准或不批准报名）
        /// Sets a reply's status, to approve a sign-up or not.
        /// </summary>
        public static void SetEventPostStatus(int eventID, int postID, EventReplyType replyType, EventReplyStatus status)
        {
            EventDataProvider.Instance().SetEventPostStatus(eventID, postID, replyType, status);
            RemoveCache(eventID);
        }

        #endregion

        private static void RemoveCache(int eventID)
        {
            WebCache.Remove(string.Format(CacheKey_Event, eventID));
        }
    }
}
