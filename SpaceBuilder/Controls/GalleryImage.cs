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
            Picture picture = this.picture != null ? this.picture : (PostID > 0 ? Pictures.GetPicture(PostID) : null);
            if (picture == null)
                return;
            ImageUrl = GalleryUrls.Instance().ThumbnailURL(((Gallery)picture.Section).ApplicationKey, PostID);
            if (!string.IsNullOrEmpty(NavigateUrl))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, ResolveUrl(NavigateUrl));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                base.Render(writer);
                writer.RenderEndTag();
            }
            else
                base.Render(writer);
        }

        /// <summary>
        /// 图片（设置时取它的ID）
        /// The picture; setting it sets PostID.
        /// </summary>
        public Picture Picture
        {
            get { return picture; }
            set { picture = value; PostID = value == null ? 0 : value.PostID; }
        }
        private Picture picture = null;

        /// <summary>
        /// 点击缩略图时打开的地址，空时不加链接
        /// Where a click on the thumbnail leads; no link when empty.
        /// </summary>
        public string NavigateUrl
        {
            get { return ViewState["NavigateUrl"] as string; }
            set { ViewState["NavigateUrl"] = value; }
        }
    }
}
