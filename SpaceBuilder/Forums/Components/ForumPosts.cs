/*
 * Static entry points for forum threads, posts and their attachments, backed by ForumDataProvider
 * and a shared WebCache. Create and update calls HTML-encode the subject and raise
 * PostEvents.PrePostChange and BeforePostChange. They then write through the provider and pass the
 * stored post to SaveAttachmentsAndFilterPostBody, which may write it a second time. After that
 * they clear caches and raise AfterPostChange. Reads check WebCache under a key built from an ID
 * or the query's CacheKey, fall back to the provider, and cache the result for
 * WebCache.MinuteFactor * 2. Within this class, only ClearCache removes those entries.
 */
using System;
using System.Collections.Generic;
using TunyNet.Caching;
using TunyNet.Data.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Forums.Providers;
using SpaceBuilder.Posts.Components;
using TunyNet.Utils;

namespace SpaceBuilder.Forums.Components
{
    public class ForumPosts
    {
        #region Cache Key format
        /// <summary>
        /// Key formats filled with one ID. ClearCache removes these exact keys, so a change to any
        /// format must be made in GetThreadByPostID, GetThread or GetPost and in ClearCache
        /// together.
        /// </summary>
        private static readonly string CackeKey_ForumThreadByPostID = "ForumThread-PostID:{0}";
        private static readonly string CackeKey_ForumThreadByThreadID = "ForumThread-ThreadID:{0}";
        private static readonly string CackeKey_ForumPost = "ForumPost:{0}";
        #endregion

        #region Thread and posts CRUD

        /// <summary>
        /// Returns the object the provider gives back, not the argument. Attachment saving, the
        /// After event and cache clearing all work on that returned thread, so they see the IDs as
        /// stored.
        /// </summary>
        public static ForumThread CreateThread(ForumThread thread, User postUser)
        {
            SBContext sbContext = SBContext.Current;
            {
                // The host address is copied only during a web request that reports one; otherwise
                // the thread keeps whatever UserHostAddress it already carried.
                if (sbContext.IsWebRequest && sbContext.Context.Request.UserHostAddress != null)
                    thread.UserHostAddress = sbContext.Context.Request.UserHostAddress;
            }

            // Encoding happens before any event fires, so handlers and the provider both see the
            // encoded subject.
            thread.Subject = WebUtils.HtmlEncode(thread.Subject);

            PostEvents.PrePostChange(thread, ObjectState.Create, ApplicationType.ForumApplication);
            PostEvents.BeforePostChange(thread, ObjectState.Create, ApplicationType.ForumApplication);

            ForumDataProvider dataProvider = ForumDataProvider.Instance();
            // The attachment step that follows needs the stored PostID, which is why it runs only
            // after this write.
            ForumThread newThread = dataProvider.CreateThread(thread);

            //Save post attachments
            SaveAttachmentsAndFilterPostBody(newThread);

            PostEvents.AfterPostChange(newThread, ObjectState.Create, ApplicationType.ForumApplication);

            // Passing -1 for thread and post IDs skips the per-thread and per-post removals, so
            // only the thread lists for the club (narrowed to the section when it is positive) are
            // dropped.
            ClearCache(newThread.ClubID, newThread.SectionID, -1, -1);

            return newThread;
        }

        /// <summary>
        /// Same pipeline as CreateThread with ObjectState.Update, but there is no host address
        /// capture, and the cache is cleared before AfterPostChange fires rather than after it.
        /// </summary>
        public static void UpdateThread(ForumThread thread)
        {
            thread.Subject = WebUtils.HtmlEncode(thread.Subject);

            PostEvents.PrePostChange(thread, ObjectState.Update, ApplicationType.ForumApplication);
            PostEvents.BeforePostChange(thread, ObjectState.Update, ApplicationType.ForumApplication);

            ForumDataProvider dataProvider = ForumDataProvider.Instance();
            dataProvider.UpdateThread(thread);

            //Save post attachments
            SaveAttachmentsAndFilterPostBody(thread);

            ClearCache(thread.ClubID, thread.SectionID, thread.ThreadID, thread.PostID);

            PostEvents.AfterPostChange(thread, ObjectState.Update, ApplicationType.ForumApplication);
        }

        public static void MoveThread(int threadID, int moveToSectionID)
        {
            //Get Thread model
            ForumThread thread = GetThread(threadID);

            // The thread was loaded before this call so its old SectionID is still known. The old
            // ID is needed to find the attachment files and to clear the old section's thread
            // lists.
            ForumDataProvider dataProvider = ForumDataProvider.Instance();
            dataProvider.MoveThread(threadID, moveToSectionID);

            //Move attachments
            ForumConfiguration forumSettings = ForumConfiguration.Instance();
            forumSettings.AttachmentSettings.MoveThreadAttachmentFromDisk(thread.SectionID, moveToSectionID, thread.PostID);
            // Each reply's attachments are moved by its own PostID between the same two sections.
            // The post set comes from GetPostSet and may be a cached copy.
            if (thread.ReplyCount > 0)
            {
                PostSet postSet = GetPostSet(thread.ThreadID);
                foreach (ForumPost reply in postSet.Replies)
                {
                    forumSettings.AttachmentSettings.MoveThreadAttachmentFromDisk(thread.SectionID, moveToSectionID, reply.PostID);
                }
            }

            // Both the destination and the origin lists are cleared. Passing threadID also drops
            // the cached thread and its post sets, whose SectionID no longer matches.
            ClearCache(thread.ClubID, moveToSectionID, threadID, -1);
            ClearCache(thread.ClubID, thread.SectionID, threadID, -1);
        }

        public static void UpdateThreadStatus(int threadID, ThreadStatus status)
        {
            ForumDataProvider dataProvider = ForumDataProvider.Instance();
            dataProvider.UpdateThreadStatus(threadID, status);

            // The thread is read after the write only to get the IDs that ClearCache needs; it may
            // come from the cache and still show the old status.
            ForumThread thread = GetThread(threadID);

            ClearCache(thread.ClubID, thread.SectionID, thread.ThreadID, thread.PostID);
        }

        public static void SetEssential(int threadID, bool isEssential)
        {
            ForumDataProvider dataProvider = ForumDataProvider.Instance();
            dataProvider.SetEssential(threadID, isEssential);

            ForumThread thread = GetThread(threadID);

            // The event fires only when a thread is marked essential; clearing the flag raises
            // none.
            if (isEssential)
            {
                PostEvents.SetEssential(thread, ApplicationType.ForumApplication);
            }

            ClearCache(thread.ClubID, thread.SectionID, thread.ThreadID, thread.PostID);
        }

        public static void ApprovePost(int postID)
        {
            ForumDataProvider dataProvider = ForumDataProvider.Instance();
            // Only the store is updated here; no cache entry is removed, so cached copies of the
            // post keep their earlier state until they expire.
            dataProvider.ApprovePost(postID);
        }

        public static ForumPost CreatePost(ForumPost post, User postUser)
        {
            SBContext sbContext = SBContext.Current;
            // Same host address capture as CreateThread.
            if (sbContext.IsWebRequest && sbContext.Context.Request.UserHostAddress != null)
                post.UserHostAddress = sbContext.Context.Request.UserHostAddress;

            post.Subject = WebUtils.HtmlEncode(post.Subject);

            PostEvents.PrePostChange(post, ObjectState.Create, ApplicationType.ForumApplication);
            PostEvents.BeforePostChange(post, ObjectState.Create, ApplicationType.ForumApplication);

            ForumDataProvider dataProvider = ForumDataProvider.Instance();
            ForumPost newPost = dataProvider.CreatePost(post);

            //Save post attachments
            SaveAttachmentsAndFilterPostBody(newPost);

            PostEvents.AfterPostChange(newPost, ObjectState.Create, ApplicationType.ForumApplication);

            // When Forum is null, -1 is passed as clubID, which skips thread-list removal.
            // ParentID is passed as the post ID, so the parent's entries are dropped: for a reply
            // with ParentID 7 in thread 3, that removes ForumThread-ThreadID:3, the
            // ForumPostSets::ThreadID:3 pattern, ForumThread-PostID:7 and ForumPost:7.
            if (newPost.Forum == null)
            {
                ClearCache(-1, post.SectionID, post.ThreadID, post.ParentID);
            }
            else
            {
                ClearCache(newPost.Forum.ClubID, post.SectionID, post.ThreadID, post.ParentID);
            }
            return newPost;
        }

        public static void UpdatePost(ForumPost post)
        {
            // Update has no host address capture; the subject is encoded again on every update.
            post.Subject = WebUtils.HtmlEncode(post.Subject);

            PostEvents.PrePostChange(post, ObjectState.Update, ApplicationType.ForumApplication);
            PostEvents.BeforePostChange(post, ObjectState.Update, ApplicationType.ForumApplication);

            ForumDataProvider dataProvider = ForumDataProvider.Instance();
            dataProvider.UpdatePost(post);

            //Save post attachments
            SaveAttachmentsAndFilterPostBody(post);

            // Same null-Forum handling as CreatePost, except the post's own ID is cleared rather
            // than its parent's.
            if (post.Forum != null)
            {
                ClearCache(post.Forum.ClubID, post.SectionID, post.ThreadID, post.PostID);
            }
            else
            {
                ClearCache(-1, post.SectionID, post.ThreadID, post.PostID);
            }

            PostEvents.AfterPostChange(post, ObjectState.Update, ApplicationType.ForumApplication);
        }

        public static void DeletePost(int postID)
        {
            //Get post model
            ForumPost post = GetPost(postID);

            //Delete attachments if it's a thread
            if (post.ParentID == 0)
            {
                //Need to delete post and replies
                PostSet postSet = GetPostSet(post.ThreadID);

                // This branch runs when ParentID is 0, which marks a thread's opening post.
                // Attachment files and records are then removed for the thread post and for every
                // reply in its post set.
                DeleteAttachment(postSet.Thread);

                foreach (ForumPost reply in postSet.Replies)
                {
                    DeleteAttachment(reply);
                }

                // Thread-level clear drops the club/section lists, the cached thread, its post
                // sets and the entries for the thread's own post.
                ClearCache(postSet.Thread.ClubID, postSet.Thread.SectionID, postSet.Thread.ThreadID, postSet.Thread.PostID);
            }
            else
            {
                DeleteAttachment(post);

                // A reply passes -1 as clubID, so deleting a reply leaves thread lists cached.
                ClearCache(-1, post.SectionID, post.ThreadID, post.PostID);
            }

            ForumDataProvider dataProvider = ForumDataProvider.Instance();
            // The store delete runs only after the attachments are gone and the cache is cleared.
            dataProvider.DeletePost(postID);

            // Deletes raise only AfterPostChange, with the post as it was loaded before the
            // delete.
            PostEvents.AfterPostChange(post, ObjectState.Delete, ApplicationType.ForumApplication);
        }

        public static ForumThread GetThreadByPostID(int postID)
        {
            return GetThreadByPostID(postID, true);
        }
        /// <summary>
        /// The cache is read only when useCache is true. On a miss the provider is queried, and the
        /// result is stored only when useCache is true, so passing false neither reads nor
        /// refreshes the entry. A null result is a miss every time, so an unknown ID reaches the
        /// provider on each call.
        /// </summary>
        public static ForumThread GetThreadByPostID(int postID, bool useCache)
        {
            string cachekey = string.Format(CackeKey_ForumThreadByPostID, postID);
            ForumThread thread = null;

            if (useCache)
                thread = WebCache.Get(cachekey) as ForumThread;

            if (thread == null)
            {
                ForumDataProvider dp = ForumDataProvider.Instance();
                thread = dp.GetThreadByPostID(postID);

                if (useCache)
                    WebCache.Insert(cachekey, thread, WebCache.MinuteFactor * 2);
            }

            return thread;
        }

        public static ForumThread GetThread(int threadID)
        {
            return GetThread(threadID, true);
        }
        /// <summary>
        /// Same cache-aside logic as GetThreadByPostID, keyed by thread ID; ClearCache removes this
        /// key whenever it receives a positive threadID.
        /// </summary>
        public static ForumThread GetThread(int threadID, bool useCache)
        {
            string cachekey = string.Format(CackeKey_ForumThreadByThreadID, threadID);
            ForumThread thread = null;

            if (useCache)
                thread = WebCache.Get(cachekey) as ForumThread;

            if (thread == null)
            {
                ForumDataProvider dp = ForumDataProvider.Instance();
                thread = dp.GetThread(threadID);

                if (useCache)
                    WebCache.Insert(cachekey, thread, WebCache.MinuteFactor * 2);
            }

            return thread;
        }

        public static ForumPost GetPost(int postID)
        {
            return GetPost(postID, true);
        }
        /// <summary>
        /// Same cache-aside logic, keyed by post ID; ClearCache removes it whenever it receives a
        /// positive postID.
        /// </summary>
        public static ForumPost GetPost(int postID, bool useCache)
        {
            string cachekey = string.Format(CackeKey_ForumPost, postID);
            ForumPost post = null;

            if (useCache)
                post = WebCache.Get(cachekey) as ForumPost;

            if (post == null)
            {
                ForumDataProvider dp = ForumDataProvider.Instance();
                post = dp.GetPost(postID);

                if (useCache)
                    WebCache.Insert(cachekey, post, WebCache.MinuteFactor * 2);
            }

            return post;
        }

        public static PagingDataSet<ForumThread> GetThreads(ForumThreadQuery query)
        {
            return GetThreads(query, true);
        }
        public static PagingDataSet<ForumThread> GetThreads(ForumThreadQuery query, bool useCache)
        {
            // The key comes from the query. Writes invalidate these lists only through
            // ClearCache's ForumThreads::ClubID patterns, so the query's key has to match them.
            string cachekey = query.CacheKey;
            PagingDataSet<ForumThread> threads = null;

            if (useCache)
                threads = WebCache.Get(cachekey) as PagingDataSet<ForumThread>;

            if (threads == null)
            {
                ForumDataProvider dp = ForumDataProvider.Instance();
                threads = dp.GetThreads(query);

                if (useCache)
                    WebCache.Insert(cachekey, threads, WebCache.MinuteFactor * 2);
            }
            return threads;
        }

        /// <summary>
        /// Gets a PostSet
        /// </summary>
        public static PostSet GetPostSet(int threadID)
        {
            // Builds a query covering the whole thread: PostApprovalStatus null, paging ignored
            // and page size 10000. MoveThread and DeletePost use it to reach every reply.
            ForumPostSetQuery query = new ForumPostSetQuery();
            query.ThreadID = threadID;
            query.PostApprovalStatus = null;
            query.IgnorePaging = true;
            query.SetPageSize(10000);

            return GetPostSet(query);
        }

        public static PostSet GetPostSet(ForumPostSetQuery query)
        {
            return GetPostSet(query, true);
        }
        public static PostSet GetPostSet(ForumPostSetQuery query, bool useCache)
        {
            // ClearCache removes these sets with the ForumPostSets::ThreadID pattern, which relies
            // on the query's CacheKey matching it.
            string cachekey = query.CacheKey;
            PostSet postSet = null;

            if (useCache)
                postSet = WebCache.Get(cachekey) as PostSet;

            if (postSet == null)
            {
                ForumDataProvider dp = ForumDataProvider.Instance();
                postSet = dp.GetPostSet(query);

                if (useCache)
                    WebCache.Insert(cachekey, postSet, WebCache.MinuteFactor * 2);
            }
            return postSet;
        }
        #endregion

        #region Private methods
        
        /// <summary>
        /// Setup temporary attachment filefilesystem and post body
        /// </summary>
        /// <param name="forumPost"></param>
        private static void SaveAttachmentsAndFilterPostBody(ForumPost forumPost)
        {
            // Temporary attachments are looked up by section and user, not by post, so every
            // pending upload the author has in that section is bound to this post. Once any exist,
            // the body is rewritten and the post is written again.
            ForumAttachmentSettings forumAttachmentSettings = ForumConfiguration.Instance().AttachmentSettings;
            List<TempPostAttachment> tempPostAttachments =
                PostAttachments.GetTemporaryPostAttachments(forumPost.SectionID, forumPost.UserID);

            // With no temporaries, nothing is saved and the body is left unchanged.
            if (tempPostAttachments != null && tempPostAttachments.Count > 0)
            {
                foreach (TempPostAttachment pa in tempPostAttachments)
                {
                    // Files go to disk only for non-null, non-remote attachments while file-system
                    // storage is on. The others skip this step but are still included in
                    // ToggleTemporarys below.
                    if (pa != null && !pa.IsRemote && forumAttachmentSettings.EnableFileSystemStorage)
                    {
                        if (pa.IsImage)
                        {
                            SiteSettings siteSettings = SiteSettingsManager.GetSiteSettings();
                            //Watermark
                            if (siteSettings.WatermarkType != WatermarkType.None && siteSettings.EnableWatermarkForForumAttachment)
                            {
                                // Both dimensions must strictly exceed the minimums: with minimums
                                // of 200 by 200, a 200 by 300 image gets no watermark.
                                if (pa.Width > siteSettings.WatermarkMinWidth &&
                                    pa.Height > siteSettings.WatermarkMinHeight)
                                {
                                    System.Drawing.Bitmap bmp = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(pa.Content, true);
                                    System.IO.Stream watermarkStream = null;
                                    if (siteSettings.WatermarkType == WatermarkType.Text)
                                    {
                                        Utils.Watermark.AddWatermarkText(bmp, siteSettings.WatermarkText,
                                            siteSettings.WatermarkPosition, siteSettings.WatermarkAlpha,
                                            siteSettings.WatermarkQuality, out watermarkStream);
                                    }
                                    else if (siteSettings.WatermarkType == WatermarkType.Image)
                                    {
                                        Utils.Watermark.AddWatermarkImage(bmp, siteSettings.WatermarkImagePhysicalPath,
                                            siteSettings.WatermarkPosition, siteSettings.WatermarkAlpha, siteSettings.WatermarkQuality,
                                            out watermarkStream);
                                    }
                                    // If neither branch produced a stream, the unmarked content is
                                    // saved as is.
                                    if (watermarkStream != null)
                                        pa.Content = watermarkStream;
                                }
                            }
                        }
                        forumAttachmentSettings.SaveAttachmentToDisk(pa, forumPost.SectionID, forumPost.PostID);
                    }
                }

                // The last argument is the negation of EnableDataStoreStorage. The returned list
                // supplies the AttachmentIDs used to rewrite the body.
                List<TempPostAttachment> toggledAttachments = PostAttachments.ToggleTemporarys(ApplicationType.ForumApplication, forumPost.SectionID,
                                                                              forumPost.PostID, forumPost.UserID,
                                                                              !forumAttachmentSettings.
                                                                                   EnableDataStoreStorage);
                forumPost.Body = FilterAttachmentInPostBody(toggledAttachments, forumPost.Body);
                // This is the second store write for the post; the first was made by the caller
                // before this method ran.
                ForumDataProvider.Instance().UpdatePost(forumPost);
            }
        }
        /// <summary>
        /// Filter post attachment, add AttachmentID parameter to src of image
        /// and href of link
        /// </summary>
        /// <param name="tempPostAttachments"></param>
        /// <param name="postBody"></param>
        /// <returns></returns>
        private static String FilterAttachmentInPostBody(List<TempPostAttachment> tempPostAttachments, String postBody)
        {
            // For each attachment, img src and a href URLs that carry its GUID are rewritten. A
            // URL such as ForumAttachment.ashx?AttachmentGuid=<guid>&x=1 with ID 42 becomes
            // ForumAttachment.ashx?AttachmentID=42, because the lazy match after the GUID drops
            // the rest up to the closing quote. The patterns pass through String.Format, so any
            // literal brace added to them must be doubled.
            string ImageFilter = @"<img (.*?)src=(\""|')(.*?)ForumAttachment.ashx\?AttachmentGuid=.*?(\""|').*?\/>";
            string AttachmentLinkFilter = @"<a (.*?)href=(\""|').*?ForumAttachment.ashx\?AttachmentGuid=.*?(\""|').*?>.+?</a>";
            string GroupRegex = @"(?<AttachmentGroupStart1><a (.*?)href=(\""|')(.*?)ForumAttachment.ashx\?)AttachmentGuid={0}.*?(?<AttachmentGroupStart2>(\""|')(.*?)>(.*?)<img (.*?)src=(\""|')(.*?)ForumAttachment.ashx\?)AttachmentGuid={0}.*?(?<AttachmentGroupEnd>(\""|').*?\/>(.*?)</a>)";
            string GroupRegexForSingleImage = @"(?<AttachmentGroupStart><img (.*?)src=(\""|')(.*?)ForumAttachment.ashx\?)AttachmentGuid={0}.*?(?<AttachmentGroupEnd>(\""|').*?\/>)";
            string GroupRegexForSingleLink = @"(?<AttachmentGroupStart><a (.*?)href=(\""|').*?ForumAttachment.ashx\?)AttachmentGuid={0}.*?(?<AttachmentGroupEnd>(\""|').*?>.+?</a>)";

            foreach (TempPostAttachment tpa in tempPostAttachments)
            {
                if (tpa != null)
                {
                    if (tpa.IsImage)
                    {
                        // A link wrapping an image with the same GUID is handled first, so both
                        // URLs are rewritten together; reg.Replace rewrites every match in a
                        // single call.
                        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(String.Format(GroupRegex, tpa.AttachmentGuid.ToString()), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        System.Text.RegularExpressions.Match match = reg.Match(postBody);
                        while (match.Success)
                        {
                            postBody = reg.Replace(postBody, "${AttachmentGroupStart1}AttachmentID=" + tpa.AttachmentID +
                                "${AttachmentGroupStart2}AttachmentID=" + tpa.AttachmentID + "${AttachmentGroupEnd}");
                            match = match.NextMatch();
                        }

                        // This pass handles standalone images that still carry the GUID after the
                        // linked-image pass.
                        reg = new System.Text.RegularExpressions.Regex(String.Format(GroupRegexForSingleImage, tpa.AttachmentGuid.ToString()), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        match = reg.Match(postBody);
                        while (match.Success)
                        {
                            postBody = reg.Replace(postBody, "${AttachmentGroupStart}AttachmentID=" + tpa.AttachmentID +
                                "${AttachmentGroupEnd}");
                            match = match.NextMatch();
                        }
                    }
                    else
                    {
                        // Attachments that are not images are matched only as links.
                        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(String.Format(GroupRegexForSingleLink, tpa.AttachmentGuid.ToString()), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        System.Text.RegularExpressions.Match match = reg.Match(postBody);
                        while (match.Success)
                        {
                            postBody = reg.Replace(postBody, "${AttachmentGroupStart}AttachmentID=" + tpa.AttachmentID +
                                "${AttachmentGroupEnd}");
                            match = match.NextMatch();
                        }
                    }
                }
            }

            // Links and images that still contain an AttachmentGuid URL after all rewrites are
            // deleted from the body. Links go first, so a link wrapping an unresolved image is
            // removed together with the image.
            postBody = System.Text.RegularExpressions.Regex.Replace(postBody, AttachmentLinkFilter, string.Empty,
                                                                    System.Text.RegularExpressions.RegexOptions.
                                                                        IgnoreCase);
            postBody = System.Text.RegularExpressions.Regex.Replace(postBody, ImageFilter, string.Empty,
                                                                    System.Text.RegularExpressions.RegexOptions.
                                                                        IgnoreCase);

            return postBody;
        }

        /// <summary>
        /// The record is added under the forum application first. The file is written to disk only
        /// when file-system storage is on, using the attachment's own SectionID and PostID.
        /// </summary>
        public static void AddAttachment(PostAttachment pa)
        {
            ForumAttachmentSettings forumAttachmentSettings = ForumConfiguration.Instance().AttachmentSettings;
            PostAttachments.Add(pa, ApplicationType.ForumApplication);

            if (forumAttachmentSettings.EnableFileSystemStorage)
            {
                forumAttachmentSettings.SaveAttachmentToDisk(pa, pa.SectionID, pa.PostID);
            }
        }
        /// <summary>
        /// IO and security errors from disk deletion are logged, and any other exception is
        /// swallowed. In every one of these cases the attachment records are still deleted
        /// afterwards.
        /// </summary>
        public static void DeleteAttachment(ForumPost post)
        {
            ForumAttachmentSettings forumAttachmentSettings = ForumConfiguration.Instance().AttachmentSettings;

            try
            {
                forumAttachmentSettings.DeletePostFromDisk(post);
            }
            catch (System.IO.IOException ioe)
            {
                new SBException(SBExceptionType.UploadError,
                                "AddAttachment: Permission to delete file on filesystem denied.", ioe).Log();
            }
            catch (System.Security.SecurityException se)
            {
                new SBException(SBExceptionType.UploadError,
                                "AddAttachment: Permission to delete file on filesystem denied.", se).Log();
            }
            catch
            {
            }
            PostAttachments.Deletes(post.PostID, ApplicationType.ForumApplication);
        }

        public static List<PostAttachment> GetAttachments(int postID)
        {
            return PostAttachments.GetPostAttachtments(postID, ApplicationType.ForumApplication);
        }


        /// <summary>
        /// For clubID 0, the ClubID:0 thread lists are dropped and forumID is ignored. A positive
        /// clubID drops its club-and-forum lists when forumID &gt; 0, and otherwise all the club's
        /// lists; a negative one skips lists. For example, ClearCache(5, 12, 30, 40) removes
        /// pattern ForumThreads::ClubID:5-ForumID:12, key ForumThread-ThreadID:30, pattern
        /// ForumPostSets::ThreadID:30, and keys ForumThread-PostID:40 and ForumPost:40.
        /// </summary>
        private static void ClearCache(int clubID, int forumID, int threadID, int postID)
        {
            if (clubID == 0)
            {
                WebCache.RemoveByPattern(string.Format("ForumThreads::ClubID:{0}", clubID));
            }
            else if (clubID > 0)
            {
                if (forumID > 0)
                {
                    WebCache.RemoveByPattern(string.Format("ForumThreads::ClubID:{0}-ForumID:{1}", clubID, forumID));
                }
                else
                {
                    WebCache.RemoveByPattern(string.Format("ForumThreads::ClubID:{0}", clubID));
                }
            }

            if (threadID > 0)
            {
                WebCache.Remove(string.Format(CackeKey_ForumThreadByThreadID, threadID));
                WebCache.RemoveByPattern(string.Format("ForumPostSets::ThreadID:{0}", threadID));
            }

            if (postID > 0)
            {
                WebCache.Remove(string.Format(CackeKey_ForumThreadByPostID, postID));
                WebCache.Remove(string.Format(CackeKey_ForumPost, postID));
            }
        }

        #endregion
    }
}
