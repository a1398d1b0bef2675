/*
 * Gallery-specific attachment settings. By default pictures are kept on the file system under the
 * gallery storage folder, and their paths are built from the gallery id, the picture id and the
 * encoded file name. The base class reaches files through GetFileName(pam), which loads the
 * picture unfiltered and builds the local path from it.
 */
using System;
using System.Xml.Serialization;
using System.Security.Permissions;

using SpaceBuilder.Components;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Galleries.Components;

namespace SpaceBuilder.Galleries.Configuration
{
	/// <summary>
	/// Defines Attachment Configuration Settings
	/// <see cref="AttachmentBaseConfiguration"/>
	/// </summary>
	[XmlRoot("AttachmentSettings")]		
	public class GalleryAttachmentSettings : AttachmentSettings
	{
        public override ApplicationType ApplicationType
        {
            get
            {
                return ApplicationType.Gallery;
            }
        }

        public GalleryAttachmentSettings()
        {
            // The defaults allow only common image extensions, store files on disk and turn off
            // database storage and direct links.
            EnableDataStoreStorage = false;

            EnableDirectLinks = false;
            EnableFileSystemStorage = true;

            Extensions = "gif,jpg,jpeg,png,bmp";
            MaxAttachmentSize = 1024;

            FileSystemStorageLocation = "~/Uploads/Galleries/Storage";
        }

        /// <summary>
        /// Hidden names add an ".attachment" suffix: gallery 3, post 42 and encoded name N give
        /// "3\42.N.attachment". Direct names are the same without the suffix.
        /// </summary>
        protected override string HiddenFileNamePattern
        {
            get { return "{0}\\{1}.{2}.attachment"; }
        }

        /// <summary>
        /// Defaults to 5 unless set by the maxPictureCountATime attribute.
        /// </summary>
        private int maxPictureCountATime = 5;

        /// <summary>
        /// Max number of pictures a user can upload at the same time
        /// </summary>		
        [XmlAttribute("maxPictureCountATime"), ReadFromConfigurationFileOnly]
        public int MaxPictureCountATime
        {
            get
            {
                return maxPictureCountATime;
            }
            set
            {
                maxPictureCountATime = value;
            }
        }


        protected override string DirectFileNamePattern
        {
            get { return "{0}\\{1}.{2}"; }
        }

        protected override string HttpDirectFileNamePattern
        {
            get { return "{0}/{1}.{2}.{3}"; }
        }


        protected override string GetFileName(PostAttachmentMetaData pam)
        {
            // Loads the picture with the public filter off and through the cache, so files of
            // non-public pictures still resolve.
            return GetLocalFileName(Pictures.GetPicture(pam.PostID, false, false, true));
        }

        public string GetLocalFileName(Picture picture)
        {
            return String.Format("{0}{1}", CalculateFileSystemStorageLocation(), GetFileName(picture));
        }

        public string GetFileName(Picture picture)
        {
            // EnableDirectLinks chooses between the two patterns. picture.Attachment must be set,
            // because its file name is part of the result.
            string fileName = string.Empty;            

            if (EnableDirectLinks)
                fileName = String.Format(DirectFileNamePattern, picture.SectionID, picture.PostID, Encode(picture.Attachment.FileName));
            else
                fileName = String.Format(HiddenFileNamePattern, picture.SectionID, picture.PostID, Encode(picture.Attachment.FileName));

            return fileName;
        }

		
	}
}
