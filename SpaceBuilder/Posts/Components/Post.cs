/*
 * The abstract base of posts, holding the fields that first posts and replies share, with
 * ExtendedAttributes as its own base. A post is built either empty, with subclasses or callers
 * setting its fields, or from a data row. The row constructor reads the shared columns and passes
 * the row's serializer data on to SetSerializerData. The author's User object is fetched by UserID
 * the first time it is asked for, then kept in a field. Section is left to subclasses.
 */
using System;
using System.Data.Common;
using TunyNet.Common;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子的基类：主题帖和回复共有的属性
    /// Base of the posts: what threads' first posts and replies have in common.
    /// </summary>
    [Serializable]
    public abstract class Post : ExtendedAttributes
    {
        #region 属性 Properties

        private int postID = 0;
        public int PostID
        {
            get { return postID; }
            set { postID = value; }
        }

        private int threadID = 0;
        public int ThreadID
        {
            get { return threadID; }
            set { threadID = value; }
        }

        private int parentID = 0;
        /// <summary>
        /// 父帖子的ID，主题帖为0
        /// The parent post's ID; 0 for a thread's first post.
        /// </summary>
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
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

        /// <summary>
        /// Set to the local time when the object is built. The row constructor replaces it with the
        /// PostDate column.
        /// </summary>
        private DateTime postDate = DateTime.Now;
        public DateTime PostDate
        {
            get { return postDate; }
            set { postDate = value; }
        }

        /// <summary>
        /// New posts count as approved unless a caller clears this.
        /// </summary>
        private bool isApproved = true;
        public bool IsApproved
        {
            get { return isApproved; }
            set { isApproved = value; }
        }

        private string userHostAddress = string.Empty;
        public string UserHostAddress
        {
            get { return userHostAddress; }
            set { userHostAddress = value; }
        }

        /// <summary>
        /// The row constructor does not read this column, so it stays Empty unless a subclass or
        /// caller sets it.
        /// </summary>
        private PostMediaType postMediaType = PostMediaType.Empty;
        public PostMediaType PostMediaType
        {
            get { return postMediaType; }
            set { postMediaType = value; }
        }

        private string attachmentFilename = null;
        /// <summary>
        /// 附件的文件名，没有附件时为null
        /// The attachment's file name, or null when there is none.
        /// </summary>
        public string AttachmentFilename
        {
            get { return attachmentFilename; }
            set { attachmentFilename = value; }
        }

        /// <summary>
        /// 帖子所在的版块
        /// The section of the post.
        /// </summary>
        public abstract Section Section { get; }

        #endregion

        #region 文件库和相册用到的成员 Members the file and photo galleries use

        /// <summary>
        /// Leaves every field at its default: IDs 0, strings empty, AttachmentFilename null,
        /// PostDate now.
        /// </summary>
        protected Post()
        {
        }

        /// <summary>
        /// 从数据行读取帖子的公共列
        /// Reads the columns that all posts have from a row.
        /// </summary>
        protected Post(DbDataReader reader)
        {
            // Convert.ToInt32 throws on a DBNull in any ID column, so these columns must hold
            // values. Convert.ToString turns a DBNull in a text column into an empty string.
            PostID = Convert.ToInt32(reader["PostID"]);
            ThreadID = Convert.ToInt32(reader["ThreadID"]);
            ParentID = Convert.ToInt32(reader["ParentID"]);
            SectionID = Convert.ToInt32(reader["SectionID"]);
            UserID = Convert.ToInt32(reader["UserID"]);
            Author = Convert.ToString(reader["Author"]);
            Subject = Convert.ToString(reader["Subject"]);
            Body = Convert.ToString(reader["Body"]);
            PostDate = Convert.ToDateTime(reader["PostDate"]);
            // Convert.ToBoolean turns a bit column into true or false. A DBNull here throws.
            IsApproved = Convert.ToBoolean(reader["IsApproved"]);
            UserHostAddress = Convert.ToString(reader["UserHostAddress"]);
            // PostMediaType, AttachmentFilename, PostType, Width and Height are not read here and
            // keep their defaults.
            SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(reader));
        }

        /// <summary>
        /// Caches the author after the first lookup. Changing UserID later does not refresh it
        /// unless User is set again or set to null.
        /// </summary>
        private User user = null;
        /// <summary>
        /// 发帖的用户（由调用者设置；没有设置时按 UserID 读取）
        /// The user who posts, as the caller sets it; when not set, read by UserID.
        /// </summary>
        public User User
        {
            get
            {
                // When UserID is 0 and no user was set, no lookup is made and null is returned.
                if (user == null && UserID > 0)
                    user = Users.GetUser(UserID, true);
                return user;
            }
            set { user = value; }
        }

        private PostContentType postType = PostContentType.Normal;
        public PostContentType PostType
        {
            get { return postType; }
            set { postType = value; }
        }

        /// <summary>
        /// Virtual, like Height, so subclasses may take the size from elsewhere. The base keeps 0
        /// until it is set.
        /// </summary>
        private int width = 0;
        /// <summary>
        /// 帖子所带图片的宽度
        /// The width of the post's image.
        /// </summary>
        public virtual int Width
        {
            get { return width; }
            set { width = value; }
        }

        private int height = 0;
        public virtual int Height
        {
            get { return height; }
            set { height = value; }
        }

        #endregion
    }
}
