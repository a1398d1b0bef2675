using System;
using System.IO;
using System.Web;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Events.Components
{
    /// <summary>
    /// 活动的附件：回复中上传的照片或活动标志
    /// An event's attachment: a photo uploaded in a reply, or the event's logo.
    /// </summary>
    [Serializable]
    public class EventPostAttachment : PostAttachment
    {
        public EventPostAttachment()
        {
        }

        /// <summary>
        /// 从上传的文件创建
        /// Made from an uploaded file.
        /// </summary>
        public EventPostAttachment(HttpPostedFile postedFile)
            : this(postedFile, false)
        {
        }

        /// <summary>
        /// 从上传的文件创建；isLogo 时为活动标志
        /// Made from an uploaded file; with isLogo it is the event's logo.
        /// </summary>
        public EventPostAttachment(HttpPostedFile postedFile, bool isLogo)
        {
            this.isLogo = isLogo;
            FileName = Path.GetFileName(postedFile.FileName);
            FriendlyFileName = FileName;
            ContentType = postedFile.ContentType;
            Length = postedFile.ContentLength;
            MemoryStream content = new MemoryStream();
            postedFile.InputStream.CopyTo(content);
            Content = content;
        }

        private int eventID = 0;
        public int EventID
        {
            get { return eventID; }
            set { eventID = value; }
        }

        private bool isLogo = false;
        /// <summary>
        /// 是否活动标志
        /// Whether it is the event's logo.
        /// </summary>
        public bool IsLogo
        {
            get { return isLogo; }
            set { isLogo = value; }
        }
    }
}
