using System;
using System.Collections.Generic;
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
        /// <summary>
        /// 保存附件（内容存入数据库），附件ID写回对象
        /// Stores an attachment, its content in the database, and sets its new ID on it.
        /// </summary>
        public static void Add(PostAttachment attachment, ApplicationType applicationType)
        {
            PostEvents.BeforeAttachmentChange(attachment, ObjectState.Create, applicationType);
            attachment.AttachmentID = PostDataProvider.Instance().AddPostAttachment(attachment, applicationType);
            PostEvents.AfterAttachmentChange(attachment, ObjectState.Create, applicationType);
        }

        /// <summary>
        /// 删除帖子的全部附件
        /// Deletes all the post's attachments.
        /// </summary>
        public static void Deletes(int postID, ApplicationType applicationType)
        {
            PostDataProvider.Instance().DeleteAttachments(postID, applicationType);
        }

        #region 临时附件和读取 Temporary attachments and reading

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
    }
}
