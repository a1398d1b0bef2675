/*
 * Attachment settings for the file gallery, read from configuration, which can delete all stored
 * attachment files of one post. Lookups are scoped by the FileGallery application type this class
 * reports.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Configuration;

namespace SpaceBuilder.Files.Configuration
{
	/// <summary>
	/// 文件附件设置
	/// </summary>
	[ XmlRoot( "AttachmentSettings" ) ]	
	public class FileSectionAttachmentSettings: AttachmentSettings
	{
		public FileSectionAttachmentSettings()
		{
		}

		/// <summary>
		/// 删除附件目录
		/// </summary>
		/// <param name="postID"></param>
		public void DeleteAttachmentFromDisk(int postID)
		{
			// Loads the post's attachment metadata under this settings object's ApplicationType
			// and removes each file through the base overload.
			List<PostAttachment> attachmentList
				= PostAttachments.GetPostAttachtmentMetaDatas( postID, ApplicationType );

			foreach (PostAttachmentMetaData m in attachmentList)
			{
				DeleteAttachmentFromDisk(m);
			}
		}

		public override ApplicationType ApplicationType
		{
			get { return ApplicationType.FileGallery; }
		}
	}


}
