using System;
using System.Data.Common;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Galleries.Components
{
    /// <summary>
    /// 相册中图片的评论
    /// A comment on a picture of a photo gallery.
    /// </summary>
    [Serializable]
    public class GalleryComment : Post
    {
        public GalleryComment()
        {
        }

        public GalleryComment(DbDataReader reader) : base(reader)
        {
        }

        /// <summary>
        /// 评论所在的相册（不检查权限）
        /// The gallery of the comment, read without checking permissions.
        /// </summary>
        public override Section Section
        {
            get { return Galleries.GetGallery(this.SectionID, true, true); }
        }
    }
}
