using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 全文索引中的一项：一篇文章、一张图片、一个文件、一个书签或一个论坛帖子
    /// One item of the full-text index: an article, picture, file, bookmark or forum post.
    /// </summary>
    [Serializable]
    public class PostSearchItem
    {
        public ApplicationType ApplicationType;
        public int PostID;
        public int ThreadID;
        public int SectionID;
        public int UserID;
        public int ClubID;
        public int CategoryID;
        public string ClubName = string.Empty;
        public string SectionName = string.Empty;
        public string Author = string.Empty;
        public string Subject = string.Empty;
        public string Body = string.Empty;
        public string[] Tags = new string[0];
        public DateTime LastUpdatedDate = DateTime.Now;
        public bool IsPublic = true;
        public string PostUrl = string.Empty;
        public string SectionUrl = string.Empty;
        public string UserProfileUrl = string.Empty;

        /// <summary>
        /// 相关的用户（例如收藏了同一书签的用户）
        /// The users the item concerns too, such as those who saved the same bookmark.
        /// </summary>
        public int[] RelativeUserIDs = new int[0];
    }
}
