/*
 * Static service for file-gallery threads and their comments. Most write operations are bracketed
 * by PostEvents notifications: PrePostChange and BeforePostChange run before the
 * FileDataProvider.Instance() call, and AfterPostChange runs after it. Reads check WebCache first
 * under keys built from post IDs or query.CacheKey, and writes invalidate those keys by pattern
 * through ClearFileThreadsCache and ClearCommentsCache. Creating a thread, or replacing its file,
 * binds the uploaded attachment to the post, optionally copies it to disk, copies the file name,
 * type and size onto the thread and saves it again through UpdateThread. FormatPost HTML-encodes,
 * censors and scrubs text before anything is stored.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Security;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Files.Configuration;
using SpaceBuilder.Files.Providers;
using TunyNet.Caching;
using TunyNet.Common;
using TunyNet.Serialization;
using TunyNet.Data.Utils;
using TunyNet.Utils;

namespace SpaceBuilder.Files.Components
{
	/// <summary>
	/// 文件分库帖子相关操作类。
	/// </summary>
	public class FilePosts
    {
        #region FileThread

        /// <summary>
		/// 创建文件分库贴子。
		/// </summary>
		/// <param name="fileThread"></param>
		public static void CreateThread(FileThread fileThread, System.Guid postAttachmentID)
		{
			SBContext context = SBContext.Current;

			//利用预定义的状态重新格式化正文...
			FormatPost(fileThread);

            //发送创建之前事件
            SpaceBuilder.Posts.Components.PostEvents.PrePostChange(fileThread, ObjectState.Create, ApplicationType.FileGallery);
            // Both pre-events fire after FormatPost, so handlers see the encoded, censored and
            // scrubbed text. The after-event at the end fires only once the attachment has been
            // linked and the thread saved a second time.
            SpaceBuilder.Posts.Components.PostEvents.BeforePostChange(fileThread, ObjectState.Create, ApplicationType.FileGallery);

            FileDataProvider dataProvider = FileDataProvider.Instance();

			// 创建文件贴子
			dataProvider.CreateThread(fileThread);

            // 如果启用文件上传...
            if (fileThread.PostID > 0)
            {
                // This block runs only when the provider has set a positive PostID on the thread.
                // Otherwise no file data is linked, but AfterPostChange still fires.
                FileSectionAttachmentSettings settings = FileSectionConfiguration.GetConfig().AttachmentSettings;

                // ToggleTemporary receives the upload GUID, the thread subject, the negation of
                // EnableDataStoreStorage and the new PostID. It returns the attachment metadata
                // that the following lines read.
                PostAttachment attachmentMetdaData = PostAttachments.ToggleTemporary(ApplicationType.FileGallery, postAttachmentID, fileThread.Subject, !settings.EnableDataStoreStorage, fileThread.PostID);

                // A disk copy is written only when file-system storage is enabled and the
                // attachment is non-null and not remote.
                if (settings.EnableFileSystemStorage)
                {
                    if (attachmentMetdaData != null && !attachmentMetdaData.IsRemote)
                    {
                        settings.SaveAttachmentToDisk(attachmentMetdaData, fileThread.SectionID, fileThread.PostID);
                    }
                }

                //设置主题为存储文件名
                if (fileThread.Subject == null || fileThread.Subject == string.Empty)
                    fileThread.Subject = WebUtils.HtmlEncode(attachmentMetdaData.FileName);

                // The file metadata is copied onto the thread and saved through UpdateThread. That
                // save fires a full set of Update events and clears this post's cached entries.
                fileThread.ContentType = attachmentMetdaData.ContentType;
                fileThread.AttachmentFilename = attachmentMetdaData.FileName;
                // Length is narrowed to int, so the stored FileSize only holds sizes up to
                // int.MaxValue bytes.
                fileThread.FileSize = (int)attachmentMetdaData.Length;
                UpdateThread(fileThread);

                // Passing -1 skips the per-post keys, which UpdateThread has just cleared, and
                // clears only the section list and the -1 section list.
                ClearFileThreadsCache(fileThread.SectionID, -1);
            }

            //发送创建之后事件
            SpaceBuilder.Posts.Components.PostEvents.AfterPostChange(fileThread, ObjectState.Create, ApplicationType.FileGallery);
		}

        /// <summary>
        /// 更新文件分库贴子的附件。
        /// </summary>
        /// <param name="fileThread"></param>
        public static void UpdateThread(FileThread fileThread, Guid postAttachmentID)
        {
            // Replaces a thread's file: the existing disk copy is removed first, then the new
            // upload is bound, saved to disk and copied onto the thread. These steps repeat those
            // of CreateThread, without the PostID check.
            FileSectionAttachmentSettings settings = FileSectionConfiguration.GetConfig().AttachmentSettings;

            //删除数据库及附件中的信息(不建议使用)...

            try
            {
                // IOException and SecurityException are logged, and any other exception is
                // swallowed. In every case the new attachment is still bound afterwards.
                settings.DeleteAttachmentFromDisk(fileThread.PostID);
            }
            catch (IOException ioExc) // 捕捉文件故障..
            {
                new SBException(SBExceptionType.FileUploadError, "DeleteFileThread: Permission to delete file on filesystem denied.", ioExc).Log();
            }
            catch (SecurityException secExc) // 没有权限删除...
            {
                new SBException(SBExceptionType.FileUploadError, "DeleteFileThread: Permission to delete file on filesystem denied.", secExc).Log();
            }
            catch
            {
            }

            // The same ToggleTemporary call as in CreateThread, here binding the replacement
            // upload to the existing PostID.
            PostAttachment attachmentMetdaData = PostAttachments.ToggleTemporary(ApplicationType.FileGallery, postAttachmentID, fileThread.Subject, !settings.EnableDataStoreStorage, fileThread.PostID);
           
            if (settings.EnableFileSystemStorage)
            {
                if (attachmentMetdaData != null && !attachmentMetdaData.IsRemote)
                {
                    settings.SaveAttachmentToDisk(attachmentMetdaData, fileThread.SectionID, fileThread.PostID);
                }
            }

            //设置主题为存储文件名
            if (ValueHelper.IsNullOrEmpty(fileThread.Subject))
                fileThread.Subject = WebUtils.HtmlEncode(attachmentMetdaData.FileName);

            //设置字段...
            fileThread.ContentType = attachmentMetdaData.ContentType;
            fileThread.AttachmentFilename = attachmentMetdaData.FileName;
            fileThread.FileSize = (int)attachmentMetdaData.Length;
            // Saving through UpdateThread fires Update events and invalidates the thread caches,
            // so readers do not keep seeing the old file name or size.
            UpdateThread(fileThread);
        }

        /// <summary>
        /// 更新文件分库贴子。
        /// </summary>
        /// <param name="fileThread"></param>
        public static void UpdateThread(FileThread fileThread)
        {
            //发送更新之前事件
            PostEvents.PrePostChange(fileThread, ObjectState.Update, ApplicationType.FileGallery);
            // The order is pre-events, provider update, cache clear, then the after-event. Because
            // the cache is cleared before AfterPostChange, a handler that calls GetThread reloads
            // from the provider.
            PostEvents.BeforePostChange(fileThread, ObjectState.Update, ApplicationType.FileGallery);

            //更新贴子
            FileDataProvider.Instance().UpdateThread(fileThread);

            // Removes every cached variant of this post (any IncludeTags or IsPublicFilter
            // combination) together with the section's thread lists.
            ClearFileThreadsCache(fileThread.SectionID, fileThread.PostID);

             //发送更新之后事件
            PostEvents.AfterPostChange(fileThread, ObjectState.Update, ApplicationType.FileGallery);
        }

		/// <summary>
		/// 删除一个文件分库贴子。
		/// </summary>
		/// <param name="fileThread"></param>
		public static void DeleteThread(FileThread fileThread)
		{
            //删除数据库及附件中的信息...

            try
            {
                // The disk copy is deleted before any event fires. Any failure is logged and the
                // post deletion continues.
                FileSectionAttachmentSettings settings = FileSectionConfiguration.GetConfig().AttachmentSettings;
                settings.DeleteAttachmentFromDisk(fileThread.PostID);
            }
            catch (Exception exc)
            {
                new SBException(SBExceptionType.Unknown, "An unknown error occured while deleting a file attachment.", exc).Log();
            }

            //发送删除之前事件
            PostEvents.PrePostChange(fileThread, ObjectState.Delete, ApplicationType.FileGallery);
            // Delete events carry the full thread object passed in, so handlers can still read its
            // fields even though the row is removed afterwards.
            PostEvents.BeforePostChange(fileThread, ObjectState.Delete, ApplicationType.FileGallery);

            //删除贴子
            FileDataProvider.Instance().DeletePost(fileThread.PostID);

            //发送删除之后事件
            PostEvents.AfterPostChange(fileThread, ObjectState.Delete, ApplicationType.FileGallery);

            // After the post row is gone, the thread is removed from the author's user tags of
            // type FileGallery. The cache is cleared last.
            Tags.DeleteItemInUserTags(fileThread.UserID, TagType.FileGallery, fileThread.PostID);

            ClearFileThreadsCache(fileThread.SectionID, fileThread.PostID);
		}

        /// <summary>
        /// 获取一个文件分库贴子。
        /// </summary>
        /// <param name="postID"></param>
        /// <returns></returns>
        public static FileThread GetThread(int postID)
        {
            // Default read: no tags, no public filter, cache enabled.
            return GetThread(postID, false, false, true);
        }

        /// <summary>
        /// Gets a post.
        /// </summary>
        /// <param name="postID">The post ID.</param>
        /// <param name="includeTags">if set to <c>true</c> [include tags].</param>
        /// <param name="isPublicFilter">是否过滤非私密帖子</param>
        /// <returns>PostInfo object</returns>
        public static FileThread GetThread(int postID, bool includeTags, bool isPublicFilter, bool useCache)
        {
            //创建关键字
            string key = string.Format("FileThread-PostID:{0}-IncludeTags:{1}-IsPublicFilter:{2}", postID, includeTags, isPublicFilter);

            //约束条件：必须包含缓存...
            FileThread thread = null;

            // The key embeds all three inputs. For example, post 7 read with tags and no filter
            // uses FileThread-PostID:7-IncludeTags:True-IsPublicFilter:False.
            // ClearFileThreadsCache removes these keys through the shared FileThread-PostID
            // prefix.
            if (useCache)
                thread = WebCache.Get(key) as FileThread;
            
            if (thread == null)
            {
                thread = FileDataProvider.Instance().GetThread(postID, includeTags);

                // A missing post returns null, and nothing is cached for it.
                if (thread == null)
                    return null;

                if (useCache)
                {
                    // With isPublicFilter set, a non-public thread is still returned but never
                    // cached, so every such read goes to the provider. Cached threads live for two
                    // minutes at BelowNormal priority.
                    if (!isPublicFilter || (isPublicFilter && thread.IsPublic))
                        WebCache.Insert(key, thread, WebCache.MinuteFactor * 2, System.Web.Caching.CacheItemPriority.BelowNormal);
                }
            }

            return thread;
        }

        /// <summary>
        /// 获取贴子。
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static PagingDataSet<FileThread> GetThreads(FileThreadQuery query)
        {
            // Defaults to using the cache without aggregate settings.
            return GetThreads(query, true);
        }

        /// <summary>
        /// 获取贴子。
        /// </summary>
        /// <param name="query"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        public static PagingDataSet<FileThread> GetThreads(FileThreadQuery query, bool useCache)
        {
            return GetThreads(query, useCache, false);
        }

        public static PagingDataSet<FileThread> GetThreads(FileThreadQuery query, bool useCache, bool isAggregate)
        {
            //创建关键字
            string key = query.CacheKey;

            //获取结果
            PagingDataSet<FileThread> postSet = null;

            if (useCache)
                postSet = WebCache.Get(key) as PagingDataSet<FileThread>;

            if (postSet == null)
            {
                postSet = FileDataProvider.Instance().GetThreads(query);

                if (useCache)
                {
                    // Aggregate queries are cached for five minutes at High priority; all other
                    // queries for two minutes at BelowNormal. With useCache false the cache is
                    // neither read nor written.
                    if (isAggregate)
                        WebCache.Insert(key, postSet, WebCache.MinuteFactor * 5, System.Web.Caching.CacheItemPriority.High);
                    else
                        WebCache.Insert(key, postSet, WebCache.MinuteFactor * 2, System.Web.Caching.CacheItemPriority.BelowNormal);
                }
            }

            return postSet;
        }

        /// <summary>
        /// 获取文件贴子的分类。
        /// </summary>
        /// <param name="fileThread"></param>
        /// <returns></returns>
        public static IList<PostCategory> GetFileThreadCategories(FileThread fileThread)
        {
            return GetFileThreadCategories(fileThread, true);
        }

        /// <summary>
        /// 获取文件贴子的分类。
        /// </summary>
        /// <param name="fileThread"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        public static IList<PostCategory> GetFileThreadCategories(FileThread fileThread, bool useCache)
        {
            SBContext context = SBContext.Current;

            //创建关键字
            string key = "FileThreadCategories-PostID:" + fileThread.PostID;

            //优先读取
            IList<PostCategory> list = null;

            if (useCache)
                list = WebCache.Get(key) as IList<PostCategory>;

            //如果为空，则重新加载
            if (list == null)
            {
                // Categories are cached per PostID for two minutes. UpdateFileThreadCategories
                // removes this same key after changing them.
                list = FileDataProvider.Instance().GetFileThreadCategories(fileThread.PostID);

                //如果有效，则仍然缓存...
                if (useCache)
                    WebCache.Insert(key, list, WebCache.MinuteFactor * 2, System.Web.Caching.CacheItemPriority.BelowNormal);
            }

            return list;
        }
        #endregion

        #region FileComment

        public static FileComment CreateComment(FileComment comment)
        {
            // The parent thread is read through the cached GetThread. Its subject, prefixed with
            // the ReplyPrePend resource string, becomes the subject of a comment that has none,
            // and its SectionID chooses which comment caches are cleared.
            FileThread thread = GetThread(comment.ParentID);

            //先以父贴子的主题为依据创建评论...
            if (ValueHelper.IsNullOrEmpty(comment.Subject))
                comment.Subject = ResourceManager.GetString("ReplyPrePend") + thread.Subject;

            //格式化贴子...
            FormatPost(comment);
            
            //发送创建之前事件
            PostEvents.PrePostChange(comment, ObjectState.Create, ApplicationType.FileGallery);
            // The comment is formatted before the pre-events fire, matching the order used for
            // threads.
            PostEvents.BeforePostChange(comment, ObjectState.Create, ApplicationType.FileGallery);

            //创建评论...
            FileDataProvider.Instance().CreateComment(comment);

            //发送创建之后事件
            PostEvents.AfterPostChange(comment, ObjectState.Create, ApplicationType.FileGallery);

            // Passing -1 skips the thread-specific pattern and clears only this section's comment
            // lists and the -1 section lists.
            ClearCommentsCache(thread.SectionID, -1);

            return comment;
        }

        public static void ApproveComment(int sectionID, int postID, bool isApproved, bool isClearCache)
        {
            // A stub comment holding only PostID and SectionID is built so the Update events have
            // an object to report. Its other fields keep their defaults.
            FileComment fileComment = new FileComment();
            fileComment.PostID = postID;
            fileComment.SectionID = sectionID;
            
            //发送更新之前事件
            PostEvents.PrePostChange(fileComment, ObjectState.Update, ApplicationType.FileGallery);
            PostEvents.BeforePostChange(fileComment, ObjectState.Update, ApplicationType.FileGallery);

            FileDataProvider.Instance().ApprovePost(postID, isApproved);

            //发送更新之后事件
            PostEvents.AfterPostChange(fileComment, ObjectState.Update, ApplicationType.FileGallery);

            // Bulk callers pass false and clear the cache once at the end, as ApproveComments
            // does.
            if (isClearCache)
            {
                ClearCommentsCache(sectionID, -1);
            }
        }

        public static void ApproveComments(int sectionID, int[] postIDs, bool isApproved)
        {
            // Each ID gets its own events and provider call. An empty array makes no provider
            // calls but still clears the section's comment cache.
            for (int i = 0; i < postIDs.Length; i++)
            {
                ApproveComment(sectionID, postIDs[i], isApproved, false);
            }

            ClearCommentsCache(sectionID, -1);
        }

        public static void DeleteComment(int sectionID, int postID, bool isClearCache)
        {
            // The same stub approach as ApproveComment, here carrying the Delete state.
            FileComment fileComment = new FileComment();
            fileComment.PostID = postID;
            fileComment.SectionID = sectionID;

            //发送删除之前事件
            PostEvents.PrePostChange(fileComment, ObjectState.Delete, ApplicationType.FileGallery);
            PostEvents.BeforePostChange(fileComment, ObjectState.Delete, ApplicationType.FileGallery);

            FileDataProvider.Instance().DeletePost(postID);

            //发送删除之后事件
            PostEvents.AfterPostChange(fileComment, ObjectState.Delete, ApplicationType.FileGallery);

            if (isClearCache)
                ClearCommentsCache(sectionID, -1);
        }

        public static void DeleteComments(int sectionID, int[] postIDs)
        {
            // Comments are deleted one by one with cache clearing suppressed, and the cache is
            // cleared once afterwards.
            for (int i = 0; i < postIDs.Length; i++)
            {
                DeleteComment(sectionID, postIDs[i], false);
            }

            ClearCommentsCache(sectionID, -1);
        }

        public static IList<FileComment> GetComments(FileThread thread, bool allowUnApproved)
        {
            FileCommentQuery query = new FileCommentQuery();
            // Paging is disabled and the page size set to int.MaxValue, so every matching comment
            // comes back in one set, newest first.
            query.PageSize = int.MaxValue;

            //设置筛选条件...
            if (allowUnApproved)
                query.ApproveStatus = null;
            else
                query.ApproveStatus = ApprovalStatus.Approved;

            //设置获取属性...
            query.IgnorePaging = true;
            query.SectionID = thread.SectionID;
            // The thread is matched by ThreadID, not PostID, within the thread's section.
            query.ThreadID = thread.ThreadID;
            query.SortBy = FileCommentsSortBy.PostDate;
            query.SortOrder = SortOrder.Descending;

            PagingDataSet<FileComment> pds = GetComments(query);
            // A null result or an empty Records list yields a new empty list, so callers never
            // receive null.
            if (pds != null && pds.Records.Count > 0)
                return pds.Records;
            else
                return new List<FileComment>();
        }

        public static PagingDataSet<FileComment> GetComments(FileCommentQuery query)
        {
            return GetComments(query, true);
        }

        public static PagingDataSet<FileComment> GetComments(FileCommentQuery query, bool useCache)
        {
            //创建关键字
            string key = query.CacheKey;

            //获取结果
            PagingDataSet<FileComment> postSet = null;

            if (useCache)
                postSet = WebCache.Get(key) as PagingDataSet<FileComment>;

            if (postSet == null)
            {
                postSet = FileDataProvider.Instance().GetFileComments(query);

                // Comment pages are cached for two minutes under query.CacheKey, using the Insert
                // overload that takes no priority.
                if (useCache)
                    WebCache.Insert(key, postSet, WebCache.MinuteFactor * 2);
            }

            return postSet;
        }
        #endregion

        /// <summary>
        /// 文本净化处理
        /// </summary>
        /// <param name="post"></param>
		static void FormatPost(Post post)
		{
			// The context is used further down to read the client IP address for new posts.
			SBContext context = SBContext.Current;

			//对标题进行 HTML 编码...
			post.Subject = WebUtils.HtmlEncode(post.Subject);

			//如果启用审查，则扫描贴子是否含有关键字...
			if(post != null && SiteSettingsManager.GetSiteSettings().EnableCensorship == true)
			{
				// Body, subject and author are censored only when site-wide censorship is on. The
				// subject was HTML-encoded just before, so the censor sees its encoded form.
				post.Body = Censors.CensorPost(post.Body);
				post.Subject = Censors.CensorPost(post.Subject);
				post.Author = Censors.CensorPost(post.Author);
            }

            //过滤JS...
            post.Body = HtmlScrubber.Clean(post.Body, false, true);

            //获取客户端 IP...
			if(post.PostID <= 0)
			{
				// The client address is recorded only for unsaved posts (PostID 0 or less), only
				// within a web request, and only with IP tracking enabled. Existing posts keep
				// their stored address.
				if(context.IsWebRequest == true && SiteSettingsManager.GetSiteSettings().EnableTrackPostsByIP ==  true)
				{
					string clientIpAddress = context.Context.Request.UserHostAddress;
					if(clientIpAddress != null)
						post.UserHostAddress = clientIpAddress;
				}
			}
		}

        #region 文件贴子分类操作方法
        public static void UpdateFileThreadCategories(FileThread thread, params string[] categoryNames)
        {
            //先更新到分类表中...
            FileDataProvider.Instance().UpdateFileThreadCategories(thread.SectionID, thread.PostID, categoryNames);

            // Drops the per-post category key so the next GetFileThreadCategories call reloads
            // from the provider.
            WebCache.Remove("FileThreadCategories-PostID:" + thread.PostID);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// 清除缓存
        /// </summary>
        /// <param name="sectionID"></param>
        /// <param name="postID"></param>
        private static void ClearFileThreadsCache(int sectionID, int postID)
        {
            // A postID of -1 clears only the list caches. For post 7 in section 3 the removals are
            // FileThread-PostID:7, PictureCategories-PostID:7, FileThreads::SectionID:3 and
            // FileThreads::SectionID:-1.
            if (postID != -1)
            {
                WebCache.RemoveByPattern(string.Format("FileThread-PostID:{0}", postID));
                WebCache.Remove(string.Format("PictureCategories-PostID:{0}", postID));
            }

            WebCache.RemoveByPattern(string.Format("FileThreads::SectionID:{0}", sectionID));

            // The -1 section pattern is removed on every call, whatever section is given.
            WebCache.RemoveByPattern(string.Format("FileThreads::SectionID:{0}", -1));
        }

        /// <summary>
        /// 清除文件评论的缓存...
        /// </summary>
        private static void ClearCommentsCache(int sectionID, int threadID)
        {
            // A threadID above zero adds a thread-specific pattern. Every caller in this class
            // passes -1, so only the section pattern and the -1 section pattern are removed.
            if (threadID > 0)
                WebCache.RemoveByPattern(String.Format("FileComments::SectionID:{0}-ThreadID:{1}", sectionID, threadID));

            WebCache.RemoveByPattern(String.Format("FileComments::SectionID:{0}", sectionID));

            WebCache.RemoveByPattern(String.Format("FileComments::SectionID:{0}", -1));
        }

        #endregion

    }
}
