using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Galleries.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 相册图片的缩略图
    /// The thumbnail of a gallery's picture.
    /// </summary>
    public class GalleryImage : Image
    {
        /// <summary>
        /// 图片的ID
        /// The picture's ID.
        /// </summary>
        public int PostID
        {
            get { return ViewState["PostID"] == null ? 0 : (int)ViewState["PostID"]; }
            set { ViewState["PostID"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Picture picture = PostID > 0 ? Pictures.GetPicture(PostID) : null;
            if (picture == null)
                return;
            ImageUrl = GalleryUrls.Instance().ThumbnailURL(((Gallery)picture.Section).ApplicationKey, PostID);
            base.Render(writer);
        }
    }
}
