/*
 * Wraps the blog data provider with input formatting, post-event hooks, user-tag bookkeeping and
 * WebCache maintenance for blog articles and their comments. Writes follow one sequence:
 * PostFormatting, PrePostChange, BeforePostChange, the provider write, tag updates,
 * AfterPostChange, then cache removal by key pattern. Reads check the cache first: they build a
 * key from the arguments or from query.CacheKey, try WebCache, fall back to the provider and
 * insert the result with a short lifetime. Readers and writers depend on the same key formats, so
 * changing a key string in one place means changing the matching removal pattern too. Attachments
 * go through PostAttachments and can also be kept on disk. BlogQuery holds the criteria and the
 * cache key used to list blog sections.
 */
using System;
using System.IO;
using System.Security;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using System.Security.Permissions;
using TunyNet.Common;
using TunyNet.Utils;
using TunyNet.Caching;
using TunyNet.Data;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Utils;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Blogs;
using SpaceBuilder.Blogs.Providers;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Blogs.Configuration;

namespace SpaceBuilder.Blogs.Components
{
    /// <summary>
    /// Holds no instance state; every member is static and reaches storage through the provider
    /// returned by BlogDataProvider.Instance().
    /// </summary>
    public class BlogPosts
    {
        private BlogPosts()
        { }

        #region Thread CURD

        /// <summary>
        /// 创建一个Thread（文章）
        /// </summary>
        /// <returns></returns>
        public static BlogThread CreateThread(BlogThread thread)
        {
            //处理文章内容和属性
            PostFormatting(thread);

            ////////////////////////////////////////////////////////////////////////////////////////////////
            //Run code to determine if posting the thread should be permitted.
            Posts.Components.PostEvents.PrePostChange(thread, ObjectState.Create, ApplicationType.Weblog);

            ////////////////////////////////////////////////////////////////////////////////////////////////
            //Run code to modify/update the post/thread after the Pre-Process code has been run
            Posts.Components.PostEvents.BeforePostChange(thread, ObjectState.Create, ApplicationType.Weblog);

            BlogDataProvider dataprovider = BlogDataProvider.Instance();

            // The provider returns the saved thread and the local variable is replaced with it, so
            // the PostID tested below comes from that returned object.
            thread = dataprovider.CreateUpdateThread(thread, DataProviderAction.Create);

            ////////////////////////////////////////////////////////////////////////////////////////////////
            //Run custom code 
            //此部分包括:tags的处理
            if (thread.PostID > 0 && thread.TagIDs != null && thread.TagIDs.Length > 0)
            {
                //更新UserTag
                Tags.PasteUserTag(thread.PostID, thread.TagIDs);
                // Runs only when the create produced a positive PostID and tags were supplied: the
                // tag links are pasted first, and only then is GetUserTags called for the author
                // with both trailing flags set to true.
                Tags.GetUserTags(thread.UserID, TagType.Weblog_Thread, true, true);
            }

            // A non-positive PostID skips the after event, but the cache removal below still runs.
            if (thread.PostID > 0)
            {
                //fire Post Events
                Posts.Components.PostEvents.AfterPostChange(thread, ObjectState.Create, ApplicationType.Weblog);
            }

            // Removes this section's thread-list entries, then those stored under section -1,
            // which the next comment describes as the all-section thread cache.
            WebCache.RemoveByPattern(string.Format("BlogThreads::SectionID:{0}", thread.SectionID));
            //Refresh all the section thread cache
            WebCache.RemoveByPattern("BlogThreads::SectionID:-1");

            return thread;
        }

        /// <summary>
        /// 更新Thread（文章）
        /// </summary>
        /// <returns></returns>
        public static void UpdateThread(BlogThread thread)
        {
            //处理文章内容和属性
            PostFormatting(thread);

            ////////////////////////////////////////////////////////////////////////////////////////////////
            //Run code to determine if posting the thread should be permitted.
            Posts.Components.PostEvents.PrePostChange(thread, ObjectState.Update, ApplicationType.Weblog);

            ////////////////////////////////////////////////////////////////////////////////////////////////
            //Run code to modify/update the post/thread after the Pre-Process code has been run
            Posts.Components.PostEvents.BeforePostChange(thread, ObjectState.Update, ApplicationType.Weblog);

            BlogDataProvider dataprovider = BlogDataProvider.Instance();
            // Unlike CreateThread, the provider's return value is discarded, so the tag code and
            // the after event work on the caller's object.
            dataprovider.CreateUpdateThread(thread, DataProviderAction.Update);

            ////////////////////////////////////////////////////////////////////////////////////////////////
            //Run custom code 
            //此部分包括:tags的处理

            //更新常用标签···
            if (thread.TagIDs != null)
            {
                // A non-null TagIDs replaces the article's tags. Old links are removed first and
                // new ones are pasted only if the array is non-empty, so an empty array clears
                // every tag. A null TagIDs leaves tags unchanged.
                Tags.DeleteItemInUserTags(thread.UserID, TagType.Weblog_Thread, thread.PostID);
                if (thread.TagIDs.Length > 0)
                    Tags.PasteUserTag(thread.PostID, thread.TagIDs);
                Tags.GetUserTags(thread.UserID, TagType.Weblog_Thread, true, true);
            }
            

            
            //fire Post Events
            Posts.Components.PostEvents.AfterPostChange(thread, ObjectState.Update, ApplicationType.Weblog);

            //清除缓存
            WebCache.RemoveByPattern(string.Format("BlogThreads::SectionID:{0}", thread.SectionID));
            // This pattern is the prefix of the keys GetThread builds
            // ("BlogThread:PostID:{id}-IP:...-IT:..."), so it targets the cached single-thread
            // copies for every filter and tag combination.
            WebCache.RemoveByPattern(string.Format("BlogThread:PostID:{0}", thread.PostID));
            
        }

        #endregion

        #region Post CURD

        /// <summary>
        /// Creates the post.
        /// </summary>
        /// <returns></returns>
        public static BlogPost CreatePost(BlogPost post)
        {
            //处理文章内容和属性
            PostFormatting(post);

            ////////////////////////////////////////////////////////////////////////////////////////////////
            //Run code to determine if posting the thread should be permitted.
            Posts.Components.PostEvents.PrePostChange(post, ObjectState.Create, ApplicationType.Weblog);

            ////////////////////////////////////////////////////////////////////////////////////////////////
            //Run code to modify/update the Post/thread after the Pre-Process code has been run
            Posts.Components.PostEvents.BeforePostChange(post, ObjectState.Create, ApplicationType.Weblog);

            //Create instance of the datastore object
            BlogDataProvider dataprovider = BlogDataProvider.Instance();

            // The stored comment returned by the provider replaces the argument, so the SectionID
            // and ThreadID used in the keys below come from it.
            post = dataprovider.CreateUpdatePost(post, DataProviderAction.Create);

            //fire Post Events
            Posts.Components.PostEvents.AfterPostChange(post, ObjectState.Create, ApplicationType.Weblog);

            //清除评论列表缓存
            WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}-ThreadID:-1", post.SectionID));
            // Three comment-list keys are cleared. For SectionID 5 and ThreadID 12 they are
            // "...SectionID:5-ThreadID:-1" (the section across all threads),
            // "...SectionID:-1-ThreadID:12" (the thread across all sections) and
            // "...SectionID:5-ThreadID:12".
            WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}-ThreadID:{1}", -1, post.ThreadID));
            WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}-ThreadID:{1}", post.SectionID, post.ThreadID));

            return post;
        }

        /// <summary>
        /// Deletes the post
        /// </summary>
        /// <param name="postID">The post ID.</param>
        public static void DeletePost(int postID)
        {
            BlogDataProvider dataprovider = BlogDataProvider.Instance();

            // The lookup goes straight to the provider and bypasses the GetPost cache. A null
            // result means no events, no cache changes and no store call.
            BlogPost post = dataprovider.GetBlogPost(postID, false);
            if (post != null)
            {
                // The pre and before events fire first, so a handler that refuses the delete
                // leaves the article whole. Store deletion follows the cache clearing, and the
                // after event runs last.
                Posts.Components.PostEvents.PrePostChange(post, ObjectState.Delete, ApplicationType.Weblog);
                Posts.Components.PostEvents.BeforePostChange(post, ObjectState.Delete, ApplicationType.Weblog);

                //Clear post state cache
                if (post.ParentID == 0)
                {
                    // A ParentID of 0 takes the article branch, which is the only branch that
                    // removes attachments and the author's tag links before the row is deleted.
                    DeleteAttachment(post);

                    //Decrease user tag count
                    Tags.DeleteItemInUserTags(post.UserID, TagType.Weblog_Thread, post.PostID);

                    //Clear the section thread cache
                    WebCache.RemoveByPattern(string.Format("BlogThreads::SectionID:{0}", post.SectionID));
                    WebCache.RemoveByPattern("BlogThreads::SectionID:-1");

                    // Prefix of the GetThread keys for this PostID, covering every filter and tag
                    // variant.
                    WebCache.RemoveByPattern(string.Format("BlogThread:PostID:{0}", post.PostID));

                    //Clear comments list cache
                    WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}", -1));
                    // Same three comment-list keys that CreatePost clears, after the all-section
                    // (-1) comment prefix above.
                    WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}-ThreadID:-1", post.SectionID));
                    WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}-ThreadID:{1}", -1, post.ThreadID));
                    WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}-ThreadID:{1}", post.SectionID, post.ThreadID));
                }
                else
                {
                    //Clear comments list cache
                    WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}", -1));
                    // Comment branch: this clears comment lists for all sections, this section,
                    // and this section-thread pair. The pattern after them is the prefix of the
                    // GetPost keys ("BlogPost:P{id}-IA..."), so both filter variants of this
                    // comment are dropped.
                    WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}-ThreadID:-1", post.SectionID));
                    WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}-ThreadID:{1}", post.SectionID, post.ThreadID));
                    //Clear Post Cache
                    WebCache.RemoveByPattern(string.Format("BlogPost:P{0}", post.PostID));
                }

                dataprovider.DeletePost(postID);

                //fire Post Events
                Posts.Components.PostEvents.AfterPostChange(post, ObjectState.Delete, ApplicationType.Weblog);
            }
        }

        /// <summary>
        /// Each ID goes through DeletePost, so every post gets its own events and cache clearing,
        /// and IDs with no post are skipped. An exception stops the loop, and deletions already
        /// done stay done.
        /// </summary>
        public static void DeletePosts(int[] postIDs)
        {
            foreach (int postid in postIDs)
                DeletePost(postid);
        }

        /// <summary>
        /// 批量审核信息
        /// </summary>
        /// <returns></returns>
        public static void ApprovePost(int sectionID, int[] postIDs, bool isApproved)
        {
            //创建datastore对象的实例
            BlogDataProvider dataprovider = BlogDataProvider.Instance();

            // Posts are approved one provider call at a time, with no post events. Cache removal
            // happens once, after the loop.
            foreach (int id in postIDs)
                dataprovider.ApprovePost(id, isApproved);

            // Removes the all-section (-1) comment-list prefix and the given section's prefix.
            // Through the two-argument overload sectionID is -1, so the same prefix is removed
            // twice.
            WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}", -1));
            WebCache.RemoveByPattern(string.Format("BlogComments::SectionID:{0}", sectionID));
        }
        /// <summary>
        /// Approves the post.
        /// </summary>
        public static void ApprovePost(int[] postIDs, bool isApproved)
        {
            ApprovePost(-1, postIDs, isApproved);
        }
        #endregion
        #region Data Retriveal

        /// <summary>
        /// 获取文章
        /// </summary>
        public static BlogPost GetPost(int postID, bool isApprovedFilter)
        {
            // Defaults to using the cache.
            return GetPost(postID, isApprovedFilter, true);
        }

        /// <summary>
        /// 获取文章
        /// </summary>
        public static BlogPost GetPost(int postID, bool isPublicFilter, bool useCache)
        {
            // The key includes the filter flag, so filtered and unfiltered lookups are cached
            // separately. For example, postID 42 with true gives "BlogPost:P42-IATrue", and
            // DeletePost's comment branch removes both variants through the "BlogPost:P42" prefix.
            string cacheKey = string.Format("BlogPost:P{0}-IA{1}", postID, isPublicFilter);

            BlogPost postMetaData = null;
            // With useCache false the cache is neither read nor written. The provider result is
            // returned as fetched and the stored entry is left as it was.
            if (useCache)
                postMetaData = WebCache.Get(cacheKey) as BlogPost;
            if (postMetaData == null)
            {
                BlogDataProvider dataprovider = BlogDataProvider.Instance();
                postMetaData = dataprovider.GetBlogPost(postID, isPublicFilter);
                // Cached for two MinuteFactor units.
                if (useCache)
                    WebCache.Insert(cacheKey, postMetaData, WebCache.MinuteFactor * 2);
            }
            return postMetaData;
        }

        /// <summary>
        /// 获取主题
        /// </summary>
        public static BlogThread GetThread(int postID, bool isPublicFilter)
        {
            // Defaults to no tags and caching on.
            return GetThread(postID, isPublicFilter, false, true);
        }

        /// <summary>
        /// 获取主题
        /// </summary>
        public static BlogThread GetThread(int postID, bool isPublicFilter, bool includeTags, bool useCache)
        {
            // Each argument combination gets its own entry. For example, postID 7, true, false
            // gives "BlogThread:PostID:7-IP:True-IT:False", and UpdateThread and DeletePost clear
            // all of them through the shared "BlogThread:PostID:7" prefix.
            string cacheKey = string.Format("BlogThread:PostID:{0}-IP:{1}-IT:{2}", postID, isPublicFilter, includeTags);

            BlogThread metadata = null;
            if (useCache)
                metadata = WebCache.Get(cacheKey) as BlogThread;
            if (metadata == null)
            {
                BlogDataProvider dataprovider = BlogDataProvider.Instance();
                metadata = dataprovider.GetBlogThread(postID, isPublicFilter, includeTags);
                if (useCache)
                    WebCache.Insert(cacheKey, metadata, WebCache.MinuteFactor * 2);
            }
            return metadata;
        }

        /// <summary>
        /// 获取评论
        /// </summary>
        public static PagingDataSet<BlogPost> GetComments(BlogCommentQuery query)
        {
            return GetComments(query, true);
        }

        /// <summary>
        /// 获取评论
        /// </summary>
        public static PagingDataSet<BlogPost> GetComments(BlogCommentQuery query, bool useCache)
        {
            // The query object defines the key, so two queries with equal CacheKey strings share
            // one cached page.
            string cacheKey = query.CacheKey;

            PagingDataSet<BlogPost> postMetaDataList = null;
            if (useCache)
                postMetaDataList = WebCache.Get(cacheKey) as PagingDataSet<BlogPost>;
            if (postMetaDataList == null)
            {
                //创建datastore对象的实例
                BlogDataProvider dataprovider = BlogDataProvider.Instance();
                postMetaDataList = dataprovider.GetBlogComments(query);

                // Comment pages are cached for five MinuteFactor units, longer than single posts
                // or threads.
                if (useCache)
                    WebCache.Insert(cacheKey, postMetaDataList, WebCache.MinuteFactor * 5);
            }

            return postMetaDataList;
        }

        /// <summary>
        /// Gets a PagingDataSet of BlogThread objects
        /// </summary>
        public static PagingDataSet<BlogThread> GetBlogThreads(BlogThreadQuery query)
        {
            return GetBlogThreads(query, true);
        }

        /// <summary>
        /// Gets a PagingDataSet of BlogThread objects
        /// </summary>
        public static PagingDataSet<BlogThread> GetBlogThreads(BlogThreadQuery query, bool useCache)
        {
            string cacheKey = query.CacheKey;

            PagingDataSet<BlogThread> postMetaDataList = null;
            if (useCache)
                postMetaDataList = WebCache.Get(cacheKey) as PagingDataSet<BlogThread>;
            if (postMetaDataList == null)
            {
                //创建datastore对象的实例
                BlogDataProvider dataprovider = BlogDataProvider.Instance();
                postMetaDataList = dataprovider.GetBlogThreads(query);

                if (useCache)
                {
                    // Aggregate queries are cached for three MinuteFactor units at High priority,
                    // and all others for two units at Normal. Under memory pressure
                    // System.Web.Caching drops the lower-priority, non-aggregate lists first.
                    int secs = 0; CacheItemPriority priority = CacheItemPriority.High;
                    if (!query.IsAggregate)
                    {
                        secs = WebCache.MinuteFactor * 2;
                        priority = CacheItemPriority.Normal;
                    }
                    else
                        secs = WebCache.MinuteFactor * 3;
                    WebCache.Insert(cacheKey, postMetaDataList, secs, priority);
                }
            }
            return postMetaDataList;
        }
        #endregion

        /// <summary>
        /// 按月统计文章发表数量
        /// </summary>
        public static List<ArchiveDataItem> GetStatByMonths(int sectionID)
        {
            // There is one entry per section, e.g. "BlogMonthStats:5", cached five units at Low
            // priority. None of the write methods here removes it, so a new article appears in
            // these counts only after the entry expires or is evicted.
            string cacheKey = "BlogMonthStats:" + sectionID;

            List<ArchiveDataItem> stats = WebCache.Get(cacheKey) as List<ArchiveDataItem>;
            if (stats == null)
            {
                BlogDataProvider provider = BlogDataProvider.Instance();
                stats = provider.GetStatByMonths(sectionID);

                WebCache.Insert(cacheKey, stats, WebCache.MinuteFactor * 5, CacheItemPriority.Low);
            }

            return stats;
        }

        /// <summary>
        /// 按日统计某月的文章发表数量
        /// </summary>
        public static Dictionary<int, ArchiveDataItem> GetPostsByMonth(int sectionID, DateTime month)
        {
            // Only Month and Year go into the key, so every DateTime within one month hits the
            // same entry. For example, section 5 in month 3 gives "BlogStats::B:5-M:3-Y:" followed
            // by the year.
            string cacheKey = string.Format("BlogStats::B:{0}-M:{1}-Y:{2}", sectionID, month.Month, month.Year);

            Dictionary<int, ArchiveDataItem> stats = WebCache.Get(cacheKey) as Dictionary<int, ArchiveDataItem>;
            if (stats == null)
            {
                BlogDataProvider provider = BlogDataProvider.Instance();
                stats = provider.GetStatByMonth(sectionID, month);

                WebCache.Insert(cacheKey, stats, WebCache.MinuteFactor * 5, CacheItemPriority.High);
            }

            return stats;
        }

        #region internal methods

        /// <summary>
        /// Changes the post in place before the pre events run. CreateThread, UpdateThread and
        /// CreatePost each call it first.
        /// </summary>
        internal static void PostFormatting(BlogPost post)
        {
            // The Subject is HTML-encoded in place each time this method runs.
            SBContext context = SBContext.Current;

            //Treat Subject content 
            post.Subject = WebUtils.HtmlEncode(post.Subject);

            // A PostID of zero or less is treated as new. The client address is recorded only
            // then, only for web requests, and only with IP tracking enabled in site settings. A
            // null address keeps the existing value.
            if (post.PostID <= 0)
            {
                //如果是新发表的记录,需要根据系统选项指定用户IP地址
                if (context.IsWebRequest && SiteSettingsManager.GetSiteSettings().EnableTrackPostsByIP)
                {
                    string ip = context.Context.Request.UserHostAddress;
                    if (ip != null)
                        post.UserHostAddress = ip;
                }
            }

            // Local URLs are converted against the site host path only for the Post and Article
            // types; other types keep their body unchanged.
            if (post.BlogPostType == BlogPostType.Post || post.BlogPostType == BlogPostType.Article)
                post.Body = Formatter.ConvertLocalUrls(post.Body, context.HostPath);
        }

        #endregion

        #region   attachment processor
        /// <summary>
        /// Adds the post attachment
        /// </summary>
        /// <param name="pa">The attachment.</param>
        public static void AddAttachment(PostAttachment pa)
        {
            WeblogAttachmentSettings settings = WeblogConfiguration.Instance().AttachmentSettings;

            // The attachment is added with its content first. When file-system storage is on, it
            // is then written to disk under its section and post IDs, and Content is set to null
            // on this object. The casts throw InvalidCastException if pa is not a
            // PostAttachmentMetaData.
            PostAttachments.Add(pa, ApplicationType.Weblog);
            //如果选择使用文件系统，则存储附件到指定文件夹并清空DB中的附件字段
            if (settings.EnableFileSystemStorage)
            {
                settings.SaveAttachmentToDisk(pa, ((PostAttachmentMetaData)pa).SectionID, ((PostAttachmentMetaData)pa).PostID);
                pa.Content = null;
            }
        }

        public static void DeleteAttachment(BlogPost post)
        {
            WeblogAttachmentSettings settings = WeblogConfiguration.Instance().AttachmentSettings;

            // Disk removal is attempted whatever EnableFileSystemStorage is set to. IO and
            // security errors are logged and any other exception is swallowed, so the database
            // deletion below runs in each of these cases.
            try
            {
                //删除磁盘上的附件
                //无论 settings 中是否如下设置 settings.EnableFileSystemStorage 都尝试从磁盘删除(因为可能已经后台操作过了)
                settings.DeletePostFromDisk(post);
            }
            catch (IOException ex)
            {
                new SBException(SBExceptionType.UnknownResourceRemoveError, "AddAttachment: Permission to delete file on filesystem denied.", ex).Log();
            }
            catch (SecurityException ex)
            {
                new SBException(SBExceptionType.UnknownResourceRemoveError, "AddAttachment: Permission to delete file on filesystem denied.", ex).Log();
            }
            catch { }

            //然后从DB删除
            PostAttachments.Deletes(post.PostID, ApplicationType.Weblog);
        }
        #endregion
    }
    #region BlogQuery
    /// <summary>
    /// Criteria for listing blog sections, passed to the provider's GetBlogSections. CacheKey turns
    /// the fields into one string.
    /// </summary>
    public class BlogQuery
    {
        /// <summary>
        /// 获取当前查询条件组合的CacheKey字符串
        /// </summary>
        public string CacheKey
        {
            get
            {
                // Enums are written as ints and bools as True or False, so the defaults end the
                // key with "PI:0-PS:20-IP:False". MaxRecords is not part of the key, so queries
                // that differ only in it produce the same string.
                return string.Format(
                    "Blogs::ActiveStatus:{0}-OnlyShowHasContent:{1}-SB:{2}-SO:{3}-PI:{4}-PS:{5}-IP:{6}",
                    (int)ActiveStatus,
                    OnlyShowHasContent,
                    (int)SortBy,
                    (int)SortOrder,
                    PageIndex,
                    PageSize,
                    IgnorePaging);
            }
        }
        /// <summary>
        /// 博客活动状态
        /// </summary>
        public BlogActiveStatus ActiveStatus = BlogActiveStatus.IsActive;
        /// <summary>
        /// 是否仅仅显示有文章/标签信息
        /// </summary>
        public bool OnlyShowHasContent = true;
        /// <summary>
        /// 排序字段
        /// </summary>
        public SortBlogsBy SortBy = SortBlogsBy.CreateDate;
        /// <summary>
        /// 排序方向
        /// </summary>
        public SortOrder SortOrder = SortOrder.Descending;
        /// <summary>
        /// Page Index
        /// </summary>
        public int PageIndex = 0;
        /// <summary>
        /// Page size
        /// </summary>
        public int PageSize = 20;
        /// <summary>
        /// 是否忽略分页
        /// </summary>
        public bool IgnorePaging = false;
        /// <summary>
        /// 返回记录最大数
        /// </summary>
        public int MaxRecords = 100000;
    }
    #endregion
}
