using System;

namespace SpaceBuilder.PrivateMessages.Components
{
    /// <summary>
    /// 短消息中的一帖：第一帖或一个回复
    /// A post of a private message: its first post or a reply.
    /// </summary>
    [Serializable]
    public class PrivateMessagePost
    {
        private int postID;
        public int PostID
        {
            get { return postID; }
            set { postID = value; }
        }

        private int threadID;
        public int ThreadID
        {
            get { return threadID; }
            set { threadID = value; }
        }

        private int parentPostID;
        /// <summary>
        /// 回复的是哪一帖（第一帖为0）
        /// The post replied to; 0 for the first post.
        /// </summary>
        public int ParentPostID
        {
            get { return parentPostID; }
            set { parentPostID = value; }
        }

        private int userID;
        /// <summary>
        /// 作者；-101 为系统，-102 为客服（后台）
        /// The author; -101 is the system, -102 the site's service (the console).
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private string author = string.Empty;
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        private string subject = string.Empty;
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        private string body = string.Empty;
        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        private DateTime postDate = DateTime.Now;
        public DateTime PostDate
        {
            get { return postDate; }
            set { postDate = value; }
        }
    }
}
