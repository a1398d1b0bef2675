/*
 * Registers a handler on the post event manager that checks each new gallery picture against a
 * quota before it is saved. The quota is the gallery's own when it is zero or more; otherwise the
 * uploader's roles supply it, and a negative result means no limit. Depending on the configured
 * quota type, it either compares the gallery's post count or adds up the bytes already in the
 * gallery's attachment folder plus the new file. Going over the quota throws an UploadError.
 */
using System;
using System.IO;
using System.Xml;
using SpaceBuilder.Components;
using SpaceBuilder.Galleries.Configuration;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Galleries.Components
{
    /// <summary>
    /// 帖子模块：上传的图片超过相册的配额时拒绝（抛出 UploadError 类型的 SBException）。
    /// 相册本身没有配额时，用上传者所属角色的配额
    /// Post module that refuses a picture past the gallery's quota, with an SBException of type
    /// UploadError. A gallery with no quota of its own takes the quota of its uploader's roles.
    /// </summary>
    public class GalleryQuotaModule : IPostModule
    {
        public void Init(PostEventManager pa, XmlNode node)
        {
            pa.PrePostChange += new SBPostEventHandler(pa_PrePostChange);
        }

        private void pa_PrePostChange(Post post, GlobalEventArgs e)
        {
            Picture picture = post as Picture;
            // Only pictures being created are checked; a PostID above zero means the picture is
            // already stored, so it passes.
            if (picture == null || e.ApplicationType != ApplicationType.Gallery || e.State != ObjectState.Create || picture.PostID > 0)
                return;

            // 不用缓存，图片数是最新的 Read past the cache, so the picture count is current
            Gallery gallery = Galleries.GetGallery(picture.SectionID, false, true);
            if (gallery == null)
                return;

            GalleryConfiguration config = GalleryConfiguration.Instance();
            string[] roleNames = Roles.GetUserRoleNames(picture.UserID);
            if (config.QuotaType == GalleryQuotaType.Image)
            {
                int quota = gallery.ImageQuota >= 0 ? gallery.ImageQuota : config.GetRoleQuota(roleNames, GalleryQuotaType.Image);
                // With a quota of 10, an upload is refused once the gallery already holds 10
                // posts.
                if (quota >= 0 && gallery.PostCount >= quota)
                    throw new SBException(SBExceptionType.UploadError, string.Format("The gallery holds {0} pictures, its quota.", quota));
            }
            else
            {
                int quota = gallery.DiskQuota >= 0 ? gallery.DiskQuota : config.GetRoleQuota(roleNames, GalleryQuotaType.Disk);
                if (quota >= 0)
                {
                    long used = 0;
                    // The section ID is appended to the storage location as is, with no separator
                    // added.
                    DirectoryInfo folder = new DirectoryInfo(config.AttachmentSettings.CalculateFileSystemStorageLocation() + gallery.SectionID);
                    if (folder.Exists)
                    {
                        // Only files directly in the folder count; subfolders are not summed.
                        foreach (FileInfo file in folder.GetFiles())
                            used += file.Length;
                    }
                    long size = picture.Attachment != null ? picture.Attachment.Length : 0;
                    // The quota is in KB: 500 allows 512,000 bytes, so 510,000 used plus a
                    // 3,000-byte file is refused.
                    if (used + size > quota * 1024L)
                        throw new SBException(SBExceptionType.UploadError, string.Format("The gallery would pass its quota of {0} KB.", quota));
                }
            }
        }
    }
}
