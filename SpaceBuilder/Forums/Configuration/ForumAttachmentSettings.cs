using System.IO;
using System.Xml.Serialization;
using TunyNet.Common;
using TunyNet.Utils;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Configuration;

namespace SpaceBuilder.Forums.Configuration
{
    /// <summary>
    /// Apart from the basic attachment settings, there are also settings related to attachment's location in
    /// the file system. Attachments are grouped by the forum ID (a new directory is created for each forum) to
    /// facilitate deletion as well as exportation of a particular forum ID.
    /// </summary>
    [XmlRoot("AttachmentSettings")]
    public class ForumAttachmentSettings : AttachmentSettings
    {
        /// <summary>
        /// Attachment directory of a thread relative to the storage root, as section then post, for
        /// example "7\42".
        /// </summary>
        private static readonly string directThreadPathPattern = "{0}\\{1}";

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.ForumApplication; }
        }

        /// <summary>
        /// Moves the attachment directory of one post from one section folder to another; does
        /// nothing if the source folder is absent.
        /// </summary>
        public void MoveThreadAttachmentFromDisk(int fromSectionID, int toSectionID, int postID)
        {
            string fromPath = Path.Combine(CalculateFileSystemStorageLocation(), string.Format(directThreadPathPattern, fromSectionID, postID));

            if (Directory.Exists(fromPath))
            {
                string toPath = Path.Combine(CalculateFileSystemStorageLocation(), toSectionID.ToString());

                // Directory.Move fails if the parent of the destination is missing, so the section
                // folder is created first.
                if (!Directory.Exists(toPath)) Directory.CreateDirectory(toPath);

                toPath = Path.Combine(CalculateFileSystemStorageLocation(), string.Format(directThreadPathPattern, toSectionID, postID));

                // Directory.Move throws if the destination already exists.
                Directory.Move(fromPath, toPath);
            }
        }
    }
}
