/*
 * Carries the gallery-specific and thread-style state of a Picture post. Settings such as content
 * type, size and the comment, EXIF and rating switches are stored as string extended attributes on
 * the base Post. Thread counters and flags are plain fields. The three Enable switches fall back
 * to the owning gallery's setting when the picture has no value of its own, looked up through
 * Galleries.GetGallery on each read. Attachment loads lazily and is then kept, whereas Section,
 * Gallery and Category query again on every access.
 */
using System;
using System.Collections.Generic;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Components;
using TunyNet.Utils;
using SpaceBuilder.Galleries.Configuration;
using TunyNet.Caching;
using System.Web;
using TunyNet.ImageMetadata;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace SpaceBuilder.Galleries.Components
{
    public partial class Picture : Post, IThread
    {
        private bool isPublic = true;
        public bool IsPublic
        {
            get { return isPublic; }
            set { isPublic = value; }
        }

        public string ContentType
        {
            get { return GetExtendedAttribute("ContentType"); }
            set { SetExtendedAttribute("ContentType", value); }
        }

        public int ImageSize
        {
            get { return GetInt("ImageSize", 0); }
            // Stored as text and read back through GetInt, with 0 as the default.
            set { SetExtendedAttribute("ImageSize", value.ToString()); }
        }

        public bool EnableComments
        {
            get
            {
                // An empty attribute means no per-picture choice, so the gallery's setting
                // applies. A stored value must parse with bool.Parse, which accepts True or False
                // in any letter case.
                string str = GetExtendedAttribute("EnableComments");
                if (str != string.Empty)
                    return bool.Parse(str);
                else
                    return Galleries.GetGallery(SectionID).EnableComments;
            }
            // Setting any value, even one equal to the gallery's, fixes it for this picture, since
            // the getter then no longer consults the gallery.
            set { SetExtendedAttribute("EnableComments", value.ToString()); }
        }

        public bool EnableExif
        {
            get
            {
                // Same fallback as EnableComments, using the gallery's EXIF setting.
                string str = GetExtendedAttribute("EnableExif");
                if (str != string.Empty)
                    return bool.Parse(str);
                else
                    return Galleries.GetGallery(SectionID).EnableExif;
            }
            set { SetExtendedAttribute("EnableExif", value.ToString()); }
        }

        public bool EnableRatings
        {
            get
            {
                // Same fallback as EnableComments, using the gallery's ratings setting.
                string str = GetExtendedAttribute("EnableRatings");
                if (str != string.Empty)
                    return bool.Parse(str);
                else
                    return Galleries.GetGallery(SectionID).EnableRatings;
            }
            set { SetExtendedAttribute("EnableRatings", value.ToString()); }
        }

        /// <summary>
        /// Backed by the EverPublished attribute key; an unset value reads as false.
        /// </summary>
        internal bool EverTracked
        {
            get { return GetBool("EverPublished", false); }
            set { SetExtendedAttribute("EverPublished", value.ToString()); }
        }

        private PostAttachmentMetaData _attachment = null;
        public PostAttachmentMetaData Attachment
        {
            get
            {
                // Loads once and keeps the result in _attachment; a null result is loaded again on
                // the next read.
                if (_attachment == null)
                {
                    _attachment = PostAttachments.GetPostAttachtment(PostID, ApplicationType.Gallery);
                    // When the metadata list has entries, its first entry replaces the value from
                    // GetPostAttachtment.
                    List<PostAttachment> postAttachementMetaDatas = PostAttachments.GetPostAttachtmentMetaDatas(PostID, ApplicationType.Gallery);
                    if (postAttachementMetaDatas != null && postAttachementMetaDatas.Count > 0)
                        _attachment = postAttachementMetaDatas[0];
                }
                return _attachment; 
            }
            set { _attachment = value; }
        }

        public string ForceExcerpt
        {
            get
            {
                // Recomputed from Body on each read, with 250 passed as the limit.
                return HtmlUtils.TrimHtml(Body, 250);
            }
        }

        public bool IsPicture
        {
            get
            {
                // Unset means true, so posts without the attribute are treated as pictures rather
                // than files.
                string str = GetExtendedAttribute("IsPicture");
                if (str != string.Empty)
                    return bool.Parse(str);
                else
                    return true;
            }
            set { SetExtendedAttribute("IsPicture", value.ToString()); }
        }

        private int categoryID = 0;
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        public GalleryPostCategory Category
        {
            // Looked up by CategoryID on every read rather than stored on the picture.
            get { return Pictures.GetPictureCategory(this.CategoryID, true);  }
        }

        private List<UserTag> tags = null;
        public List<UserTag> Tags
        {
            get
            {
                // Created on first read, so callers can add tags without a null check.
                if (tags == null)
                    tags = new List<UserTag>();
                return tags; 
            }
        }
        

        public string TagList
        {
            get
            {
                if (Tags.Count == 0)
                    return string.Empty;

                // Reading Tags.Count above has already created the list, so the tags field is
                // non-null here. For example, tags sea and sky join as "sea,sky".
                string[] tagNames = new string[tags.Count];
                for (int i = 0; i < Tags.Count; i++)
                {
                    tagNames[i] = Tags[i].TagName;
                }

                return string.Join(",", tagNames);
            }
        }

        private GalleryPostType postType = GalleryPostType.Image;
        public GalleryPostType GalleryPostType
        {
            get { return postType; }
            set { postType = value; }
        }

        public override Section Section
        {
            // Section and Gallery both resolve the same gallery from SectionID on each read.
            get { return Galleries.GetGallery(this.SectionID, true, true); }
        }

        public  Gallery Gallery
        {
            get { return Galleries.GetGallery(this.SectionID, true, true); }
        }

        private int ratingSum = 0;
        public int RatingSum
        {
            get { return ratingSum; }
            set { ratingSum = value; }
        }
        
        private int totalRatings = 0;
        public int TotalRatings
        {
            get { return totalRatings; }
            set { totalRatings = value; }
        }
        
        public double ThreadRating
        {
            get
            {
                // Zero ratings give 0.0 instead of dividing by zero; for example, a RatingSum of
                // 14 over 4 TotalRatings gives 3.5.
                if (TotalRatings == 0)
                    return 0.0;
                else
                    return ((double)RatingSum / (double)TotalRatings);
            }
        }

        private ThreadStatus status = ThreadStatus.Normal;
        public ThreadStatus Status
        {
            get { return status; }
            set { status = value; }
        }
        
        private bool isLocked = false;
        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        private bool isEssential = false;
        public bool IsEssential
        {
            get { return isEssential; }
            set { isEssential = value; }
        }

        private bool isSticky = false;
        public bool IsSticky
        {
            get { return isSticky; }
            set { isSticky = value; }
        }
        
        private DateTime stickyDate = DateTime.MinValue;
        public DateTime StickyDate
        {
            get { return stickyDate; }
            set { stickyDate = value; }
        }
        
        private DateTime lastRepliedDate = DateTime.MinValue;
        public DateTime LastRepliedDate
        {
            get { return lastRepliedDate; }
            set { lastRepliedDate = value; }
        }
        
        private int replyCount = 0;
        public int ReplyCount
        {
            get { return replyCount; }
            set { replyCount = value; }
        }

        private int hitTimes = 0;
        public int HitTimes
        {
            get { return hitTimes; }
            set { hitTimes = value; }
        }

        private int rssViewTimes = 0;
        public int RssViewTimes
        {
            get { return rssViewTimes; }
            set { rssViewTimes = value; }
        }
    }
}
