/*
 * Shrinks oversized gallery pictures before their attachment is stored. The handler runs on the
 * before-attachment-change event whenever the gallery configuration sets a maximum width, a
 * maximum height or both. It scales the image to a JPEG temp file in the gallery's cache location,
 * swaps the attachment's content stream for that file and updates the recorded width, height and
 * length.
 */
using System;
using System.IO;

using TunyNet.Utils;
using TunyNet.Caching;

using SpaceBuilder.Components;

using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Providers;
using SpaceBuilder.Galleries.Configuration;

using System.Xml;

namespace SpaceBuilder.Galleries.Components
{
    public class MaxPictureSizeModule : IPostModule
    {
        public void Init(PostEventManager csa, XmlNode node)
        {
            csa.BeforAttachmentChange += new SBPostAttachmentEventHandler(csa_PrePostAttachmentUpdate);
        }

        private void csa_PrePostAttachmentUpdate(Post post, PostAttachment attachment, GlobalEventArgs e)
        {
            Picture picture = post as Picture;
            GalleryConfiguration galleryConfiguration = GalleryConfiguration.Instance();

            if (picture != null && attachment != null)
            {
                if (galleryConfiguration.HasMaxX || galleryConfiguration.HasMaxY)
                {
                    // An axis with no configured limit takes the picture's own size as its limit,
                    // so that axis can never trigger scaling. For example, MaxX 800 with no MaxY
                    // on a 1200x900 picture gives maxY 900, and scaling happens because 1200
                    // exceeds 800.
                    int maxX = galleryConfiguration.HasMaxX ? galleryConfiguration.MaxX : picture.Attachment.Width;
                    int maxY = galleryConfiguration.HasMaxY ? galleryConfiguration.MaxY : picture.Attachment.Height;
                    int quality = GalleryConfiguration.Instance().Quality;

                    if (picture.Attachment.Width > maxX || picture.Attachment.Height > maxY)
                    {
                        GalleryImageSettings settings = new GalleryImageSettings(maxX, maxY, quality, true);

                        // Run before ScalePicture, which then uses the same settings object.
                        ImageHandling.GetMaintainedRatio(picture, settings);
                        // A new GUID per call keeps concurrent uploads to the same gallery from
                        // sharing a temp file.
                        string tempFile = GalleryConfiguration.Instance().CacheSettings.GetLocalFileName(picture.SectionID, Guid.NewGuid().ToString()) + ".jpg";

                        ImageHandling.ScalePicture(tempFile, attachment, settings);

                        // If scaling produced no file, the original stream and dimensions stay as
                        // they were.
                        if (File.Exists(tempFile))
                        {
                            // The old stream is closed before it is replaced;
                            // Pictures.CreatePicture closes pictureData.Content once saving is
                            // done.
                            attachment.Content.Close();
                            attachment.Content = new FileStream(tempFile, FileMode.Open);
                            
                            // The picture's recorded size and length are copied from the scaled
                            // attachment so they match the stored file.
                            // Mended: attachment is picture.Attachment itself, so copying from it
                            // kept the original size; the scaled size is in settings and the stream.
                            picture.Attachment.Width = settings.Width;
                            picture.Attachment.Height = settings.Height;
                            picture.Attachment.Length = attachment.Content.Length;
                        }
                    }
                }
            }
        }
    }
}
