using System;
using System.Web;
using System.IO;
using System.Collections.Generic;
using TunyNet.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Galleries;
using SpaceBuilder.Galleries.Configuration;

namespace SpaceBuilder.Galleries.Components
{
	/// <summary>
	/// Registered as a global module; it gives each newly created human user a gallery and a
	/// default album.
	/// </summary>
	public class AutoCreateGallery : IGlobalModule
	{
		public AutoCreateGallery()
		{
		}
		public  void Init(GlobalEventManager csa, System.Xml.XmlNode node)
		{
			// Runs after every user change, so the handler must filter for creation itself.
			csa.AfterUserChange += new SBUserEventHandler(csa_PostUserUpdate);
		}

		 void csa_PostUserUpdate(User user, GlobalEventArgs e)
		{
			// Only human accounts at the moment of creation get a gallery; updates and non-human
			// users are ignored.
			if (user != null && user.UserType == UserType.Person && e.State == ObjectState.Create)
			{
				GalleryConfiguration config = GalleryConfiguration.Instance();
				if (config.AutoCreateGallery)
				{
					Gallery gallery = new Gallery();
					// The gallery is keyed by user name, which later feeds the picture URLs.
					gallery.ApplicationKey = user.UserName;
					gallery.SectionName = user.DisplayName + "的相册";
					gallery.IsActive = true;
					gallery.CreateDate = DateTime.Now;
					gallery.IsSearchable=true;
					gallery.EnableRss = true;
					gallery.SectionID = Galleries.CreateGallery(gallery);
					// A zero or negative id means the gallery was not created, so no album is
					// added.
					if (gallery.SectionID > 0)
					{
						SpaceBuilder.Posts.Components.PostCategory category = new PostCategory();
						category.ApplicationType = ApplicationType.Gallery;
						category.SectionID = gallery.SectionID;
						category.CategoryName = "默认相簿";
						category.IsEnabled = true;
						category.CreateDate = DateTime.Now;
						SpaceBuilder.Posts.Components.PostCategories.CreateCategory(category);
					}
				}
			}
		}
	}
	/// <summary>
	/// Holds one gallery, picture, target file name and image settings together.
	/// </summary>
	public class RebuildItem
	{
		private Gallery gallery;

		public Gallery Gallery
		{
			get { return gallery; }
			set { gallery = value; }
		}
		private Picture picture;

		public Picture Picture
		{
			get { return picture; }
			set { picture = value; }
		}
		private string filename;

		public string Filename
		{
			get { return filename; }
			set { filename = value; }
		}
		private GalleryImageSettings settings;

		public GalleryImageSettings Settings
		{
			get { return settings; }
			set { settings = value; }
		}

		public RebuildItem()
		{
		}
		public RebuildItem(Gallery gallery, Picture picture, string filename, GalleryImageSettings settings)
		{
			this.gallery = gallery;
			this.picture = picture;
			this.filename = filename;
			this.settings = settings;
		}
	}
	#region UserCookie

	/// <summary>
	/// User Cookie for Gallery Application
	/// </summary>
	public class GalleryUserCookie : UserCookie
	{
		public GalleryUserCookie(User user) : base(user)
		{
		}
		#region Properties
		/// <summary>
		/// SortBy/SortOrder - Default Sorting
		/// </summary>
		public GalleryThreadSortBy ThreadSortBy
		{
			get
			{
				// A missing cookie value falls back to most recent first.
				if (userCookie["GalleryThreadSortBy"]==null)
					return  GalleryThreadSortBy.MostRecent;
				else
					return (GalleryThreadSortBy)Enum.Parse(typeof(GalleryThreadSortBy),userCookie["GalleryThreadSortBy"]);
			}
			set
			{
				userCookie["GalleryThreadSortBy"] = value.ToString();
				// Every assignment writes the cookie at once, so setting several properties writes
				// it several times.
				this.WriteCookie();
			}
		}

		public SortOrder ThreadSortOrder
		{
			get
			{ 
				if (userCookie["GalleryThreadSortOrder"]==null)
					return SortOrder.Descending;
				else
					return (SortOrder)Enum.Parse(typeof(SortOrder),userCookie["GalleryThreadSortOrder"]);
			}
			set
			{
				userCookie["GalleryThreadSortOrder"] = value.ToString();
				this.WriteCookie();
			}
		}

		public GalleryCategoriesSortBy CategoriesSortBy
		{
			get
			{
				if (userCookie["GalleryCategoriesSortBy"] == null)
					return GalleryCategoriesSortBy.Name;
				return (GalleryCategoriesSortBy)Enum.Parse(typeof(GalleryCategoriesSortBy),userCookie["GalleryCategoriesSortBy"]);
			}
			set
			{
				userCookie["GalleryCategoriesSortBy"] = value.ToString();
				this.WriteCookie();
			}
		}
		#endregion

	}

	#endregion

	#region Permissions

	/// <summary>
	/// Each flag reads one bit from the resolved permission set of a section.
	/// </summary>
	public class GalleryPermission : SpaceBuilder.Posts.Permissions.PermissionBase
	{
		#region Properties

		public virtual bool View
		{
			get { return this.GetBit(SpaceBuilder.Posts.Permissions.Permission.View); }
		}
		
		public virtual bool Post
		{
			get { return this.GetBit(SpaceBuilder.Posts.Permissions.Permission.Post); }
		}

		public virtual bool Reply
		{
			get { return this.GetBit(SpaceBuilder.Posts.Permissions.Permission.Reply); }
		}

		public virtual bool Edit
		{
			get { return this.GetBit(SpaceBuilder.Posts.Permissions.Permission.Edit); }
		}

		public virtual bool Delete
		{
			get { return this.GetBit(SpaceBuilder.Posts.Permissions.Permission.Delete); }
		}

		public virtual bool Vote
		{
			get { return this.GetBit(SpaceBuilder.Posts.Permissions.Permission.Vote); }
		}

		public virtual bool Moderate
		{
			get { return this.GetBit(SpaceBuilder.Posts.Permissions.Permission.Moderate); }
		}

		public virtual bool Administer
		{
			get { return this.GetBit(SpaceBuilder.Posts.Permissions.Permission.Administer); }
		}

		public virtual bool SystemAdminister
		{
			get { return this.GetBit(SpaceBuilder.Posts.Permissions.Permission.SystemAdminister); }
		}

		#endregion


		#region Methods

		public static bool Validate(SpaceBuilder.Posts.Components.Section section,
			SpaceBuilder.Posts.Permissions.Permission permission, User user, SpaceBuilder.Posts.Components.Post post,
			ref SBExceptionType exceptionType)
		{
			#region 根据系统最高权限对是否允许执行的操作进行验证
			// A gallery administrator (the user asked about) passes every check before the other
			// arguments are looked at, even with a null section.
			if (user != null && user.IsGalleryAdministrator) return true;
			#endregion
			// A null section, permission set or user fails without setting exceptionType.
			if (section == null || section.PermissionSet == null || user == null) return false;

			GalleryPermission securityMode = section.ResolvePermission(user) as GalleryPermission;
			// A permission set that does not resolve to a GalleryPermission is reported as
			// unknown.
			if (securityMode == null)
			{
				exceptionType = SBExceptionType.Unknown;
				return false;
			}

			// True when the requested flags include Administer; several flags may be asked for at
			// once and each is checked in turn.
			if ((permission | Permission.Administer) == permission)
			{
				if (!securityMode.Administer)
				{
					exceptionType = SBExceptionType.Unauthorized;
					return false;
				}
			}

			if ((permission | Permission.Post) == permission)
			{
				// Anonymous users are refused posting unless the site allows anonymous posts, even
				// if the section grants Post.
				if (user.IsAnonymous && !SiteSettingsManager.GetSiteSettings().EnableAnonymousUserPosting)
				{
					exceptionType = SBExceptionType.User_Not_Logged_In_Needs_Permission_To_Post;
					return false;
				}

				if (!securityMode.Post)
				{
					exceptionType = SBExceptionType.User_Not_Logged_In_Needs_Permission_To_Post;
					return false;
				}
			}

			if ((permission | Permission.Reply) == permission)
			{
				if (user.IsAnonymous && !SiteSettingsManager.GetSiteSettings().EnableAnonymousUserPosting)
				{
					exceptionType = SBExceptionType.User_Not_Logged_In_Needs_Permission_To_Reply;
					return false;
				}

				if (!securityMode.Reply)
				{
					exceptionType = SBExceptionType.User_Not_Logged_In_Needs_Permission_To_Reply;
					return false;
				}
			}

			// A view refusal is reported with the file write exception type.
			if ((permission | Permission.View) == permission)
			{
				if (!securityMode.View)
				{
					exceptionType = SBExceptionType.FileIO_Unauthorized_Write;
					return false;
				}
			}

			if ((permission | Permission.Delete) == permission)
			{
				if (!securityMode.Delete)
				{
					exceptionType = SBExceptionType.User_Not_Logged_In_Needs_Permission_To_Delete;
					return false;
				}
			}

			if ((permission | Permission.Moderate) == permission)
			{
				if (!securityMode.Moderate)
				{
					exceptionType = SBExceptionType.Moderation_Unauthorized;
					return false;
				}
			}
			// Every requested flag passed.
			return true;
		}

		public static bool Validate(SpaceBuilder.Posts.Components.Section section, SpaceBuilder.Posts.Permissions.Permission permission, User user, SpaceBuilder.Posts.Components.Post post)
		{

			// Callers of this overload get only the result; the reason for a refusal is discarded.
			SBExceptionType exceptionType = SBExceptionType.Unknown;
			return Validate(section, permission, user, post, ref exceptionType);
		}

		/// <summary>
		/// This method is used in page access validations.  Rather
		/// then repeating the same validation routines on the page, you
		/// can just call this method.
		/// </summary>
		/// <param name="section">The Section you want to do validation against</param>
		/// <param name="permission">Permission required to access the resource</param>
		/// <param name="user">User we will validate permissions against</param>
		/// <param name="post">Post with a Thread we will check permission against</param>
		public static void AccessCheck(SpaceBuilder.Posts.Components.Section section, SpaceBuilder.Posts.Permissions.Permission permission, User user, SpaceBuilder.Posts.Components.Post post)
		{
			SBExceptionType exceptionType = SBExceptionType.Unknown;
			// On a refusal the exception type decides where RedirectOrExcpetion sends the request.
			if (!Validate(section, permission, user, post, ref exceptionType))
				RedirectOrExcpetion(exceptionType);
		}

		#endregion
	}
	#endregion

	#region GalleryImageSettings

	/// <summary>
	/// Gallery Image Settings
	/// </summary>
	public class GalleryImageSettings : ICloneable
	{
		private GalleryImageType galleryImageType = GalleryImageType.Other;
		/// <summary>
		/// Gets or sets the type of the gallery image.
		/// </summary>
		/// <value>The type of the gallery image.</value>
		public GalleryImageType GalleryImageType
		{
			get { return galleryImageType; }
			set { galleryImageType = value; }
		}
		/// <summary>
		/// -1 means leave brightness unchanged; ScalePicture skips the color matrix for it.
		/// </summary>
		private int brightness = -1;
		/// <summary>
		/// Gets or sets the brightness.
		/// </summary>
		/// <value>The brightness.</value>
		public int Brightness
		{
			get { return brightness; }
			set
			{
				// Any negative value becomes -1 and values above 100 become 100, so the range is
				// -1 or 0 to 100.
				if (value < 0)
					brightness = -1;
				else if (value > 100)
					brightness = 100;
				else
					brightness = value;
			}
		}
		private int width;
		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		public int Width
		{
			get { return width; }
			set { width = value; }
		}
		private int height;
		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>The height.</value>
		public int Height
		{
			get { return height; }
			set { height = value; }
		}
		private int quality;
		/// <summary>
		/// Gets or sets the quality.
		/// </summary>
		/// <value>The quality.</value>
		public int Quality
		{
			get { return quality; }
			set { quality = value; }
		}
		private bool maintainRatio = true;
		/// <summary>
		/// Gets or sets a value indicating whether [maintain ratio].
		/// </summary>
		/// <value><c>true</c> if [maintain ratio]; otherwise, <c>false</c>.</value>
		public bool MaintainRatio
		{
			get { return maintainRatio; }
			set { maintainRatio = value; }
		}
		private bool originalSize = false;
		/// <summary>
		/// Gets or sets a value indicating whether [original size].
		/// </summary>
		/// <value><c>true</c> if [original size]; otherwise, <c>false</c>.</value>
		public bool OriginalSize
		{
			get { return originalSize; }
			set { originalSize = value; }
		}
		private bool upScale = false;
		/// <summary>
		/// Gets or sets a value indicating whether [up scale].
		/// </summary>
		/// <value><c>true</c> if [up scale]; otherwise, <c>false</c>.</value>
		public bool UpScale
		{
			get { return upScale; }
			set { upScale = value; }
		}
		private bool allowCrop = false;
		/// <summary>
		/// Gets or sets a value indicating whether [allow crop].
		/// </summary>
		/// <value><c>true</c> if [allow crop]; otherwise, <c>false</c>.</value>
		public bool AllowCrop
		{
			get { return allowCrop; }
			set { allowCrop = value; }
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="GalleryImageSettings"/> class.
		/// </summary>
		public GalleryImageSettings() { }
		/// <summary>
		/// Initializes a new instance of the <see cref="GalleryImageSettings"/> class.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="quality">The quality.</param>
		/// <param name="maintainRatio">if set to <c>true</c> [maintain ratio].</param>
		/// <param name="originalSize">if set to <c>true</c> [original size].</param>
		/// <param name="upScale">if set to <c>true</c> [up scale].</param>
		public GalleryImageSettings(int width, int height, int quality, bool maintainRatio, bool originalSize, bool upScale)
		{
			Width = width;
			Height = height;
			Quality = quality;
			MaintainRatio = maintainRatio;
			OriginalSize = originalSize;
			UpScale = upScale;

		}
		/// <summary>
		/// Initializes a new instance of the <see cref="GalleryImageSettings"/> class.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="quality">The quality.</param>
		/// <param name="maintainRatio">if set to <c>true</c> [maintain ratio].</param>
		public GalleryImageSettings(int width, int height, int quality, bool maintainRatio)
		{
			Width = width;
			Height = height;
			Quality = quality;
			MaintainRatio = maintainRatio;

		}
		/// <summary>
		/// Initializes a new instance of the <see cref="GalleryImageSettings"/> class.
		/// </summary>
		/// <param name="imageType">Type of the image.</param>
		/// <param name="Width">The width.</param>
		/// <param name="Height">The height.</param>
		/// <param name="Quality">The quality.</param>
		public GalleryImageSettings(GalleryImageType imageType, int Width, int Height, int Quality)
		{
			this.GalleryImageType = imageType;
			// Icons are stretched up when needed and cropped to fill the exact size instead of
			// keeping their ratio.
			if (imageType == GalleryImageType.Icon)
			{
				UpScale = true;
				MaintainRatio = false;
				AllowCrop = true;
			}
			this.Height = Height;
			this.Width = Width;
			this.Quality = Quality;

		}
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public object Clone()
		{
			// A shallow copy is enough because every field is a value type.
			return this.MemberwiseClone();
		}
	}
	#endregion

	#region ImageHandling

	/// <summary>
	/// Image Handling class
	/// </summary>
	public class ImageHandling
	{
		/// <summary>
		/// Gets the maintained ratio.
		/// </summary>
		/// <param name="currentHeight">Height of the current.</param>
		/// <param name="currentWidth">Width of the current.</param>
		/// <param name="settings">The settings.</param>
		public static void GetMaintainedRatio(int currentHeight, int currentWidth, GalleryImageSettings settings)
		{


			// Ratios above 1 mean the source is bigger than the target; a zero target gives
			// infinity.
			double checkHeight = Convert.ToDouble(currentHeight) / (double)settings.Height;
			double checkWidth = Convert.ToDouble(currentWidth) / (double)settings.Width;

			// A source smaller in both directions, without upscaling, keeps its own size and is
			// marked original size.
			if (!settings.UpScale && checkHeight < 1 && checkWidth < 1)
			{
				settings.Height = currentHeight;
				settings.Width = currentWidth;
				settings.OriginalSize = true;
			}

			else if (settings.MaintainRatio)
			{

				// The side that must shrink more sets the scale; for 1000x500 into 200x200, width
				// ratio 5 beats height ratio 2.5, so the height becomes 500/5 = 100.
				if (checkHeight > checkWidth)
					settings.Width = Convert.ToInt32(currentWidth / checkHeight);
				else
					settings.Height = Convert.ToInt32(currentHeight / checkWidth);

			}

		}

		/// <summary>
		/// Gets the maintained ratio.
		/// </summary>
		/// <param name="picture">Dimensions of the original picture.</param>
		/// <param name="settings">The settings.</param>
		public static void GetMaintainedRatio(Picture picture, GalleryImageSettings settings)
		{
			// Zero dimensions mean the stored metadata lacks them, so they are read from the first
			// attachment's content.
			if (picture.Attachment.Height == 0 || picture.Attachment.Width == 0)
			{
				PostAttachment att = null;
				List<PostAttachment> attachments = PostAttachments.GetPostAttachtmentMetaDatas(picture.PostID, ApplicationType.Gallery);
				if (attachments != null && attachments.Count > 0)
					att = attachments[0];
				ImageInfo imgInfo = new ImageInfo(att.Content);
				// Content that is not a readable image leaves the settings unchanged.
				if (!imgInfo.Check())
					return;
				picture.Attachment.Height = imgInfo.Height;
				picture.Attachment.Width = imgInfo.Width;
				picture.Attachment.Length = att.Content.Length;
			}
			GetMaintainedRatio(picture.Attachment.Height, picture.Attachment.Width, settings);

		}

		/// <summary>
		/// Scales the picture.
		/// </summary>
		/// <param name="picture">The picture.</param>
		/// <param name="settings">The settings.</param>
		public static void ScalePicture(Picture picture, GalleryImageSettings settings)
		{

			if (picture.IsPicture)
			{
				// The settings object is changed in place to the final size before the file name
				// is built, so the name holds the real output size.
				GetMaintainedRatio(picture, settings);

				string fileName = GalleryConfiguration.Instance().CacheSettings.GetLocalFileName(picture, settings);
				
				ScalePicture(fileName, picture, settings);
			}
		}

		/// <summary>
		/// Scales the picture.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <param name="picture">The picture.</param>
		/// <param name="settings">The settings.</param>
		public static void ScalePicture(string filename, Picture picture, GalleryImageSettings settings)
		{
			// An existing file is reused as is; changing settings for a size already cached has no
			// effect until it is cleared.
			if (!File.Exists(filename))
			{
				SpaceBuilder.Posts.Components.PostAttachment pictureData = Pictures.GetPictureData(picture);
				// An empty or missing picture writes no cache file.
				if (pictureData.Content == null || pictureData.Content.Length == 0)
					return;
				ScalePicture(filename, pictureData, settings);
			}


		}

		/// <summary>
		/// Scales the picture.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <param name="pictureData">The picture data.</param>
		/// <param name="settings">The settings.</param>
		public static void ScalePicture(string filename, SpaceBuilder.Posts.Components.PostAttachment pictureData, GalleryImageSettings settings)
		{

			try
			{
				System.Drawing.Bitmap pic = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromStream(pictureData.Content, true);
				// Ratios are integer percents, so 4:3 and 401:300 both give 133 and count as
				// equal, and no crop is made for them.
				int AspectRatio = 100 * pic.Width / pic.Height;
				int DesiredAspectRatio = 100 * settings.Width / settings.Height;
				System.Drawing.Bitmap result;
				result = new System.Drawing.Bitmap(settings.Width, settings.Height);
				System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(result);
				graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

				// The white background shows through where a scaled image does not cover the whole
				// bitmap.
				graph.Clear(System.Drawing.Color.White);
				if (settings.Brightness != -1)
				{
					// Maps brightness 0 to 100 onto an offset of -0.5 to +0.5; 50 leaves colors
					// unchanged and 75 adds 0.25 to each channel.
					float brightness = ((float)settings.Brightness - 50) / 100;


					System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();


					// The last row adds the offset to red, green and blue; alpha is untouched.
					float[][] colorMatrixElements = {
                                                   new float[] {1, 0, 0, 0, 0},
                                                   new float[] {0,1, 0, 0, 0},
                                                   new float[] {0, 0, 1, 0, 0},
                                                   new float[] {0, 0, 0, 1, 0},
                                                   new float[] {brightness, brightness, brightness, 0, 1}
							                       };

					System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(colorMatrixElements);
					attributes.SetColorMatrix(colorMatrix);


					// The picture is first drawn unchanged into a bitmap of the target size, and
					// the brightness matrix is then applied once while copying it onto the result.
					System.Drawing.Bitmap innerPic = new System.Drawing.Bitmap(settings.Width, settings.Height);
					System.Drawing.Graphics innerGraph = System.Drawing.Graphics.FromImage(innerPic);
					innerGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

					if (settings.AllowCrop && AspectRatio != DesiredAspectRatio)
						CropPicture(innerGraph, pic, settings.Width, settings.Height);
					else
						innerGraph.DrawImage(pic, 0, 0, settings.Width, settings.Height);

					graph.DrawImage(innerPic, new System.Drawing.Rectangle(0, 0, innerPic.Width, innerPic.Height), 0, 0,
									innerPic.Width, innerPic.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
					innerGraph.Dispose();
					innerPic.Dispose();

				}
				else
				{
					if (settings.AllowCrop && AspectRatio != DesiredAspectRatio)
						CropPicture(graph, pic, settings.Width, settings.Height);
					else
						graph.DrawImage(pic, 0, 0, settings.Width, settings.Height);
				}

				SiteSettings _siteSettings = SiteSettingsManager.GetSiteSettings();
				if (_siteSettings.WatermarkType != WatermarkType.None && _siteSettings.EnableWatermarkForGallery)
				{
					// Watermarks are put only on images larger than the minimum size in both
					// directions, so small thumbnails stay clear.
					if (settings.Width > _siteSettings.WatermarkMinWidth && settings.Height > _siteSettings.WatermarkMinHeight)
					{
						if (_siteSettings.WatermarkType == WatermarkType.Text)
						{
							SpaceBuilder.Utils.Watermark.AddWatermarkText(graph, settings.Width, settings.Height, _siteSettings.WatermarkText, _siteSettings.WatermarkPosition, _siteSettings.WatermarkAlpha);
						}
						else if (_siteSettings.WatermarkType == WatermarkType.Image)
						{
							SpaceBuilder.Utils.Watermark.AddWatermarkImage(graph, settings.Width, settings.Height, _siteSettings.WatermarkImagePhysicalPath, _siteSettings.WatermarkPosition, _siteSettings.WatermarkAlpha);
						}
					}
				}

				try
				{



					// Mended: libgdiplus saves to the path as given, so a Windows separator is turned into this system's.
					filename = filename.Replace('\\', Path.DirectorySeparatorChar);
					FileInfo fi = new FileInfo(filename);
					// Section folders are made when first needed.
					if (!fi.Directory.Exists)
						fi.Directory.Create();

					// A positive quality is passed to the JPEG encoder; otherwise the default JPEG
					// settings are used.
					if (settings.Quality > 0)
					{
						System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo = GetEncoderInfo("image/jpeg");

						System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
						myEncoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)settings.Quality);

						result.Save(filename, myImageCodecInfo, myEncoderParameters);
						myEncoderParameters.Dispose();
					}
					else
					{
						result.Save(filename, System.Drawing.Imaging.ImageFormat.Jpeg);
					}
				}
				catch
				{
					new SBException(SBExceptionType.FileIO_Unauthorized_Write, "Permission to save cache file denied (" + filename + ")").Log();
				}
				result.Dispose();
				graph.Dispose();

				pic.Dispose();
				// The source stream is closed here, so the same attachment cannot be scaled twice.
				pictureData.Content.Close();
				pictureData.Content.Dispose();
			}
			catch { }
		}
		/// <summary>
		/// Gets the encoder info.
		/// </summary>
		/// <param name="mimeType">Type of the MIME.</param>
		/// <returns>ImageCodecInfo.</returns>
		public static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
		{

			System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
			foreach (System.Drawing.Imaging.ImageCodecInfo encoder in encoders)
			{
				if (encoder.MimeType == mimeType)
					return encoder;
			}
			return null;
		}
		/// <summary>
		/// Gets the picture URL.
		/// </summary>
		/// <param name="picture">The picture.</param>
		/// <param name="settings">The settings.</param>
		/// <returns>System.String.</returns>
		public static string GetPictureUrl(Picture picture, GalleryImageSettings settings)
		{
			try
			{
                if (picture.IsPicture)
                {   
                    ScalePicture(picture, settings);
                    // Sizes of the Other type are addressed by application key, post and size; the
                    // named types use their own URL form.
                    if (settings.GalleryImageType == GalleryImageType.Other)
                        return GalleryUrls.Instance().PictureUrl(((Gallery)picture.Section).ApplicationKey, picture.PostID, settings.Width, settings.Height);
                    return GalleryUrls.Instance().PictureUrl(picture, settings.GalleryImageType, settings.Width, settings.Height);
                }
                    
			}
			catch { }
			// Non-pictures and any failure give an empty URL.
			return string.Empty;
		}

		private static void CropPicture(System.Drawing.Graphics graph, System.Drawing.Bitmap image, int descWidth, int descHeight)
		{
			// Despite the names, rw is the height ratio and rh the width ratio of source to
			// target.
			float rw = (float)image.Height / (float)descHeight;
			float rh = (float)image.Width / (float)descWidth;
			float x = 0;
			float y = 0;
			float w, h;
			// The source is relatively taller, so the full width is kept and a centered band of
			// height h is taken; 400x800 into 100x100 gives h = 400 and y = 200.
			if (rw > rh)
			{
				w = image.Width;
				h = (image.Height / rw) * rh;
				x = 0;
				y = Math.Abs(image.Height - h) / 2;
			}
			else
			{
				// The source is relatively wider, so a centered strip of the full height is taken;
				// 800x400 into 100x100 gives w = 400 and x = 200.
				w = Convert.ToInt32((image.Width / rh) * rw);
				h = image.Height;
				x = Convert.ToInt32((image.Width - w) / 2);
				y = 0;
			}

			System.Drawing.Rectangle imageArea = new System.Drawing.Rectangle(0, 0, descWidth, descHeight);
			// The chosen source rectangle is stretched to fill the whole target area.
			graph.DrawImage(image, imageArea, x, y, w, h, System.Drawing.GraphicsUnit.Pixel);

		}
	}

	#endregion

	#region GalleryThreadQuery

	/// <summary>
	/// Gallery Thread Query
	/// </summary>
	public class GalleryThreadQuery
	{

		/// <summary>
		/// Application ID
		/// </summary>
		public int SectionID = -1;
		/// <summary>
		/// CategoryID to match
		/// </summary>
		public int CategoryID = 0;

		private string tagName = string.Empty;
		public string TagName
		{
			// The stored value is kept as given; filtering happens on each read.
			get { return StringUtils.StripSQLInjection(tagName); }
			set { tagName = value; }
		}


		/// <summary>
		/// UserID to match
		/// </summary>
		public int UserID = 0;

		/// <summary>
		/// Should we limit to only Gallerys that are enabled
		/// </summary>
		public bool IsGalleryEnabled = true;

		/// <summary>
		/// Should limit to Approved Posts (Recommended for Public)
		/// </summary>
		public bool OnlyApproved = true;

		private string subjectKeywords = string.Empty;
		public string SubjectKeywords
		{
			get { return StringUtils.StripSQLInjection(subjectKeywords); }
			set { subjectKeywords = value; }
		}

		/// <summary>
		/// Should we include tags in the result set
		/// </summary>
		public bool IncludeTags = false;

		/// <summary>
		/// Returns unpaged dataset
		/// </summary>
		public bool IgnorePaging = false;

		/// <summary>
		/// Maximum number of records we want to see
		/// </summary>
		public int MaxRecords = 100000;

		/// <summary>
		/// What page we are current on
		/// </summary>
		public int PageIndex = 0;

		/// <summary>
		/// Page Size
		/// </summary>
		public int PageSize = 10;

		/// <summary>
		/// How to sort the list
		/// </summary>
		public SortOrder SortOrder = SortOrder.Descending;

		/// <summary>
		/// How to sort the list
		/// </summary>
		public GalleryThreadSortBy SortBy = GalleryThreadSortBy.MostRecent;

		/// <summary>
		/// This is the list of Gallerys that are allowed to be shown
		/// </summary>
		public List<Gallery> FilterByList = null;
		
		string _filterKey=null;
		public string FilterKey
		{
			get
			{
				// Computed once and then cached, so changes to FilterByList after the first read
				// do not alter the key.
				if (_filterKey == null)
				{
					if (FilterByList != null && FilterByList.Count > 0)
					{
						string[] id= new string[FilterByList.Count];
						for (int i=0;i<FilterByList.Count;i++)
						{
							id[i] = FilterByList[i].SectionID.ToString();
						}
						// Sections 3, 7 and 9 give "3,7,9", with order kept, so the same sections
						// in another order give a different key.
						_filterKey = string.Join(",", id);
					}
					else
						_filterKey=string.Empty;
				}
				return _filterKey;
			}
		}

		public string CacheKey
		{
			get
			{
				// Every filter and paging field is part of the key so that queries differing in
				// any of them are cached apart; MaxRecords is not part of it.
				return string.Format("Pictures::SectionID:{0}-CategoryID:{1}-UserID:{2}-TagName:{3}-FilterKey:{4}-SubjectKeywords:{5}-IncludeTags:{6}-PI:{7}-PS:{8}-SB:{9}-SO:{10}-IgnorePaging:{11}-OA:{12}-GE:{13}",
						SectionID, CategoryID, UserID, TagName, FilterKey, SubjectKeywords, IncludeTags,PageIndex, PageSize, (int)SortBy, (int)SortOrder, IgnorePaging, OnlyApproved, IsGalleryEnabled);



			}
		}
	}
	#endregion

	#region Constants and Enums

	#region Enums

	/// <summary>
	/// Active Status
	/// </summary>
	public enum GalleryActiveStatus
	{
		/// <summary>
		/// Any status
		/// </summary>
		All = -1,
		/// <summary>
		/// Not Active
		/// </summary>
		NotActive = 0,
		/// <summary>
		/// Active
		/// </summary>
		IsActive = 1
	}
	/// <summary>
	/// Gallery Categories SortBy
	/// </summary>
	public enum GalleryCategoriesSortBy
	{
		/// <summary>
		/// Name
		/// </summary>
		Name = 0,
		/// <summary>
		/// Name Desc
		/// </summary>
		NameDesc = 1,
		/// <summary>
		/// Most Recent Post Date
		/// </summary>
		MostRecentPostDate = 2,
		/// <summary>
		/// Most Recent Post Date Descending
		/// </summary>
		MostRecentPostDateDesc = 3,
		/// <summary>
		/// Total Threads
		/// </summary>
		TotalThreads = 4,
		/// <summary>
		/// Total Threads Descending
		/// </summary>
		TotalThreadsDesc = 5
	}
	/// <summary>
	/// Gallery Comments SortBy
	/// </summary>
	public enum GalleryCommentsSortBy
	{
		/// <summary>
		/// Post Date
		/// </summary>
		PostDate = 1
	}
	/// <summary>
	/// Gallery Image Type
	/// </summary>
	public enum GalleryImageType
	{
		/// <summary>
		/// Icon
		/// </summary>
		Icon=0,
		/// <summary>
		/// Original
		/// </summary>
		Original,
		/// <summary>
		/// Thumbnail
		/// </summary>
		Thumbnail,
		/// <summary>
		/// Secondary Thumbnail
		/// </summary>
		SecondaryThumbnail,
		/// <summary>
		/// Details
		/// </summary>
		Details,
		/// <summary>
		/// Large
		/// </summary>
		Large,
		/// <summary>
		/// Folder
		/// </summary>
		Folder,
		/// <summary>
		/// Slideshow
		/// </summary>
		Slideshow,
		/// <summary>
		/// Gallery
		/// </summary>
		Gallery,
		/// <summary>
		/// 其它类型，如从URL取得图片
		/// </summary>
		Other
	}

	/// <summary>
	/// Gallery Post Type
	/// </summary>
	public enum GalleryPostType
	{
		/// <summary>
		/// Comment
		/// </summary>
		Comment = 1,
		/// <summary>
		/// Image
		/// </summary>
		Image = 64,
		/// <summary>
		/// Trackback
		/// </summary>
		Trackback = 8
	}

	#endregion

	#endregion
}
