using System;
using System.Collections.Generic;
using TunyNet.Caching;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Providers;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子附件的业务逻辑
    /// Post attachments.
    /// </summary>
    public static class PostAttachments
    {
        private static readonly string MetaDatasCacheKey = "PostAttachments::ApplicationType:{0}-PostID:{1}";

        /// <summary>
        /// 保存附件（内容存入数据库），附件ID写回对象
        /// Stores an attachment, its content in the database, and sets its new ID on it.
        /// </summary>
        public static void Add(PostAttachment attachment, ApplicationType applicationType)
        {
            PostEvents.BeforeAttachmentChange(attachment, ObjectState.Create, applicationType);
            attachment.AttachmentID = PostDataProvider.Instance().AddPostAttachment(attachment, applicationType);
            WebCache.Remove(string.Format(MetaDatasCacheKey, (int)applicationType, attachment.PostID));
            PostEvents.AfterAttachmentChange(attachment, ObjectState.Create, applicationType);
        }

        /// <summary>
        /// 删除帖子的全部附件
        /// Deletes all the post's attachments.
        /// </summary>
        public static void Deletes(int postID, ApplicationType applicationType)
        {
            PostDataProvider.Instance().DeleteAttachments(postID, applicationType);
            WebCache.Remove(string.Format(MetaDatasCacheKey, (int)applicationType, postID));
        }

        #region 文件库和相册用到的方法 Methods the file and photo galleries use

        /// <summary>
        /// 保存上传的临时附件（还不属于帖子，内容存入数据库），返回标识它的 Guid
        /// Stores an uploaded attachment that belongs to no post yet, its content in the database,
        /// and returns the Guid that identifies it.
        /// </summary>
        public static Guid AddTemporary(PostAttachment attachment, ApplicationType applicationType)
        {
            attachment.PostID = 0;
            attachment.AttachmentGuid = Guid.NewGuid();
            attachment.AttachmentID = PostDataProvider.Instance().AddPostAttachment(attachment, applicationType);
            return attachment.AttachmentGuid;
        }

        /// <summary>
        /// 临时附件转为帖子的附件；friendlyFileName 不为空时作为附件的显示名；deleteContent
        /// 为true时（附件存在磁盘上）删除数据库中的内容。返回附件连同内容，找不到时返回null
        /// Makes a temporary attachment the post's; a friendlyFileName that is not empty becomes
        /// its shown name; with deleteContent (the attachment is kept on disk) its content is
        /// dropped from the database. Returns the attachment with its content, or null when there
        /// is none.
        /// </summary>
        public static PostAttachment ToggleTemporary(ApplicationType applicationType, Guid attachmentGuid, string friendlyFileName, bool deleteContent, int postID)
        {
            PostAttachment attachment = PostDataProvider.Instance().ToggleTemporaryPostAttachment(applicationType, attachmentGuid, friendlyFileName, deleteContent, postID);
            WebCache.Remove(string.Format(MetaDatasCacheKey, (int)applicationType, postID));
            return attachment;
        }

        /// <summary>
        /// 帖子的附件描述（不含内容），按附件ID排列
        /// The descriptions (without content) of the post's attachments, in the order of their IDs.
        /// </summary>
        public static List<PostAttachment> GetPostAttachtmentMetaDatas(int postID, ApplicationType applicationType)
        {
            return GetPostAttachtmentMetaDatas(postID, applicationType, true, false);
        }

        /// <summary>
        /// 帖子的附件描述；cacheable 时缓存，flush 时重新读取
        /// The descriptions of the post's attachments; cacheable keeps them in the cache, flush
        /// reads them anew.
        /// </summary>
        public static List<PostAttachment> GetPostAttachtmentMetaDatas(int postID, ApplicationType applicationType, bool cacheable, bool flush)
        {
            string key = string.Format(MetaDatasCacheKey, (int)applicationType, postID);
            List<PostAttachment> attachments = flush ? null : WebCache.Get(key) as List<PostAttachment>;
            if (attachments == null)
            {
                attachments = PostDataProvider.Instance().GetPostAttachments(postID, applicationType);
                foreach (PostAttachment attachment in attachments)
                    attachment.Content = null;
                if (cacheable)
                    WebCache.Insert(key, attachments, WebCache.MinuteFactor * 5);
                else
                    WebCache.Remove(key);
            }
            return attachments;
        }

        /// <summary>
        /// 帖子的第一个附件的描述，没有附件时为null
        /// The description of the post's first attachment, or null when it has none.
        /// </summary>
        public static PostAttachment GetPostAttachtment(int postID, ApplicationType applicationType)
        {
            List<PostAttachment> attachments = GetPostAttachtmentMetaDatas(postID, applicationType);
            return attachments.Count > 0 ? attachments[0] : null;
        }


        /// <summary>
        /// 帖子的全部附件（含内容）
        /// All the post's attachments, with their content.
        /// </summary>
        public static List<PostAttachment> GetPostAttachtments(int postID, ApplicationType applicationType)
        {
            return PostDataProvider.Instance().GetPostAttachments(postID, applicationType);
        }

        /// <summary>
        /// 用户在版块中上传、尚未归入帖子的临时附件
        /// The user's temporary attachments in the section, not yet bound to a post.
        /// </summary>
        public static List<TempPostAttachment> GetTemporaryPostAttachments(int sectionID, int userID)
        {
            return PostDataProvider.Instance().GetTemporaryPostAttachments(sectionID, userID);
        }

        /// <summary>
        /// 把用户在版块中的临时附件归入帖子，返回它们（带新的附件ID）；removeContent 时不在数据库中保留内容
        /// Binds the user's temporary attachments in the section to the post and returns them with
        /// their new IDs; with removeContent their content is not kept in the database.
        /// </summary>
        public static List<TempPostAttachment> ToggleTemporarys(ApplicationType applicationType, int sectionID, int postID, int userID, bool removeContent)
        {
            return PostDataProvider.Instance().ToggleTemporaryPostAttachments(applicationType, sectionID, postID, userID, removeContent);
        }

        #endregion

        #region 内容选择器用到的方法 Methods the content selector uses

        /// <summary>
        /// 栏目中的全部附件（不含内容）
        /// All the attachments of a section, without their content.
        /// </summary>
        public static List<PostAttachment> GetPostAttachtmentMetaDatasBySectionID(int sectionID, ApplicationType applicationType)
        {
            return PostDataProvider.Instance().GetPostAttachmentsBySectionID(sectionID, applicationType);
        }

        /// <summary>
        /// 应用的一个附件（按附件ID），没有时为 null
        /// One of the application's attachments, by its ID; null when there is none.
        /// </summary>
        public static PostAttachmentMetaData GetPostAttachtmentMetaData(int attachmentID, ApplicationType applicationType)
        {
            return PostDataProvider.Instance().GetPostAttachment(attachmentID, applicationType);
        }

        #endregion
    }
}
