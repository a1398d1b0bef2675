using System;
using System.IO;
using System.Web;
using SpaceBuilder.Galleries.Configuration;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Galleries.Components
{
    /// <summary>
    /// 相册的图片（Galleries/Picture.ashx，GalleryUrls.PictureUrl）：Size=original 为原图；Size=thumb、
    /// secondarythumb（缩略图、小型图，裁成正方形），或 Width 和 Height 为 ImageHandling.ScalePicture 缓存的缩放图
    /// A gallery's picture (Galleries/Picture.ashx, the URLs of GalleryUrls.PictureUrl): Size=original
    /// the stored picture; Size=thumb or secondarythumb (the thumbnail and the small picture,
    /// cropped square) or a Width and Height the scaled copy that ImageHandling.ScalePicture keeps
    /// in the cache. Query string: ApplicationKey, PostID, and Size or Width and Height.
    /// </summary>
    public class PictureHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            GalleryConfiguration configuration = GalleryConfiguration.Instance();
            int postID, width, height;
            int.TryParse(request["PostID"], out postID);
            int.TryParse(request["Width"], out width);
            int.TryParse(request["Height"], out height);
            Picture picture = postID > 0 ? Pictures.GetPicture(postID, false, false, true) : null;

            GalleryImageSettings settings = null;
            string size = (request["Size"] ?? string.Empty).ToLower();
            if (size == "thumb")
                settings = new GalleryImageSettings(GalleryImageType.Thumbnail, configuration.ThumbnailX, configuration.ThumbnailX, configuration.Quality);
            else if (size == "secondarythumb")
                settings = new GalleryImageSettings(GalleryImageType.SecondaryThumbnail, configuration.SecondaryThumbnailX, configuration.SecondaryThumbnailX, configuration.Quality);
            else if (size.Length == 0 && width > 0 && height > 0)
                settings = new GalleryImageSettings(GalleryImageType.Other, width, height, configuration.Quality);

            if (picture == null || !picture.IsPicture || (settings == null && size != "original"))
            {
                context.Response.StatusCode = 404;
                return;
            }

            if (settings == null)
            {
                PostAttachment original = Pictures.GetPictureData(picture);
                context.Response.ContentType = original.ContentType;
                original.Content.CopyTo(context.Response.OutputStream);
                return;
            }

            // 缩略图和小型图总是正方形，有裁切 The thumbnails are always square, cropped
            if (settings.GalleryImageType != GalleryImageType.Other)
            {
                settings.MaintainRatio = false;
                settings.AllowCrop = true;
            }
            ImageHandling.ScalePicture(picture, settings);
            context.Response.ContentType = "image/jpeg";
            context.Response.WriteFile(configuration.CacheSettings.GetLocalFileName(picture, settings).Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
