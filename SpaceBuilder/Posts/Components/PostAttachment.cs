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
    }
}
