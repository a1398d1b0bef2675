using System;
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
    }
}
