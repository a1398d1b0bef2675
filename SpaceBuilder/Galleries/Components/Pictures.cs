/*
 * Static service for gallery pictures: creating, updating and deleting them, reading them singly,
 * at random or as paged lists, managing their categories and exposing their stored EXIF tags.
 * Writes wrap GalleryDataProvider calls in the same sequence of PostEvents notifications, then
 * clear the WebCache entries that the read methods fill, so the read methods and
 * ClearPicturesCache must keep matching key formats. Only attachment metadata goes to the post
 * data provider; the picture bytes go through the gallery AttachmentSettings, to disk when file
 * system storage is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using TunyNet.Utils;
using TunyNet.Common;
using TunyNet.Caching;

using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Configuration;

using SpaceBuilder.Galleries.Configuration;
using SpaceBuilder.Posts.Providers;

using SpaceBuilder.Configuration;

using TunyNet.Data.Utils;

using TunyNet.ImageMetadata;
using TunyNet.ImageMetadata.Imaging.Jpeg;

namespace SpaceBuilder.Galleries.Components
{
    public class Pictures
    {
        public static void CreatePicture(int galleryID, Picture picture, PostAttachment pictureData)
        {
            // Formats the post by default; the overload with false stores the subject as supplied
            // and records no IP.
            CreatePicture(galleryID, picture, pictureData, true);
        }

        /// <summary>
        /// Handles both a new picture (PostID 0) and replacing the data of an existing one, and the
        /// order of steps matters. The attachment is inspected before formatting, so an empty
        /// subject is filled with the file name and then HTML-encoded. Nothing is saved when
        /// picture.IsPicture is false. The attachment-change event fires before CreatePictureData,
        /// so a handler that swaps pictureData.Content has the swapped stream stored.
        /// </summary>
        public static void CreatePicture(int galleryID, Picture picture, PostAttachment pictureData, bool formatPost)
        {
            // Get Attachment MetaData
            Metadata metadata = new Metadata();
            
            SBContext context = SBContext.Current;
            picture.SectionID = galleryID;

            // An empty or "anonymous" author is replaced by the current user's display name; the
            // user and user id are filled in the same way, but only when missing.
            if (picture.Author == "" || picture.Author == "anonymous")
                picture.Author = context.User.DisplayName;

            if (picture.User == null)
                picture.User = context.User;

            if (picture.UserID <= 0)
                picture.UserID = context.User.UserID;

            // Assigned before ProcessAttachment, which writes the dimensions through
            // picture.Attachment as well as to pictureData; here the two are the same object.
            picture.Attachment = pictureData;
            
            // Get Picture Meta Information
            ProcessAttachment(picture, ref metadata, pictureData);

            // Process Post
            if (formatPost)
                PostFormatting(picture);

            // not picturedata then stop saving
            if (!picture.IsPicture)
                return;

            // Fireoff Global Events
            PostEvents.PrePostChange(picture, ObjectState.Create, ApplicationType.Gallery);

            bool isUpdate = false;
            GalleryDataProvider dataProvider = GalleryDataProvider.Instance();
            
            // For an existing picture, the old files on disk and in the cache storage are removed
            // first, since their names are built from the attachment file name.
            if (picture.PostID == 0) // THIS IS A NEW POST CREATE IT
            {
                // Fireoff Global Events
                PostEvents.BeforePostChange(picture, ObjectState.Create, ApplicationType.Gallery);

                // Create Post
                dataProvider.CreatePicture(picture);
            }
            else
            {
                // Ignore PostType here, so that we can change the post type
                DeletePictureData(picture);

                // Fireoff Global Events
                PostEvents.BeforePostChange(picture, ObjectState.Create, ApplicationType.Gallery);

                // Update Post
                dataProvider.UpdatePicture(picture);
                
                isUpdate = true;
            }

            // PostID is expected to be set by the provider on create. If it stays 0 or less, no
            // metadata, attachment, cache clearing or after-events happen, though the stream is
            // still closed.
            if (picture.PostID > 0)
            {
                // Save MetaData
                if (metadata.GetDirectoryCount() > 0)
                    dataProvider.UpdatePictureMetadata(picture.PostID, metadata);

                // Fireoff Global Events
                PostEvents.BeforeAttachmentChange(picture, pictureData, ObjectState.Create, ApplicationType.Gallery);

                // Create or Update
                CreatePictureData(picture, pictureData);

                // For updates only, the post's attachment metadata list is requested again, with
                // both flags set, after the new data is stored.
                if (isUpdate)
                    PostAttachments.GetPostAttachtmentMetaDatas(picture.PostID, ApplicationType.Gallery, true, true);

                // Fireoff Global Events
                PostEvents.AfterAttachmentChange(picture, pictureData, ObjectState.Create, ApplicationType.Gallery);
                ClearPicturesCache(picture.SectionID, -1, picture.PostID);                
                // Fireoff Global Events
                PostEvents.AfterPostChange(picture, ObjectState.Create, ApplicationType.Gallery);
            }

            // close file handler
            if (pictureData.Content != null)
                pictureData.Content.Close();
        }

        /// <summary>
        /// Updates only the post fields; the attachment and its files are untouched, unlike
        /// CreatePicture on an existing PostID.
        /// </summary>
        public static void UpdatePicture(Picture picture)
        {
            UpdatePicture(picture, true);
        }

        public static void UpdatePicture(Picture picture, bool formatPost)
        {
            if (formatPost)
                PostFormatting(picture);

            // Fireoff Global Events
            PostEvents.PrePostChange(picture, ObjectState.Update, ApplicationType.Gallery);

            // Fireoff Global Events
            PostEvents.BeforePostChange(picture, ObjectState.Update, ApplicationType.Gallery);
           
            // Save
            GalleryDataProvider.Instance().UpdatePicture(picture);

            // clear cache
            ClearPicturesCache(picture.SectionID, -1, picture.PostID);
            // Fireoff Global Events
            PostEvents.AfterPostChange(picture, ObjectState.Update, ApplicationType.Gallery);
        }

        /// <summary>
        /// Stored files are deleted before the database row. Cache entries, the user's tag link and
        /// the gallery's comment cache are cleared only after the after-change event.
        /// </summary>
        public static void DeletePicture(Picture picture)
        {
            // Fireoff Global Events
            PostEvents.PrePostChange(picture, ObjectState.Delete, ApplicationType.Gallery);

            // Fireoff Global Events
            PostEvents.BeforePostChange(picture, ObjectState.Delete, ApplicationType.Gallery);            
            
            // Apply the changes
            DeletePictureData(picture);
            GalleryDataProvider.Instance().DeletePost(picture.PostID);
 
            // Fireoff Global Events
            PostEvents.AfterPostChange(picture, ObjectState.Delete, ApplicationType.Gallery);

            Tags.DeleteItemInUserTags(picture.UserID, TagType.MyPosts, picture.PostID);
            ClearPicturesCache(picture.SectionID, -1, picture.PostID);
            WebCache.RemoveByPattern(string.Format("GalleryComments-S:{0}", picture.SectionID));
        }          

        public static Picture GetRandomPicture(int galleryID, int categoryID)
        {
            // The key is per gallery and category, e.g. "RandomPicture-Gallery:3-Category:0". The
            // chosen id is kept in the request's Items, so every call in the same request returns
            // the same picture.
            string postIDKey = "RandomPicture-Gallery:" + galleryID + "-Category:" + categoryID;

            int postID;

            if (!SBContext.Current.Items.Contains(postIDKey))
            {
                postID = GalleryDataProvider.Instance().GetRandomPostID(galleryID, categoryID);
                SBContext.Current.Items.Add(postIDKey, postID);
            }
            else
                postID = (int)SBContext.Current.Items[postIDKey]; // Come from context to avoid double trip to database

            // A provider result of -1 means there was nothing to pick.
            if (postID == -1)
                return null;
            else
                return Pictures.GetPicture(postID);
        }

        public static Picture GetPicture(int pictureID)
        {
            return GetPicture(pictureID, false, true, true);
        }

        public static Picture GetPicture(int pictureID, bool includeTags, bool isPublicFilter, bool useCache)
        {
            // The key includes all three lookup choices, so filtered and unfiltered reads are
            // cached apart for two minutes. For example, picture 12 read without tags and with the
            // public filter gives "Picture:P12-ITFalse-IPTrue". With useCache false, both the
            // cache read and the insert are skipped.
            string cacheKey = string.Format("Picture:P{0}-IT{1}-IP{2}", pictureID, includeTags, isPublicFilter);
            Picture picture = null;

            if (useCache)
                picture = WebCache.Get(cacheKey) as Picture;

            if (picture == null)
            {
                picture = GalleryDataProvider.Instance().GetPicture(pictureID, isPublicFilter, includeTags);
                
                if (useCache)
                    WebCache.Insert(cacheKey, picture, WebCache.MinuteFactor * 2);
            }

            return picture;
        }

        /// <summary>
        /// Gets a collecton of Post data 
        /// </summary>        
        /// <returns>List of Picures</returns>
        public static PagingDataSet<Picture> GetPictures(GalleryThreadQuery query)
        {
            return GetPictures(query, true);
        }

        /// <summary>
        /// Gets a collecton of Post data         
        /// </summary>
        /// <returns>List of Picures</returns>
        public static PagingDataSet<Picture> GetPictures(GalleryThreadQuery query, bool useCache)
        {
            return GetPictures(query, useCache, false);
        }

        /// <summary>
        /// Gets a collecton of Post data 
        /// </summary>        
        /// <returns>List of Picures</returns> 
        public static PagingDataSet<Picture> GetPictures(GalleryThreadQuery query, bool useCache, bool isAggregate)
        {
            // Lists are keyed by the query's own CacheKey and kept for five minutes. Aggregate
            // queries get High priority, so under memory pressure they are evicted after ordinary
            // lists, which use BelowNormal.
            string cacheKey = query.CacheKey;
            PagingDataSet<Picture> pictures = null;

            if (useCache)
                pictures = WebCache.Get(cacheKey) as PagingDataSet<Picture>;

            if (pictures == null)
            {
                pictures = GalleryDataProvider.Instance().GetPictures(query);

                if (useCache)
                    WebCache.Insert(cacheKey, pictures, WebCache.MinuteFactor * 5, isAggregate ? System.Web.Caching.CacheItemPriority.High : System.Web.Caching.CacheItemPriority.BelowNormal);
            }

            return pictures;
        }

        #region Storage/File Handling

        /// <summary>
        /// Only metadata goes to the post data provider, because the copy has its Content set to
        /// null. The original pictureData, still holding the stream, is what gets written to disk.
        /// </summary>
        private static void CreatePictureData(Picture picture, PostAttachment pictureData)
        {
            // Description must be third argument otherwise the filename would be
            // overwritten
            pictureData.FileName = AttachmentSettings.Encode(pictureData.FileName);
            pictureData.FriendlyFileName = AttachmentSettings.Encode(pictureData.FriendlyFileName);

            // Save data to database
            PostAttachment pa = new PostAttachment(pictureData);

            pa.Content = null;

            pa.UserID = picture.UserID;
            pa.PostID = picture.PostID;
            pa.SectionID = picture.SectionID;

            PostDataProvider.Instance().AddPostAttachment(pa, ApplicationType.Gallery);

            // Save Data to App_Data upload folder
            if (GalleryConfiguration.Instance().AttachmentSettings.EnableFileSystemStorage)
                CreateDataFile(picture, pictureData);                        
        }

        private static void CreateDataFile(Picture picture, PostAttachment pictureData)
        {
            GalleryConfiguration.Instance().AttachmentSettings.SaveAttachmentToDisk(pictureData, picture.SectionID, picture.PostID);
        }

        /// <summary>
        /// Clears both the stored original and any cached copies for the picture's gallery and post
        /// id.
        /// </summary>
        private static void DeletePictureData(Picture picture)
        {
            GalleryConfiguration.Instance().AttachmentSettings.DeletePostFromDisk(picture);            
            GalleryConfiguration.Instance().CacheSettings.ClearStorage(picture.SectionID, picture.PostID);
        }

        public static PostAttachment GetPictureData(Picture post)
        {
            // Uses the first attachment record only, and returns null when the post has none.
            List<PostAttachment> attachments = PostAttachments.GetPostAttachtmentMetaDatas(post.PostID, ApplicationType.Gallery);

            if (attachments != null && attachments.Count >0)
                return GalleryConfiguration.Instance().AttachmentSettings.GetAttachment(attachments[0]);
            else
                return null;
        }

        #endregion

        // category
        public static void UpdatePictureCategories(Picture picture, string[] categoryNames)
        {
            // The category names replace the picture's categories in one provider call. Then the
            // per-post category cache is cleared, and each name is looked up to get its id so that
            // category's list caches can be cleared too.
            GalleryDataProvider.Instance().UpdatePictureCategories(picture.SectionID, picture.PostID, categoryNames);

            // clear cache
            WebCache.Remove(string.Format("PictureCategories-PostID:{0}", picture.PostID));

            if (categoryNames != null)
            {
                foreach (string categoryName in categoryNames)
                {
                    GalleryPostCategory category = GalleryPostCategory.Parse(PostCategories.GetCategory(ApplicationType.Gallery, categoryName, picture.SectionID, true));
                    ClearPicturesCache(picture.SectionID, category.CategoryID, -1);
                }
            }
        }

        public static GalleryPostCategory GetPictureCategory(int CategoryID, bool useCache)
        {
            // Single categories are cached for five minutes under their id; useCache false
            // bypasses both the read and the write.
            string cacheKey = string.Format("PictureCategory-CategoryID:{0}", CategoryID);
            GalleryPostCategory category = null;

            if (useCache)
                category = WebCache.Get(cacheKey) as GalleryPostCategory;

            if (category == null)
            {
                category =  GalleryDataProvider.Instance().GetPictureCategory(CategoryID);

                if (useCache)
                    WebCache.Insert(cacheKey, category, WebCache.MinuteFactor * 5);
            }

            return category;
        }
        
        #region Metadata, Mime-Types and Dimension Handling

        private static Metadata GetPictureMetadata(int postID)
        {
            // Always cached, for five minutes per post.
            string cacheKey = "PictureMetadata-PostID:" + postID;
            Metadata metadata = null;

            metadata = WebCache.Get(cacheKey) as Metadata;

            if (metadata == null)
            {
                metadata = GalleryDataProvider.Instance().GetPictureMetadata(postID);
                WebCache.Insert(cacheKey, metadata, WebCache.MinuteFactor * 5);
            }

            return metadata;
        }

        public static List<Tag> GetExifTags(int postID)
        {
            // Returns null for a missing picture. When no metadata directories are stored, the
            // JPEG header of the stored attachment is read on demand and saved back through the
            // provider; other formats yield an empty list. Tags from all directories are merged
            // and sorted.
            Picture picture = GetPicture(postID);
            
            if (picture == null)
                return null;

            Metadata metadata = GetPictureMetadata(postID);

            List<Tag> exifTags = new List<Tag>();

            // Get Attachment MetaData
            if (metadata.GetDirectoryCount() == 0)
            {
                // Get Picture Content
                PostAttachment attachment = GetPictureData(picture);

                // Get Picture Meta Information
                ImageInfo ii = new ImageInfo(attachment.Content);
                if (picture.IsPicture && ii.Check())
                 {
                      if (ii.Format == ImageInfo.FORMAT_JPEG)
                      {
                          // Rewound so the metadata reader starts from the first byte, whatever
                          // ImageInfo.Check consumed.
                          attachment.Content.Position = 0;
                          metadata = JpegMetadataReader.ReadMetadata(attachment.Content);
                          GalleryDataProvider.Instance().UpdatePictureMetadata(postID, metadata);
                      }
                  }
            }

            foreach (TunyNet.ImageMetadata.Directory directory in metadata.DirectoryList)
            {
                IEnumerator listTags = directory.GetTagIterator();
           
                while (listTags.MoveNext())
                {
                    Tag tag = (Tag)listTags.Current;
                    exifTags.Add(tag);
                }

            }

            exifTags.Sort();
            return exifTags;
        }               
        #endregion

        #region Private Methods

        private static void ClearPicturesCache(int galleryID, int categoryID, int pictureID)
        {
            // For a positive pictureID, removes every cached GetPicture variant (all their keys
            // start with "Picture:P" and the id) and the picture's category list. It then removes
            // the list caches for the gallery and for section -1.
            if( pictureID > 0)
            {
                WebCache.RemoveByPattern(string.Format("Picture:P{0}", pictureID));
                WebCache.Remove(string.Format("PictureCategories-PostID:{0}", pictureID));
            }

            WebCache.RemoveByPattern(string.Format("Pictures::SectionID:{0}", galleryID));
            WebCache.RemoveByPattern(string.Format("Pictures::SectionID:{0}", -1));
        }        

        internal static void PostFormatting(Picture post)
        {
            // The subject is HTML-encoded on every call, so each call encodes it again. The client
            // IP is recorded only for new posts in a web request, and only when IP tracking is
            // enabled.
            SBContext context = SBContext.Current;

            // Post Formatting
            // Encode HTML in the subject
            post.Subject = WebUtils.HtmlEncode(post.Subject);

            // Post IP Address
            if (post.PostID <= 0)
                if (context.IsWebRequest && SpaceBuilder.Configuration.SiteSettingsManager.GetSiteSettings().EnableTrackPostsByIP) // Is web request
                {
                    string ip = context.Context.Request.UserHostAddress;
                    if (ip != null)
                        post.UserHostAddress = ip;
                }
        }

        /// <summary>
        /// Gets MimeType, Dimension and Size Info from the Attachement
        /// </summary>
        /// <param name="post"></param>
        /// <param name="pictureData"></param>
        internal static void ProcessAttachment(Picture post, ref Metadata metadata, PostAttachment pictureData)
        {
            // ImageInfo inspects the stream to decide whether it holds a valid image. Only then
            // are the mime type, dimensions, metadata and default subject set; otherwise the post
            // and attachment are left as they came.
            ImageInfo ii = new ImageInfo(pictureData.Content);
            ii.CollectComments = false;

            if (post.IsPicture && ii.Check())
            {
                if (ii.CollectComments && ii.Comments != null)
                {
                    foreach (string comment in ii.Comments)
                        post.Body += comment;
                }

                pictureData.ContentType = ii.MimeType; // Overwrites mime-type received by browser (which can be innacurate)

                post.Width = ii.Width;
                post.Height = ii.Height;

                post.Attachment.Width = ii.Width;
                post.Attachment.Height = ii.Height;

                #region Handling Metadata

                // Load EXIF/IPTC Metadata
                try
                {
                    // Rewound after Check. Any failure while reading EXIF/IPTC is swallowed and
                    // leaves metadata as passed in, so the upload still goes ahead.
                    pictureData.Content.Position = 0;

                    if (ii.Format == ImageInfo.FORMAT_JPEG)                    
                        metadata = JpegMetadataReader.ReadMetadata(pictureData.Content);
                }
                catch
                {
                }
                #endregion
                // New upload, update filename
                if (ValueHelper.IsNullOrEmpty(post.Subject))                
                    post.Subject = pictureData.FileName;
                
            }
        }
		#endregion

        /// <summary>
        /// A name must start with a letter followed by 4 to 250 letters, digits, underscores or
        /// whitespace characters, so 5 to 251 characters in all: "Ab_12" matches, "abcd" does not.
        /// </summary>
        public static readonly string PostNamePattern = @"^[a-zA-Z][1234567890a-zA-Z_\s]{4,250}$";
	}
}
