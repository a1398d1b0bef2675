using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Serialization;
using TunyNet.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Providers;

namespace SpaceBuilder.Posts.Configuration
{
    /// <summary>
    /// 附件设置：附件保存在哪里、允许的扩展名和大小，由应用的配置节中的 AttachmentSettings 元素给出
    /// Attachment settings of an application (where attachments are stored, which extensions and
    /// sizes are allowed), read from the AttachmentSettings element of its configuration section.
    /// </summary>
    [Serializable]
    public abstract class AttachmentSettings
    {
        #region 设置 Settings

        private bool enableDataStoreStorage = true;
        [XmlAttribute("enableDataStoreStorage")]
        public bool EnableDataStoreStorage
        {
            get { return enableDataStoreStorage; }
            set { enableDataStoreStorage = value; }
        }

        private bool enableFileSystemStorage = false;
        [XmlAttribute("enableFileSystemStorage")]
        public bool EnableFileSystemStorage
        {
            get { return enableFileSystemStorage; }
            set { enableFileSystemStorage = value; }
        }

        private bool enableDirectLinks = false;
        /// <summary>
        /// 磁盘上的文件是否保留原扩展名，可以直接链接
        /// Whether files on disk keep their extension, so they can be linked directly.
        /// </summary>
        [XmlAttribute("enableDirectLinks")]
        public bool EnableDirectLinks
        {
            get { return enableDirectLinks; }
            set { enableDirectLinks = value; }
        }

        private string fileSystemStorageLocation = "~/Uploads";
        [XmlAttribute("fileSystemStorageLocation")]
        public string FileSystemStorageLocation
        {
            get { return fileSystemStorageLocation; }
            set { fileSystemStorageLocation = value; }
        }

        private string extensions = "all";
        /// <summary>
        /// 允许的扩展名，以逗号分隔，"all" 为全部
        /// The allowed extensions, comma separated; "all" allows every one.
        /// </summary>
        [XmlAttribute("extensions")]
        public string Extensions
        {
            get { return extensions; }
            set { extensions = value; }
        }

        private int maxAttachmentSize = 1024;
        /// <summary>
        /// 附件的最大尺寸（KB）
        /// The largest attachment, in KB.
        /// </summary>
        [XmlAttribute("maxAttachmentSize")]
        public int MaxAttachmentSize
        {
            get { return maxAttachmentSize; }
            set { maxAttachmentSize = value; }
        }

        public abstract ApplicationType ApplicationType { get; }

        #endregion

        #region 文件名 File names

        /// <summary>
        /// 不能直接链接时的文件名：版块ID\帖子ID.文件名.attachment
        /// The file name when files are not linked directly: sectionID\postID.name.attachment.
        /// </summary>
        protected virtual string HiddenFileNamePattern
        {
            get { return "{0}\\{1}.{2}.attachment"; }
        }

        protected virtual string DirectFileNamePattern
        {
            get { return "{0}\\{1}.{2}"; }
        }

        protected virtual string HttpDirectFileNamePattern
        {
            get { return "{0}/{1}.{2}"; }
        }

        /// <summary>
        /// 附件在磁盘上的完整路径（存储目录加上按模式生成的文件名）；相册按图片改写它
        /// The attachment's full path on disk: the storage folder and the name the pattern makes.
        /// The photo galleries override it by picture.
        /// </summary>
        protected virtual string GetFileName(PostAttachmentMetaData pam)
        {
            string pattern = EnableDirectLinks ? DirectFileNamePattern : HiddenFileNamePattern;
            return CalculateFileSystemStorageLocation() + string.Format(pattern, pam.SectionID, pam.PostID, Encode(pam.FileName));
        }

        /// <summary>
        /// 文件名中不能用于磁盘文件名的字符换成下划线
        /// Replaces the characters that a file name on disk can't hold with underscores.
        /// </summary>
        public static string Encode(string fileName)
        {
            StringBuilder encoded = new StringBuilder(fileName ?? string.Empty);
            foreach (char c in Path.GetInvalidFileNameChars())
                encoded.Replace(c, '_');
            return encoded.Replace('\\', '_').Replace('/', '_').ToString();
        }

        /// <summary>
        /// 存储目录的物理路径，以目录分隔符结尾
        /// The storage folder's physical path, ending with a separator.
        /// </summary>
        public string CalculateFileSystemStorageLocation()
        {
            string location = FileSystemStorageLocation;
            if (location.StartsWith("~/"))
                location = Path.Combine(GlobalConfig.ConfigFolder, location.Substring(2));
            return location.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        }

        #endregion

        #region 磁盘存储 Storage on disk

        /// <summary>
        /// 把附件内容保存到磁盘
        /// Writes the attachment's content to disk.
        /// </summary>
        public virtual void SaveAttachmentToDisk(PostAttachment pa, int sectionID, int postID)
        {
            pa.SectionID = sectionID;
            pa.PostID = postID;
            string path = GetFileName(pa);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream file = File.Create(path))
            {
                if (pa.Content != null)
                {
                    pa.Content.Position = 0;
                    pa.Content.CopyTo(file);
                }
            }
        }

        /// <summary>
        /// 删除磁盘上帖子的附件
        /// Deletes the post's attachments on disk.
        /// </summary>
        public virtual void DeletePostFromDisk(Post post)
        {
            string folder = CalculateFileSystemStorageLocation() + post.SectionID;
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, post.PostID + ".*"))
                    File.Delete(file);
            }
        }

        /// <summary>
        /// 删除磁盘上版块的全部附件
        /// Deletes all the section's attachments on disk.
        /// </summary>
        public virtual void DeleteSectionFromDisk(int sectionID)
        {
            string folder = CalculateFileSystemStorageLocation() + sectionID;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        #endregion

        #region 文件库和相册用到的成员 Members the file and photo galleries use

        /// <summary>
        /// 存储目录的虚拟路径（以 "~/" 开头）
        /// The storage folder's virtual path, starting with "~/".
        /// </summary>
        public string VirtualPath
        {
            get { return FileSystemStorageLocation; }
        }

        /// <summary>
        /// 删除磁盘上的一个附件
        /// Deletes one attachment on disk.
        /// </summary>
        public virtual void DeleteAttachmentFromDisk(PostAttachmentMetaData pam)
        {
            string path = GetFileName(pam);
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>
        /// 附件连同内容：内容从磁盘读取，磁盘上没有时从数据库读取
        /// The attachment with its content, read from disk, or from the database when it is not
        /// on disk.
        /// </summary>
        public virtual PostAttachment GetAttachment(PostAttachmentMetaData pam)
        {
            PostAttachment attachment = new PostAttachment(pam);
            string path = EnableFileSystemStorage ? GetFileName(pam) : null;
            if (path != null && File.Exists(path))
                attachment.Content = new MemoryStream(File.ReadAllBytes(path));
            else
            {
                PostAttachment stored = PostDataProvider.Instance().GetPostAttachment(pam.AttachmentID);
                if (stored != null)
                    attachment.Content = stored.Content;
            }
            return attachment;
        }

        #endregion

        #region 扩展名 Extensions

        /// <summary>
        /// 检查文件名的扩展名是否在 Extensions 中（"all" 时任何文件名都可以）
        /// Tells whether a file name's extension is among Extensions; with "all", any name is.
        /// </summary>
        [XmlIgnore]
        public Regex ValidationRegex
        {
            get
            {
                if (string.Equals(Extensions.Trim(), "all", StringComparison.OrdinalIgnoreCase))
                    return new Regex(".*");
                string[] extensions = Extensions.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < extensions.Length; i++)
                    extensions[i] = Regex.Escape(extensions[i].Trim().TrimStart('.'));
                return new Regex("\\.(" + string.Join("|", extensions) + ")$", RegexOptions.IgnoreCase);
            }
        }

        #endregion
    }
}
