/*
 * Builds front-end and admin gallery URLs, mostly by passing a named route and its arguments to
 * the inherited FormatUrl. The static constructor creates one default instance from the provider
 * configured under GalleryUrlsProviderName. Instance(Provider) instead keeps one instance per
 * provider name in WebCache. Image URL methods first try a direct link to a stored or cached file,
 * when the gallery configuration enables it and the file exists on disk, and otherwise fall back
 * to a handler route. Overloads taking a Picture delegate to the ones taking an application key
 * and ID.
 */
using SpaceBuilder.Components;
using TunyNet.Configuration;
using TunyNet.Utils;
using TunyNet.Caching;

namespace SpaceBuilder.Galleries.Components
{
	public sealed class GalleryUrls : ApplicationUrls
	{
		/// <summary>
		/// Key looked up in the global configuration's Providers collection to choose what to build
		/// as the default instance.
		/// </summary>
		public static readonly string GalleryUrlsProviderName = "GalleryUrlsProvider";

		//内部实现...
		private static GalleryUrls _defaultInstance = null;

		/// <summary>
		/// Private, so outside code gets instances only through Instance or the provider factory
		/// calls below.
		/// </summary>
		private GalleryUrls()
		{
			
		}

		/// <summary>
		/// Runs once before the class is first used, so the default instance exists before
		/// Instance() is called.
		/// </summary>
		static GalleryUrls()
		{
			CreateDefaultCommonProvider();
		}

		/// <summary>
		/// 根据全局设置的提供器获取默认提供器实例
		/// </summary>
		/// <returns>返回的提供器</returns>
		public static GalleryUrls Instance()
		{
			// Returns the instance built in the static constructor; later configuration changes
			// are not read again here.
			return _defaultInstance;
		}

		/// <summary>
		/// 根据指定提供器获取提供器实例
		/// </summary>
		/// <returns>返回的提供器</returns>
		public static GalleryUrls Instance(Provider dataProvider)
		{
			// Checks WebCache under the provider's name first, so a provider is instantiated only
			// on a cache miss.
			GalleryUrls returnProvider = WebCache.Get(dataProvider.Name) as GalleryUrls;
			if (returnProvider == null)
			{
				// On a miss, DataProviders.Invoke builds the object; the as cast yields null if
				// that object is not a GalleryUrls.
				returnProvider = DataProviders.Invoke(dataProvider) as GalleryUrls;
				// Stores the result under the provider name so later calls reuse it.
				WebCache.Max(dataProvider.Name, returnProvider);
			}
			return returnProvider;
		}

		private static void CreateDefaultCommonProvider()
		{
			//初始化数据不运行缓存担保 
			GlobalConfig config = GlobalConfig.GetConfig();
			// A missing entry leaves provider null and selects a plain GalleryUrls instead of a
			// configured one.
			Provider provider = (Provider)config.Providers[GalleryUrlsProviderName];
			if (provider != null)
				_defaultInstance = CreateInstance(provider) as GalleryUrls;
			else
				_defaultInstance = new GalleryUrls();
		}

		public string DefaultHighlightImage
		{
			// Returned as an app-relative path with the ~ prefix still unresolved, so the caller
			// must resolve it.
			get { return "~/Utility/images/album_nophoto.gif";}
		}

		public string RssGallery(string applicationKey)
		{
			return base.FormatUrl("gallery_RssGallery", applicationKey);
		}

		public string RssCategory(string applicationKey, int categoryID)
		{
			return base.FormatUrl("gallery_RssCategory", applicationKey, categoryID);
		}

		public string RssTag(string applicationKey, string tagName)
		{
			// The tag name is URL-encoded before formatting, so characters such as spaces or & in
			// it do not break the URL.
			return base.FormatUrl("gallery_RssTag", applicationKey, WebUtils.UrlEncode(tagName));
		}

		public string ViewGallery(string applicationKey, PictureBrowseType browseType)
		{
			// Thumbnail and Details map to their own routes and Slideshow defers to ViewSlideshow;
			// any other value yields an empty string rather than a URL.
			switch (browseType)
			{
				case PictureBrowseType.Thumbnail:
					return base.FormatUrl("gallery_ViewGallery", applicationKey);
				case PictureBrowseType.Details:
					return base.FormatUrl("gallery_ViewGallery_Details", applicationKey);
				case PictureBrowseType.Slideshow:
					return ViewSlideshow(applicationKey);
				default:
					return string.Empty;
			}

		}

		public string ViewCategory(string applicationKey, int categoryID)
		{
			// Defaults to the thumbnail view.
			return ViewCategory(applicationKey, categoryID, PictureBrowseType.Thumbnail);
		}

		public string ViewCategory(string applicationKey, int categoryID, PictureBrowseType browseType)
		{
			switch (browseType)
			{
				case PictureBrowseType.Thumbnail:
					return base.FormatUrl("gallery_ViewCategory", applicationKey, categoryID);
				case PictureBrowseType.Details:
					return base.FormatUrl("gallery_ViewCategory_Details", applicationKey, categoryID);
				case PictureBrowseType.Slideshow:
					// ViewSlideshow falls back to the whole-gallery slideshow when categoryID is 0
					// or less.
					return ViewSlideshow(applicationKey, categoryID);
				default:
					return string.Empty;
			}

		}

		public string ViewAllCategories(string applicationKey)
		{
			return base.FormatUrl("gallery_ViewAllCategories", applicationKey);
		}


		public string ViewTag(string applicationKey, string tagName, PictureBrowseType browseType)
		{

			switch (browseType)
			{
				case PictureBrowseType.Thumbnail:
					// Thumbnail and Details routes get the encoded tag, just like RssTag.
					return base.FormatUrl("gallery_ViewTag", applicationKey, WebUtils.UrlEncode(tagName));
				case PictureBrowseType.Details:
					return base.FormatUrl("gallery_ViewTag_Details", applicationKey, WebUtils.UrlEncode(tagName));
				case PictureBrowseType.Slideshow:
					// ViewSlideshow(string, string) encodes the tag before formatting.
					return ViewSlideshow(applicationKey, tagName);
				default:
					return string.Empty;
			}

		}

		public string ViewPicture(string applicationKey, Picture picture)
		{
			// IsPicture picks the picture route or the file route; a picture whose IsPicture
			// attribute is unset counts as a picture.
			if (picture.IsPicture)
			{
				return base.FormatUrl("gallery_ViewPicture", applicationKey, picture.PostID);
			}
			else
			{
				return base.FormatUrl("gallery_ViewFile", applicationKey, picture.PostID);
			}
		}

		public string ViewPicture(string applicationKey, int postID)
		{
			// With only an ID there is no IsPicture check, so this always uses the picture route,
			// even for files.
			return base.FormatUrl("gallery_ViewPicture", applicationKey, postID);
		}

		public string ViewPicture(string applicationKey, int categoryID, Picture picture)
		{
			// A category ID of 0 or less means no category, so the category-less overload is used.
			if (categoryID <= 0)
				return ViewPicture(applicationKey, picture);

			if (picture.IsPicture)
			{
				return base.FormatUrl("gallery_ViewPicture_Category", applicationKey, categoryID, picture.PostID);
			}
			else
			{
				return base.FormatUrl("gallery_ViewFile_Category", applicationKey, categoryID, picture.PostID);
			}
		}

		public string ViewPicture(int sectionID, int postID)
		{
			// Loads the gallery only to find its application key; the URL then depends on that key
			// and postID.
			Gallery gallery = Galleries.GetGallery(sectionID);
			return ViewPicture(gallery.ApplicationKey, postID);
		}

		public string ViewSlideshow(string applicationKey)
		{
			return base.FormatUrl("gallery_ViewSlideshow_Gallery", applicationKey);
		}

		public string ViewSlideshow(string applicationKey, int categoryID)
		{
			// Only a positive category ID gets the category route; 0 or a negative ID falls back
			// to the gallery slideshow.
			if (categoryID > 0)
				return base.FormatUrl("gallery_ViewSlideshow_Category", applicationKey, categoryID);
			else
				return ViewSlideshow(applicationKey);
		}

		public string ViewSlideshow(string applicationKey, string tagName)
		{
			// A null or empty tag falls back to the whole-gallery slideshow.
			if (!ValueHelper.IsNullOrEmpty(tagName))
				return base.FormatUrl("gallery_ViewSlideshow_Tag", applicationKey, WebUtils.UrlEncode(tagName));
			else
				return ViewSlideshow(applicationKey);
		}

		public string SlideshowPictures(string applicationKey)
		{
			return base.FormatUrl("gallery_SlideShowGalleryPictures", applicationKey);
		}

		public string SlideshowPictures(string applicationKey, int categoryID)
		{
			// Same fallback rule as ViewSlideshow: a category ID of 0 or less uses the
			// gallery-wide picture source.
			if (categoryID > 0)
				return base.FormatUrl("gallery_SlideShowCategoryPictures", applicationKey, categoryID);
			else
				return SlideshowPictures(applicationKey);
		}

		public string SlideshowPictures(string applicationKey, string tagName)
		{
			if (!ValueHelper.IsNullOrEmpty(tagName))
				return base.FormatUrl("gallery_SlideShowTagPictures", applicationKey, WebUtils.UrlEncode(tagName));
			else
				return SlideshowPictures(applicationKey);
		}

		public string IconURL(Picture picture)
		{
			// check here cache
			SpaceBuilder.Galleries.Configuration.GalleryCacheSettings gcs = SpaceBuilder.Galleries.Configuration.GalleryConfiguration.Instance().CacheSettings;
			// A direct link is used only when it is enabled and the cached icon already exists on
			// disk. The disk path comes from GetLocalIconFileName, and the URL comes from
			// VirtualPath combined with GetIconFileName.
			if (gcs.EnableDirectLinks)
			{
				string localFileName = gcs.GetLocalIconFileName(picture);
				if (System.IO.File.Exists(localFileName))
					return SpaceBuilder.Components.SBContext.Current.Context.Response.ApplyAppPathModifier(System.IO.Path.Combine(gcs.VirtualPath, gcs.GetIconFileName(picture)));
			}

			// If no direct link was returned, the ID overload repeats the check after reloading
			// the picture by ID, then falls back to the handler route.
			return IconURL(picture.Gallery.ApplicationKey, picture.PostID);
		}

		public string IconURL(string applicationKey, int pictureID)
		{
			// check here cache
			SpaceBuilder.Galleries.Configuration.GalleryCacheSettings gcs = SpaceBuilder.Galleries.Configuration.GalleryConfiguration.Instance().CacheSettings;
			if (gcs.EnableDirectLinks)
			{
				// The picture is loaded by ID because the file-name helpers need a Picture rather
				// than an ID.
				Picture picture = Pictures.GetPicture(pictureID, false, false, true);
				string localFileName = gcs.GetLocalIconFileName(picture);
				if (System.IO.File.Exists(localFileName))
					return SpaceBuilder.Components.SBContext.Current.Context.Response.ApplyAppPathModifier(System.IO.Path.Combine(gcs.VirtualPath, gcs.GetIconFileName(picture)));
			}

			// The last argument selects which size the handler serves. It is icon here; the
			// sibling methods pass thumb, secondarythumb and original.
			return base.FormatUrl("gallery_PictureUrlType", applicationKey, pictureID, "icon");
		}

		public string ThumbnailURL(Picture picture)
		{
			// check here cache
			SpaceBuilder.Galleries.Configuration.GalleryCacheSettings gcs = SpaceBuilder.Galleries.Configuration.GalleryConfiguration.Instance().CacheSettings;
			if (gcs.EnableDirectLinks)
			{
				string localFileName = gcs.GetLocalThumbnailFileName(picture);
				if (System.IO.File.Exists(localFileName))
					return SpaceBuilder.Components.SBContext.Current.Context.Response.ApplyAppPathModifier(System.IO.Path.Combine(gcs.VirtualPath, gcs.GetThumbnailFileName(picture)));
			}

			// Same two-step path as IconURL(Picture), using the thumbnail file names.
			return ThumbnailURL(picture.Gallery.ApplicationKey, picture.PostID);
		}

		public string ThumbnailURL(string applicationKey, int pictureID)
		{
			// check here cache
			SpaceBuilder.Galleries.Configuration.GalleryCacheSettings gcs = SpaceBuilder.Galleries.Configuration.GalleryConfiguration.Instance().CacheSettings;
			if (gcs.EnableDirectLinks)
			{
				Picture picture = Pictures.GetPicture(pictureID, false, false, true);
				string localFileName = gcs.GetLocalThumbnailFileName(picture);
				if (System.IO.File.Exists(localFileName))
					return SpaceBuilder.Components.SBContext.Current.Context.Response.ApplyAppPathModifier(System.IO.Path.Combine(gcs.VirtualPath, gcs.GetThumbnailFileName(picture)));
			}

			return base.FormatUrl("gallery_PictureUrlType", applicationKey, pictureID, "thumb");
		}

		public string SecondaryThumbnailURL(Picture picture)
		{
			// check here cache
			SpaceBuilder.Galleries.Configuration.GalleryCacheSettings gcs = SpaceBuilder.Galleries.Configuration.GalleryConfiguration.Instance().CacheSettings;
			if (gcs.EnableDirectLinks)
			{
				string localFileName = gcs.GetLocalSecondaryThumbnailFileName(picture);
				if (System.IO.File.Exists(localFileName))
					return SpaceBuilder.Components.SBContext.Current.Context.Response.ApplyAppPathModifier(System.IO.Path.Combine(gcs.VirtualPath, gcs.GetSecondaryThumbnailFileName(picture)));
			}

			return SecondaryThumbnailURL(picture.Gallery.ApplicationKey, picture.PostID);
		}

		public string SecondaryThumbnailURL(string applicationKey, int postID)
		{
			SpaceBuilder.Galleries.Configuration.GalleryCacheSettings gcs = SpaceBuilder.Galleries.Configuration.GalleryConfiguration.Instance().CacheSettings;
			if (gcs.EnableDirectLinks)
			{
				Picture picture = Pictures.GetPicture(postID, false, false, true);
				string localFileName = gcs.GetLocalSecondaryThumbnailFileName(picture);
				if (System.IO.File.Exists(localFileName))
					return SpaceBuilder.Components.SBContext.Current.Context.Response.ApplyAppPathModifier(System.IO.Path.Combine(gcs.VirtualPath, gcs.GetSecondaryThumbnailFileName(picture)));
			}

			return base.FormatUrl("gallery_PictureUrlType", applicationKey, postID, "secondarythumb");
		}

		public string PictureUrl(Picture picture)
		{
			// check here cache
			SpaceBuilder.Galleries.Configuration.GalleryAttachmentSettings gas = SpaceBuilder.Galleries.Configuration.GalleryConfiguration.Instance().AttachmentSettings;
			// Originals use the attachment settings rather than the cache settings used for icons
			// and thumbnails, so their direct-link switch and virtual path are configured
			// separately.
			if (gas.EnableDirectLinks)
			{
				string localFileName = gas.GetLocalFileName(picture);
				if (System.IO.File.Exists(localFileName))
					return SpaceBuilder.Components.SBContext.Current.Context.Response.ApplyAppPathModifier(System.IO.Path.Combine(gas.VirtualPath, gas.GetFileName(picture)));
			}

			return PictureUrl(picture.Gallery.ApplicationKey, picture.PostID);
		}

		public string PictureUrl(string applicationKey, int pictureID)
		{
			// check here cache
			SpaceBuilder.Galleries.Configuration.GalleryAttachmentSettings gas = SpaceBuilder.Galleries.Configuration.GalleryConfiguration.Instance().AttachmentSettings;
			if (gas.EnableDirectLinks)
			{
				Picture picture = Pictures.GetPicture(pictureID, false, false, true);
				string localFileName = gas.GetLocalFileName(picture);
				if (System.IO.File.Exists(localFileName))
					return SpaceBuilder.Components.SBContext.Current.Context.Response.ApplyAppPathModifier(System.IO.Path.Combine(gas.VirtualPath, gas.GetFileName(picture)));
			}

			return base.FormatUrl("gallery_PictureUrlType", applicationKey, pictureID, "original");
		}

		/// <summary>
		/// Goes straight to the ID-based overload, skipping the Picture-based direct-link check.
		/// </summary>
		public string PictureUrl(Picture galleryPost, GalleryImageType imageType, int Width, int Height)
		{
			return PictureUrl(galleryPost.Gallery.ApplicationKey, galleryPost.PostID, imageType, Width, Height);
		}

		public string PictureUrl(string applicationKey, int pictureID, GalleryImageType imageType)
		{
			// Passes -1 for both sizes, so Details, Slideshow and Other image types return an
			// empty string through this overload.
			return PictureUrl(applicationKey, pictureID, imageType, -1, -1);
		}

		public string PictureUrl(string applicationKey, int pictureID, GalleryImageType imageType, int width, int height)
		{
			// Gallery is served as a secondary thumbnail. Details, Slideshow and Other need both
			// sizes to be positive: 800 by 600 gives the scaled URL, while 800 by 0 gives an empty
			// string. Any other type value gets the original.
			switch (imageType)
			{
				case GalleryImageType.Icon:
					return IconURL(applicationKey, pictureID);
				case GalleryImageType.Thumbnail:
					return ThumbnailURL(applicationKey, pictureID);
				case GalleryImageType.SecondaryThumbnail:
				case GalleryImageType.Gallery:	
					return SecondaryThumbnailURL(applicationKey, pictureID);
				case GalleryImageType.Details:
				case GalleryImageType.Slideshow:
				case GalleryImageType.Other:
					if (width > 0 && height > 0)
						return PictureUrl(applicationKey, pictureID, width, height);
					else
						return string.Empty;
				default:
					return PictureUrl(applicationKey, pictureID);
			}
		}

		public string PictureUrl(string applicationKey, int pictureID, int width, int height)
		{
			// check here cache
			SpaceBuilder.Galleries.Configuration.GalleryCacheSettings gcs = SpaceBuilder.Galleries.Configuration.GalleryConfiguration.Instance().CacheSettings;
			if (gcs.EnableDirectLinks)
			{
				Picture picture = Pictures.GetPicture(pictureID, false, false, true);
				// Scaled copies are looked up in the cache folder by picture, width and height, so
				// each requested size is its own file.
				string localFileName = gcs.GetLocalFileName(picture, width, height);
				if (System.IO.File.Exists(localFileName))
					return SpaceBuilder.Components.SBContext.Current.Context.Response.ApplyAppPathModifier(System.IO.Path.Combine(gcs.VirtualPath, gcs.GetFileName(picture, width, height)));
			}

			// Falls back to the scaling handler route, which carries the requested width and
			// height.
			return base.FormatUrl("gallery_PictureUrlScale", applicationKey, pictureID, width, height);
		}

		public string PictureSizesView(string applicationKey, int postID, GalleryImageType imageType)
		{
			// The image type is sent as its integer value.
			return base.FormatUrl("gallery_PictureSizesView", applicationKey, postID, (int)imageType);
		}

		public string PictureExifView(string applicationKey, int postID)
		{
			return base.FormatUrl("gallery_PictureExifView", applicationKey, postID);
		}

		public string Search(string query)
		{
			return base.FormatUrl("gallery_Search", query);
		}

		public string CustomCSS(string applicationkey)
		{
			return base.FormatUrl("gallery_CustomCSS", applicationkey);
		}

		#region backend

		public string Admin_AdminPicture(string applicationKey, int categoryID, int pictureID)
		{
			return base.FormatUrl("gallery_Admin_AdminPicture", applicationKey, categoryID, pictureID);
		}

		public string Admin_ManagePictures(string applicationKey, int categoryID)
		{
			return base.FormatUrl("gallery_Admin_ManagePictures", applicationKey, categoryID);
		}

		public string Admin_ManagePictures(string applicationKey, int categoryID, int highlightID)
		{
			// The extra highlightID selects the ManagePicturesSuccess route, which also carries
			// that ID.
			return base.FormatUrl("gallery_Admin_ManagePicturesSuccess", applicationKey, categoryID, highlightID);
		}

		public string Admin_AdminGallery(string applicationKey)
		{
			return base.FormatUrl("gallery_Admin_AdminGallery", applicationKey);
		}

		public string Admin_ManageCategories(string applicationKey)
		{
			return base.FormatUrl("gallery_Admin_ManageCategories", applicationKey);
		}

		public string Admin_CreateCategory(string applicationKey)
		{
			// Create and update share one route; -1 as the category ID marks a new category.
			return base.FormatUrl("gallery_Admin_AdminCategory", applicationKey, -1);
		}

		public string Admin_UpdateCategory(string applicationKey, int categoryID)
		{
			return base.FormatUrl("gallery_Admin_AdminCategory", applicationKey, categoryID);
		}

		public string Admin_ManageComments(string applicationKey, SpaceBuilder.Components.ApprovalStatus? approvalStatus)
		{
			// A null status becomes an empty argument; otherwise the status's integer value is
			// passed as text.
			return base.FormatUrl("gallery_Admin_ManageComments", applicationKey, (approvalStatus.HasValue) ? ((int) approvalStatus).ToString() : string.Empty);
		}

		public string Admin_MyGalleries
		{
			get
			{
				// Takes no arguments, so it is exposed as a property rather than a method.
				return base.FormatUrl("gallery_Admin_MyGalleries");
			}
		}

		public string Admin_UploadPictures(string applicationKey)
		{
			return base.FormatUrl("gallery_Admin_UploadPictures", applicationKey);
		}

		public string Admin_UploadPicturesHandler(int userID)
		{
			// Keyed by user ID rather than by application key, unlike the other admin URLs.
			return base.FormatUrl("gallery_Admin_UploadPicturesHandler", userID);
		}

		public string Admin_EditPictures(string applicationKey)
		{
			return base.FormatUrl("gallery_Admin_EditPictures", applicationKey);
		}

		public string Admin_CreateCategoryInModal(string applicationKey)
		{
			return base.FormatUrl("gallery_Admin_CreateCategoryInModal", applicationKey);
		}

		#endregion
	}
}
