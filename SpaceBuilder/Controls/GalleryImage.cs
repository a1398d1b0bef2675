using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Galleries.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 图片的缩略图，有 NavigateUrl 时链接到它；图片取自 Picture，没有时按 PostID 读取
    /// A picture's thumbnail, linking to NavigateUrl when it is set; the picture is Picture, or
    /// the one that PostID names.
    /// </summary>
    public class GalleryImage : HyperLink
    {
        private Picture picture = null;
        public Picture Picture
        {
            get
            {
                if (picture == null && PostID > 0)
                    picture = Pictures.GetPicture(PostID);
                return picture;
            }
            set { picture = value; }
        }

        public int PostID
        {
            get { object o = ViewState["PostID"]; return o == null ? 0 : (int)o; }
            set { ViewState["PostID"] = value; }
        }

        public override void DataBind()
        {
            base.DataBind();
            if (Picture != null)
            {
                ImageUrl = GalleryUrls.Instance().ThumbnailURL(Picture);
                ToolTip = Picture.Subject;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (Picture != null && string.IsNullOrEmpty(ImageUrl))
                DataBind();
            base.Render(writer);
        }
    }
}
