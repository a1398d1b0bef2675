using System;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子附件，含内容
    /// A post attachment with its content.
    /// </summary>
    [Serializable]
    public class PostAttachment : PostAttachmentMetaData
    {
        private byte[] content = null;
        public byte[] Content
        {
            get { return content; }
            set { content = value; }
        }
    }
}
