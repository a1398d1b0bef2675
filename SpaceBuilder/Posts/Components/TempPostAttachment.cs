using System;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 临时附件：发帖前上传，发帖后归入帖子
    /// A temporary attachment, uploaded before its post is saved and bound to the post after.
    /// </summary>
    [Serializable]
    public class TempPostAttachment : PostAttachment
    {
        private Guid attachmentGuid = Guid.Empty;
        /// <summary>
        /// 临时附件的标识，正文中的附件地址用它指向附件
        /// The temporary attachment's key; the attachment addresses in the body point at it.
        /// </summary>
        public Guid AttachmentGuid
        {
            get { return attachmentGuid; }
            set { attachmentGuid = value; }
        }
    }
}
