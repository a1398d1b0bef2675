using System;
using System.Web;
using SpaceBuilder.Components;
using SpaceBuilder.Galleries.Components;
using System.IO;

namespace SpaceBuilder.Galleries.Configuration
{
	/// <summary>
	/// Gallery cache settings
	/// </summary>
	[System.Xml.Serialization.XmlRoot("CacheSettings")]
	public class GalleryCacheSettings : SpaceBuilder.Posts.Configuration.AttachmentSettings
	{
		SBContext sbContext;
		/// <summary>
		/// Constructor.
		/// </summary>
		public GalleryCacheSettings()
		{
			EnableDataStoreStorage = false;
			EnableDirectLinks = false;
			EnableFileSystemStorage = true;
			Extensions = "all";
			FileSystemStorageLocation = "~/Uploads/Galleries/Cache";
			sbContext = SBContext.Current;			
		}

		/// <summary>
		/// Gets the ApplicationType.
		/// </summary>
		public override ApplicationType ApplicationType
		{
			get { return ApplicationType.Gallery; }
		}

		/// <summary>
		/// Deletes the cached files of the specified post from disk.
		/// </summary>
		/// <param name="post">The post.</param>
		public override void DeletePostFromDisk(SpaceBuilder.Posts.Components.Post post)
		{
			if (post != null)
				ClearStorage(post.SectionID, post.PostID);
		}
		/// <summary>
		/// Cleans the storage.
		/// </summary>
		/// <param name="sectionID">The section ID.</param>
		public  void CleanStorage(int sectionID)
		{
			// Every file name matches "*", so the listing is the files directly under this
			// section's folder; with no folder there is nothing cached.
			string path = base.CalculateFileSystemStorageLocation() + sectionID.ToString();
			if (!Directory.Exists(path))
				return;
			FileInfo[] files = new DirectoryInfo(path).GetFiles("*");
			foreach (FileInfo file in files)
			{
				// Removes the extension text wherever it occurs, so "12.photo.thumb.jpg" becomes
				// "12.photo.thumb".
				string fn = file.Name.Replace(file.Extension, string.Empty);
				// The split is on each of the characters '.' and 'x', not on the string ".x"; a
				// size such as "120x90" therefore breaks into separate pieces.
				string[] pieces = fn.Split(".x".ToCharArray());
				string sx = string.Empty;
				if (pieces.Length > 1)
					sx = pieces[pieces.Length - 1].ToLower();
				// Thumbnails, secondary thumbnails and files whose last piece is "watermark"
				// survive; every other cached rendition in the section is deleted.
				if (sx != "thumb" && sx != "secondarythumb" && sx != "watermark")
				{
					// A failed delete is logged and skipped so that one locked file does not stop
					// the rest of the cleanup.
					try { file.Delete(); }
					catch (IOException ex) { new SBException(SBExceptionType.FileIO_Unauthorized_Write, string.Format("DeleteAttachment:{0} failure.", file.FullName), ex).Log(); }
					catch (System.Security.SecurityException ex) {  new SBException(SBExceptionType.FileIO_Unauthorized_Write, string.Format("DeleteAttachment:{0} Permission to delete file denied.", file.FullName), ex).Log(); }
					catch { }
				}
			}
		}
		/// <summary>
		/// Clears the storage.
		/// </summary>
		/// <param name="sectionID">The section ID.</param>
		/// <param name="postID">The post ID.</param>
		public  void ClearStorage(int sectionID, int postID)
		{
			string path = System.IO.Path.Combine(base.CalculateFileSystemStorageLocation(), sectionID.ToString());
			// With no folder for the section there is nothing cached, and listing a missing
			// directory would throw.
			if (System.IO.Directory.Exists(path))
			{
				DirectoryInfo di = new DirectoryInfo(path);
				// Every cache name for a post begins with "postID.", so this pattern catches all
				// sizes, thumbnails and icons of that post; post 12 matches "12.*" but not
				// "120.*".
				FileInfo[] files = di.GetFiles(postID + ".*");

				foreach (FileInfo file in files)
				{
					try { file.Delete(); }
					catch (IOException ex) { new SBException(SBExceptionType.FileIO_Unauthorized_Write, string.Format("DeleteAttachment:{0} failure.", file.FullName), ex).Log(); }
					catch (System.Security.SecurityException ex) { new SBException(SBExceptionType.FileIO_Unauthorized_Write, string.Format("DeleteAttachment:{0} Permission to delete file denied.", file.FullName), ex).Log(); }
					catch { }
				}
			}
		}
		/// <summary>
		/// Clears the storage.
		/// </summary>
		/// <param name="sectionID">The section ID.</param>
		public void ClearStorage(int sectionID)
		{
			// Removes the whole section folder through the base class rather than file by file.
			this.DeleteSectionFromDisk(sectionID);
						
		}
		/// <summary>
		/// Gets the name of the local secondary thumbnail file.
		/// </summary>
		/// <param name="post">The post.</param>
		/// <returns>System.String.</returns>
		public string GetLocalSecondaryThumbnailFileName(Picture post)
		{
			return System.IO.Path.Combine(CalculateFileSystemStorageLocation(), GetSecondaryThumbnailFileName(post));
		}

		/// <summary>
		/// Gets the name of the secondary thumbnail file.
		/// </summary>
		/// <param name="post">The post.</param>
		/// <returns>System.String.</returns> 
		public string GetSecondaryThumbnailFileName(Picture post)
		{
			// The folder comes from the gallery's SectionID, while the thumbnail and icon names
			// use the post's own SectionID.
			return string.Format("{0}\\{1}.{2}.secondarythumb.jpg", post.Gallery.SectionID, post.PostID, Posts.Configuration.AttachmentSettings.Encode(post.Attachment.FileName));


		}
		
		/// <summary>
		/// Gets the name of the local thumbnail file.
		/// </summary>
		/// <param name="post">The post.</param>
		/// <returns>System.String.</returns>
		public  string GetLocalThumbnailFileName(Picture post)
		{
			return System.IO.Path.Combine(CalculateFileSystemStorageLocation(), GetThumbnailFileName(post));
		}

		/// <summary>
		/// Gets the name of the thumbnail file.
		/// </summary>
		/// <param name="post">The post.</param>
		/// <returns>System.String.</returns> 
		public  string GetThumbnailFileName(Picture post)
		{
			// The ".thumb" segment just before the extension is what lets CleanStorage keep this
			// file.
			return string.Format("{0}\\{1}.{2}.thumb.jpg", post.SectionID, post.PostID, Posts.Configuration.AttachmentSettings.Encode(post.Attachment.FileName));


		}
		/// <summary>
		/// Gets the name of the local icon file.
		/// </summary>
		/// <param name="post">The post.</param>
		/// <returns>System.String.</returns>
		public  string GetLocalIconFileName(Picture post)
		{
			return System.IO.Path.Combine(CalculateFileSystemStorageLocation(), GetIconFileName(post));
		}
		/// <summary>
		/// Gets the name of the icon file.
		/// </summary>
		/// <param name="post">The post.</param>
		/// <returns>System.String.</returns>
		public string GetIconFileName(Picture post)
		{
			// The ".icon" suffix is not on CleanStorage's keep list, so icons are removed by a
			// section clean.
			return string.Format("{0}\\{1}.{2}.icon.jpg", post.SectionID, post.PostID, SpaceBuilder.Posts.Configuration.AttachmentSettings.Encode(post.Attachment.FileName));
		}
		/// <summary>
		/// Gets the name of the local file.
		/// </summary>
		/// <param name="post">The post.</param>
		/// <param name="settings">The settings.</param>
		/// <returns>System.String.</returns>
		public  string GetLocalFileName(Picture post, GalleryImageSettings settings)
		{
		
				// Icon, thumbnail and secondary thumbnail have fixed names whatever their size;
				// every other type is named by its width and height.
				switch (settings.GalleryImageType)
				{
					case GalleryImageType.Icon:
						return GetLocalIconFileName(post);
					case GalleryImageType.Thumbnail:
						return GetLocalThumbnailFileName(post);
					case GalleryImageType.SecondaryThumbnail:
						return GetLocalSecondaryThumbnailFileName(post);
					default:
						return GetLocalFileName(post,settings.Width,settings.Height);
					
				}
			
		}
		/// <summary>
		/// Gets the name of the local file.
		/// </summary>
		/// <param name="post">The post.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <returns>System.String.</returns>
		public  string GetLocalFileName(Picture post, int width,int height)
		{
			return System.IO.Path.Combine(CalculateFileSystemStorageLocation(), 
				GetFileName(post, width, height));
		}
		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <param name="post">The post.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <returns>System.String.</returns>
		public  string GetFileName(Picture post, int width, int height)
		{
			// Section 5, post 12, 640 by 480 gives "5\12.640x480.<encoded name>.jpg"; the size
			// sits before the encoded name so different sizes of one picture do not collide.
			return string.Format("{0}\\{1}.{2}x{3}.{4}.jpg", post.SectionID, post.PostID, width,height,SpaceBuilder.Posts.Configuration.AttachmentSettings.Encode(post.Attachment.FileName));

		}
		/// <summary>
		/// Gets the name of the local file.
		/// </summary>
		/// <param name="sectionID">The section ID.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <returns>System.String.</returns>
		public  string GetLocalFileName(int sectionID, string fileName)
		{
			return System.IO.Path.Combine(base.CalculateFileSystemStorageLocation(),
				GetFileName(sectionID, fileName));
		}
		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <param name="sectionID">The section ID.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <returns>System.String.</returns>
		public string GetFileName(int sectionID, string fileName)
		{
			// Uses a backslash separator, as the other cache names here do, so the paths follow
			// Windows conventions.
			return string.Format(@"{0}\{1}", sectionID, 
				Posts.Configuration.AttachmentSettings.Encode(fileName));
		}
	}
}
