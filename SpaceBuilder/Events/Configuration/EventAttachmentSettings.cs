using System;
using System.IO;
using System.Web;
using TunyNet.Configuration;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Events.Components;

namespace SpaceBuilder.Events.Configuration
{
    /// <summary>
    /// 活动附件的存储：保存在 EventConfiguration.AttachmentsPath 下，每个活动一个目录
    /// Where events' attachments are stored: under EventConfiguration.AttachmentsPath, a folder
    /// per event.
    /// </summary>
    public static class EventAttachmentSettings
    {
        /// <summary>
        /// 附件目录的站点地址，以 "/" 结尾
        /// The attachments' folder as a site address, ending with "/".
        /// </summary>
        public static string FileSystemStorageLocation
        {
            get { return EventConfiguration.Instance().AttachmentsPath; }
        }

        /// <summary>
        /// 附件在附件目录中的文件名：活动ID/帖子ID.文件名（标志为 活动ID/Logo.文件名）
        /// The attachment's name in the attachments' folder: eventID/postID.name, or
        /// eventID/Logo.name for a logo.
        /// </summary>
        public static string GetDirectFileName(EventPostAttachment attachment)
        {
            return string.Format("{0}/{1}.{2}", attachment.EventID, attachment.IsLogo ? "Logo" : attachment.PostID.ToString(), AttachmentSettings.Encode(attachment.FileName));
        }

        /// <summary>
        /// 附件的地址
        /// The attachment's address.
        /// </summary>
        public static string DirectPath(EventPostAttachment attachment)
        {
            string path = FileSystemStorageLocation + GetDirectFileName(attachment);
            if (path.StartsWith("~/"))
                path = (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/') + path.Substring(1);
            return path;
        }

        /// <summary>
        /// 附件缩略图的地址：照片本身，由页面按给出的宽和高显示
        /// The address of the attachment's thumbnail: the photo itself, which the page shows at
        /// the given width and height.
        /// </summary>
        public static string DirectPathThumb(EventPostAttachment attachment, int width, int height)
        {
            return DirectPath(attachment);
        }

        /// <summary>
        /// 把附件内容保存到磁盘
        /// Writes the attachment's content to disk.
        /// </summary>
        public static void SaveAttachmentToDisk(EventPostAttachment attachment)
        {
            string path = PhysicalPath(attachment);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream file = File.Create(path))
            {
                attachment.Content.Position = 0;
                attachment.Content.CopyTo(file);
            }
        }

        /// <summary>
        /// 删除磁盘上回复的附件
        /// Deletes a reply's attachment on disk.
        /// </summary>
        public static void DeletePostFromDisk(int eventID, int postID)
        {
            string folder = Path.Combine(PhysicalLocation(), eventID.ToString());
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, postID + ".*"))
                    File.Delete(file);
            }
        }

        /// <summary>
        /// 删除磁盘上活动的全部附件
        /// Deletes all the event's attachments on disk.
        /// </summary>
        public static void DeleteEventFromDisk(int eventID)
        {
            string folder = Path.Combine(PhysicalLocation(), eventID.ToString());
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static string PhysicalLocation()
        {
            return Path.Combine(GlobalConfig.ConfigFolder, FileSystemStorageLocation.TrimStart('~', '/'));
        }

        private static string PhysicalPath(EventPostAttachment attachment)
        {
            return Path.Combine(PhysicalLocation(), GetDirectFileName(attachment));
        }
    }
}
