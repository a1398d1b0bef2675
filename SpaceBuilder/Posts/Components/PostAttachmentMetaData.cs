/*
 * A serializable description of a post attachment without its content: where it belongs, who
 * uploaded it, its names, content type, size and image dimensions. It also records whether it is
 * remote and, for a temporary upload, the Guid that identifies it. PostAttachment adds the content
 * stream and copies these fields in its constructor. PostAttachments fills in AttachmentID, PostID
 * and AttachmentGuid as attachments are stored and bound to posts.
 */
using System;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子附件的描述（不含内容）
    /// A post attachment's description, without its content.
    /// </summary>
    [Serializable]
    public class PostAttachmentMetaData
    {
        /// <summary>
        /// 0 until stored. PostAttachments.Add and AddTemporary write back the ID the data provider
        /// returns.
        /// </summary>
        private int attachmentID = 0;
        public int AttachmentID
        {
            get { return attachmentID; }
            set { attachmentID = value; }
        }

        /// <summary>
        /// PostAttachments.AddTemporary sets this to 0, because a temporary attachment belongs to
        /// no post yet.
        /// </summary>
        private int postID = 0;
        public int PostID
        {
            get { return postID; }
            set { postID = value; }
        }

        private int sectionID = 0;
        public int SectionID
        {
            get { return sectionID; }
            set { sectionID = value; }
        }

        private int userID = 0;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private string fileName = string.Empty;
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        private string friendlyFileName = string.Empty;
        public string FriendlyFileName
        {
            get { return friendlyFileName; }
            set { friendlyFileName = value; }
        }

        private string contentType = string.Empty;
        public string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }

        /// <summary>
        /// The size as a long, so files over int's range of about 2 GB still fit.
        /// </summary>
        private long length = 0;
        public long Length
        {
            get { return length; }
            set { length = value; }
        }

        private int width = 0;
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        private int height = 0;
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        private bool isRemote = false;
        /// <summary>
        /// 附件是否为远程地址
        /// Whether the attachment is a remote address.
        /// </summary>
        public bool IsRemote
        {
            get { return isRemote; }
            set { isRemote = value; }
        }

        public bool IsImage
        {
            // Checks only the start of the content type, ignoring case. "image/png" and
            // "Image/JPEG" give true, while "text/plain" and a null content type give false.
            get { return contentType != null && contentType.StartsWith("image", StringComparison.OrdinalIgnoreCase); }
        }

        private Guid attachmentGuid = Guid.Empty;
        /// <summary>
        /// 临时附件（上传后还不属于帖子）的标识，其他附件为 Guid.Empty
        /// What identifies a temporary attachment, uploaded and not yet a post's; Guid.Empty for
        /// the others.
        /// </summary>
        public Guid AttachmentGuid
        {
            get { return attachmentGuid; }
            set { attachmentGuid = value; }
        }
    }
}
