using System;
using System.IO;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子附件，含内容
    /// A post attachment with its content.
    /// </summary>
    [Serializable]
    public class PostAttachment : PostAttachmentMetaData
    {
        private Stream content = null;
        public Stream Content
        {
            get { return content; }
            set { content = value; }
        }

        public PostAttachment()
        {
        }

        /// <summary>
        /// 复制附件的描述，源对象是 PostAttachment 时也复制内容
        /// Copies an attachment's description, and its content when the source has one.
        /// </summary>
        public PostAttachment(PostAttachmentMetaData metaData)
        {
            AttachmentID = metaData.AttachmentID;
            PostID = metaData.PostID;
            SectionID = metaData.SectionID;
            UserID = metaData.UserID;
            FileName = metaData.FileName;
            FriendlyFileName = metaData.FriendlyFileName;
            ContentType = metaData.ContentType;
            Length = metaData.Length;
            Width = metaData.Width;
            Height = metaData.Height;
            IsRemote = metaData.IsRemote;
            AttachmentGuid = metaData.AttachmentGuid;
            PostAttachment attachment = metaData as PostAttachment;
            if (attachment != null)
                Content = attachment.Content;
        }
    }
}
