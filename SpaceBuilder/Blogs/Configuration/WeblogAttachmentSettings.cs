using System;
using System.Configuration;
using System.Xml.Serialization;

using TunyNet.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Posts.Configuration;

namespace SpaceBuilder.Blogs.Configuration {
	/// <summary>
	/// A collection of attachment settings
	/// </summary>
	[XmlRoot("AttachmentSettings")]
	public class WeblogAttachmentSettings : AttachmentSettings {
		public override ApplicationType ApplicationType {
			get { return ApplicationType.Weblog; }
		}

		#region Preview
		/// <summary>
		/// Get preview HTML for the given attachment
		/// </summary>
		/// <param name="pa">The attachment</param>
		/// <param name="applicationKey">The application key</param>
		/// <returns>Preview HTML</returns>
		public string PreviewHTML(PostAttachmentMetaData pa, string applicationKey) {
			return PreviewHTML(pa, applicationKey, FileThumbnailSize.Small);
		}

		/// <summary>
		/// Get preview HTML for the given attachment
		/// </summary>
		/// <param name="pa">The attachment</param>
		/// <param name="applicationKey">The application key</param>
		/// <param name="thumbnailSize">The thumbnail size</param>
		/// <returns>Preview HTML</returns>
		public string PreviewHTML(PostAttachmentMetaData pa, string applicationKey, FileThumbnailSize thumbnailSize) {
			// Small thumbnails show images at up to 70 pixels and an icon for other files; Medium
			// always shows the icon. Any other size gives an empty string.
			if (pa == null) return string.Empty;

			// Get the extension
			string extension = pa.FileName;

			switch (thumbnailSize) {
				case FileThumbnailSize.Small:
					// Get the MIME type
					if (MimeMap.GetMapping(pa.FileName).StartsWith("image"))
						// The file is an image
						return GetImageThumbnail(pa, 70, applicationKey);
					else
						// The file is not an image
						return "<img src=\"" + Globals.GetPreviewImageUrl(pa.FileName, thumbnailSize, false) + "\" border=\"0\" />";
				case FileThumbnailSize.Medium:
					// Show image no matter what the type
					return "<img src=\"" + Globals.GetPreviewImageUrl(pa.FileName, thumbnailSize, false) + "\" border=\"0\" />";
			}

			return string.Empty;
		}

		/// <summary>
		/// Scales the longer side to maxThumbnailSize and keeps the aspect ratio, rounding halves
		/// up. Example: 400 by 300 at 70 gives 70 by 53. If either dimension is zero, both
		/// attributes are 0.
		/// </summary>
		public string GetImageThumbnail(PostAttachmentMetaData pa, int maxThumbnailSize, string applicationKey) {
			if (!pa.IsImage) return string.Empty;

			double width = 0;
			double height = 0;
			int thumbWidth = 0;
			int thumbHeight = 0;

			width = Convert.ToDouble(pa.Width);
			height = Convert.ToDouble(pa.Height);

			if (height > 0 && width > 0) {
				if (width >= height) {
					thumbWidth = maxThumbnailSize;
					thumbHeight = Convert.ToInt32(Math.Round(height / width * Convert.ToDouble(maxThumbnailSize), MidpointRounding.AwayFromZero));
				} else {
					thumbHeight = maxThumbnailSize;
					thumbWidth = Convert.ToInt32(Math.Round(width / height * Convert.ToDouble(maxThumbnailSize), MidpointRounding.AwayFromZero));
				}
			}

			return string.Format("<img src=\"{0}\" width=\"{1}\" height=\"{2}\" alt=\"{3}\" border=\"0\" align=\"absmiddle\" />",
				BlogUrls.Instance().DownloadPostAttachment(applicationKey, pa.AttachmentID),
				thumbWidth,
				thumbHeight,
				System.Web.HttpUtility.HtmlAttributeEncode(pa.FileName));
		}
		#endregion
	}
}
